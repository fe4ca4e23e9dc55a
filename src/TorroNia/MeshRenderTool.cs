/*
 * Replaces a MeshRenderer's materials with a given array or appends materials after its existing
 * ones.
 */
using UnityEngine;

namespace TorroNia
{
    public class MeshRenderTool
    {
        /// <summary>
        /// 替换材质
        /// </summary>
        /// <param name="mr"></param>
        /// <param name="applyMaterial"></param>
        public static void Replace(MeshRenderer mr, Material[] applyMaterial)
        {
            mr.materials = applyMaterial;
        }
        /// <summary>
        /// 增加材质
        /// </summary>
        /// <param name="mr"></param>
        /// <param name="applyMaterial"></param>
        public static void IncreaseMaterial(MeshRenderer mr, Material[] applyMaterial)
        {
            int orginLenth = mr.materials.Length;
            // Existing materials keep their slots and the new ones follow: 2 existing plus 1 added
            // gives 3 slots, with the added material at index 2. Assigning the new array is what
            // applies the change.
            Material[] newMats = new Material[orginLenth + applyMaterial.Length];
            for (int i = 0; i < orginLenth; i++)
            {
                newMats[i] = mr.materials[i];
            }
            for (int i = 0; i < applyMaterial.Length; i++)
            {
                newMats[orginLenth + i] = applyMaterial[i];
            }
            mr.materials = newMats;
        }
    }
}

/*
 * Replaces every material slot with one material, either on the root's own MeshRenderer or on
 * every active MeshRenderer under it.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 材质操作
    /// </summary>
    public class MaterialTool
    {
        public static void SetMat(Transform root, Material mat)
        {
            MeshRenderer mr = root.GetComponent<MeshRenderer>();
            // The materials array is a copy, so every slot is overwritten and the array is
            // assigned back; the slot count stays the same. root must have a MeshRenderer.
            Material[] mats = mr.materials;
            for (int i = 0; i < mats.Length; i++)
            {
                mats[i] = mat;
            }
            mr.materials = mats;
        }

        public static void SetAllMat(Transform root, Material mat)
        {
            MeshRenderer[] renderers = root.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                Material[] mats = renderers[i].materials;
                for (int j = 0; j < mats.Length; j++)
                {
                    mats[j] = mat;
                }
                renderers[i].materials = mats;
            }
        }
    }
}

/*
 * Switches a region mesh to the 3D map material and raises it by a small offset when a Map3DInit
 * instance exists.
 */
using UnityEngine;

public class Map3DRegionPrefab : MonoBehaviour
{
    public Material map3DMat;
    public Vector3 offset = new Vector3(0, 0.02f, 0);
    void Start()
    {
        if (TorroNia.SingletonMono<Map3DInit>.I != null)
        {
            SwitchMaterial();
        }
    }

    /// <summary>
    /// 切换地图材质
    /// </summary>
    public void SwitchMaterial()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            meshRenderer.material = map3DMat;
        }
        // Adds the offset instead of assigning it. Every call of SwitchMaterial raises the mesh
        // another 0.02, so two calls lift it 0.04.
        transform.localPosition  += offset;
    }
}

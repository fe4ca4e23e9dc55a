/*
 * Switches a tile's MeshRenderer to the 3D map material when a Map3DInit instance exists. Objects
 * without a MeshRenderer are left alone.
 */
using UnityEngine;

public class Map3DTilePrefab : MonoBehaviour
{
    public Material map3DMat;
    // Start is called before the first frame update
    void Start()
    {
        if (TorroNia.SingletonMono<Map3DInit>.I != null)
        {
            SwitchMaterial();
        }
    }

    public void SwitchMaterial()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            meshRenderer.material = map3DMat;
        }
    }
}

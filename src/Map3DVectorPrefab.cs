/*
 * Same material switch for vector meshes, run only when a Map3DInit instance exists.
 */
using UnityEngine;

public class Map3DVectorPrefab : MonoBehaviour
{
    public Material map3DMat;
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

/*
 * Switches a line mesh to the 3D map material and lifts it slightly. This only runs when a
 * Map3DInit instance exists, which means the object lives in the 3D scene.
 */
using UnityEngine;

public class Map3DLinePrefab : MonoBehaviour
{
    public Material map3DMat;
    public Vector3 offsetPos = new Vector3(0, 0.01f, 0);
    void Start()
    {
        if(TorroNia.SingletonMono<Map3DInit>.I != null)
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
        // Assigns the local position outright rather than adding to it, so the line ends up at
        // offsetPos whatever its starting position was.
        transform.localPosition = offsetPos;
    }

}

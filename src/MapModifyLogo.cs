/*
 * Each frame, casts a ray from the screen centre through the camera on the IMapCamera object and
 * moves this object to the hit point on the Floor layer; it stays in place when nothing is hit.
 */
using UnityEngine;

public class MapModifyLogo : MonoBehaviour
{
    public MapFileMa.ModelHTTPPack pack;

    public Camera camera;

    public void OnEnable() {
        camera = FindObjectOfType<IMapCamera>().GetComponent<Camera>();
    }

    private void Update() {
        if (camera != null) {
            Ray ray = camera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));
            RaycastHit hit;
            // The mask admits only the Floor layer, and the ray reaches 10000 units.
            int layerMask = (1 << LayerMask.NameToLayer("Floor"));
            bool hits = Physics.Raycast(ray, out hit, 10000, layerMask);
            if (!hits) {
                Debug.Log("没有命中: " + hits);
                return;
            }
            transform.position = hit.point;
        }
    }
}

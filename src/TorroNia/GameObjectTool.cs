/*
 * Extension and static helpers for GameObjects. They change an object's active state only when it
 * differs from the requested one and set a layer on a whole hierarchy. They also spawn small cube
 * or sphere markers with their colliders disabled at a given point.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 物体工具类
    /// </summary>
    public static class GameObjectTool
    {
        /// <summary>
        /// 尝试是否激活
        /// </summary>
        /// <param name="go"></param>
        /// <param name="display"></param>
        public static void TryActive(this GameObject go, bool display, bool activeSelf = true)
        {
            //hierarchy 父物体激活的话才是true
            if (activeSelf)
            {
                // With activeSelf true, the object's own flag is compared. Otherwise
                // activeInHierarchy is compared, which is false under an inactive parent, so
                // asking for true then calls SetActive(true) even on an object that is already
                // active itself.
                if (go.activeSelf != display)
                    go.SetActive(display);
            }
            else if (go.activeInHierarchy != display)
                go.SetActive(display);
        }
        /// <summary>
        /// 设置显示 和隐藏gameOjebct 通常为了保留里组件数据使用
        /// </summary>
        /// <param name="go"></param>
        /// <param name="display"></param>
        public static void SetActive(GameObject go, bool display)
        {
            // Unlike TryActive, only the object's own activeSelf flag is compared.
            if (go.activeSelf != display)
            {
                go.SetActive(display);
            }
        }
        /// <summary>
        /// 设置所有的layer
        /// </summary>
        /// <param name="go"></param>
        /// <param name="layer"></param>
        public static void SetAllLayer(this GameObject go, int layer)
        {
            if (null == go)
            {
                return;
            }
            // GetComponentsInChildren includes the root's own Transform but skips inactive
            // objects, so inactive children keep their layer; setting go.layer afterwards also
            // covers an inactive root.
            foreach (Transform tran in go.GetComponentsInChildren<Transform>())
            {
                tran.gameObject.layer = layer;
            }
            go.layer = layer;
        }

        public static GameObject CreateCube(Vector3 point)
        {
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.transform.position = point;
            go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            // Disabling the collider keeps the marker out of physics and raycasts, and the 0.1
            // scale keeps it small.
            go.GetComponent<Collider>().enabled = false;
            return go;
        }
        public static GameObject CreateSphere(Vector3 point)
        {
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go.transform.position = point;
            go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            go.GetComponent<Collider>().enabled = false;
            return go;
        }
    }

}

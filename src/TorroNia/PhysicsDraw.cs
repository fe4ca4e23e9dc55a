/*
 * Debug view for physics casts. A singleton GameObject, created on first access and kept across
 * scene loads, casts a sphere and/or a box forward from its transform each frame. It stores the
 * hit object and distance, which OnDrawGizmos draws as a line with a wire shape at the hit point.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 怀疑物理射线检测可能不能像unity的那样自定义方向
    /// 检测物理射线,sphereCast,看看怎么用，之前有看到关于这个主题的相关信息goodgood
    /// PhysicsIL
    /// </summary>
    public class PhysicsDraw : MonoBehaviour
    {
        public static PhysicsDraw mI;
        public static PhysicsDraw I
        {
            get
            {
                // Creates the object only if mI is empty; since mI is public, another instance can
                // be assigned to it.
                if(mI == null)
                {
                    mI = new GameObject("PhysicsDraw").AddComponent<PhysicsDraw>();
                    GameObject.DontDestroyOnLoad(mI);
                }
                return mI;
            }
        }

        //测试属性
        public bool isSphereCast;
        /// <summary>
        /// sphereRadius and maxDistance are shared by both casts; maxDistance is also the line
        /// length drawn on a miss.
        /// </summary>
        public float sphereRadius;
        public float maxDistance;

        public bool isBoxCast;
        public Vector3 halfExtens;
        public Quaternion boxQuater;
        //数据属性
        public Vector3 origin;
        public Vector3 direction;
        public LayerMask layerMask;
        //测试
        private float currentHitDistance;
        private GameObject currentHitObject;

        public void Start()
        {

        }

        public void Update()
        {
            origin = transform.position;
            direction = transform.forward;
            SphereCastSus();
            // With both casts enabled, the box result overwrites the sphere result.
            BoxCastSus();
        }

        private void BoxCastSus()
        {
            if (!isBoxCast) { return; }
            if(Physics.BoxCast(origin,halfExtens,direction,out var hit, 
                boxQuater, maxDistance, layerMask))
            {
                currentHitObject = hit.transform.gameObject;
                currentHitDistance = hit.distance;
            }
            else
            {
                currentHitObject = null;
                // On a miss the distance is set to maxDistance, so the drawn line shows the full
                // cast length.
                currentHitDistance = maxDistance;
            }
        }

        private void SphereCastSus()
        {
            if (!isSphereCast) { return; }
            if (Physics.SphereCast(origin, sphereRadius, direction, out RaycastHit hit, maxDistance, layerMask))
            {
                currentHitObject = hit.transform.gameObject;
                currentHitDistance = hit.distance;
            }
            else
            {
                currentHitObject = null;
                currentHitDistance = maxDistance;
            }
        }

        private void OnDrawGizmos()
        {
            Vector3 endPos = origin + direction * currentHitDistance;
            Gizmos.color = Color.red;
            // Debug.DrawLine ignores Gizmos.color and uses its own default colour.
            Debug.DrawLine(origin, endPos);

            if (isSphereCast)
            {
                Gizmos.DrawWireSphere(endPos, sphereRadius);
            }

            if (isBoxCast)
            {
                // DrawWireCube takes the full size, hence twice the half extents; boxQuater is not
                // applied to the drawn cube.
                Gizmos.DrawWireCube(endPos, halfExtens * 2);
            }
        }
    }
}

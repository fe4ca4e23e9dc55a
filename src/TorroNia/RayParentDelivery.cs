/*
 * Forwards a ray hit to the first IRayCollision on this object or its parents, cached once found.
 * It passes this component along, so the handler can read args, rayArgs and the hit fields.
 */
using UnityEngine;
namespace TorroNia
{
    public class RayParentDelivery : MonoBehaviour
    {
        [Header("参数")]
        public string args;
        [Header("脚本传入的参数")]
        public string rayArgs;
        [HideInInspector]
        public RaycastHit hit3D;
        [HideInInspector]
        public RaycastHit2D hit2D;
        public IRayCollision cache;
        public void Execute()
        {
            if (cache == null)
            {
                cache = transform.GetComponentInParent<IRayCollision>();
            }
            if (cache != null)
            {
                cache.OnRayCollision(this);
            }
        }
    }
}

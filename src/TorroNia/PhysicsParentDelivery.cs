/*
 * Relays physics callbacks from a child collider to a handler higher up. Each Unity collision or
 * trigger message is forwarded to the first component on this object or its parents that
 * implements the matching interface. The relay passes itself along, so the handler knows which
 * child was hit and can read args. The six handlers are independent, so one parent can take only
 * the events it implements.
 */
using UnityEngine;
namespace TorroNia
{
    public class PhysicsParentDelivery : MonoBehaviour
    {
        [Header("参数")]
        public string args;
        /// <summary>
        /// Handlers are found lazily on the first event and cached. While none is found, the parent
        /// chain is searched again on every event, and a handler assigned here in advance is used
        /// without searching.
        /// </summary>
        public IPhysicsCollisionEnter colEnter;
        public IPhysicsCollisionStay colStay;
        public IPhysicsCollisionExit colExit;
        public IPhysicsTriggerEnter tEnter;
        public IPhysicsTriggerStay tStay;
        public IPhysicsTriggerExit tExit;
        public void OnCollisionEnter(Collision other)
        {
            if (colEnter == null)
            {
                colEnter = this.gameObject.GetComponentInParent<IPhysicsCollisionEnter>();
            }
            if (colEnter != null)
            {
                colEnter.OnCollisionEnter1(other, this);
            }
        }
        public void OnCollisionStay(Collision other)
        {
            if (colStay == null)
            {
                colStay = this.gameObject.GetComponentInParent<IPhysicsCollisionStay>();
            }
            if (colStay != null)
            {
                colStay.OnCollisionStay1(other, this);
            }
        }

        public void OnCollisionExit(Collision other)
        {
            if (colExit == null)
            {
                colExit = this.gameObject.GetComponentInParent<IPhysicsCollisionExit>();
            }
            if (colExit != null)
            {
                colExit.OnCollisionExit1(other, this);
            }
        }

        public void OnTriggerEnter(Collider other)
        {
            if (tEnter == null)
            {
                tEnter = this.gameObject.GetComponentInParent<IPhysicsTriggerEnter>();
            }
            if (tEnter != null)
            {
                tEnter.OnTriggerEnter1(other, this);
            }
        }
        public void OnTriggerStay(Collider other)
        {
            if (tStay == null)
            {
                tStay = this.gameObject.GetComponentInParent<IPhysicsTriggerStay>();
            }
            if (tStay != null)
            {
                tStay.OnTriggerStay1(other, this);
            }
        }
        public void OnTriggerExit(Collider other)
        {
            if (tExit == null)
            {
                tExit = this.gameObject.GetComponentInParent<IPhysicsTriggerExit>();
            }
            if (tExit != null)
            {
                tExit.OnTriggerExit1(other, this);
            }
        }
    }
}

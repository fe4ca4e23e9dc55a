/*
 * Lets a GameObject carry a reference to the entity it belongs to.
 */
using UnityEngine;

namespace TorroNia.ECS
{
    public class UEntityDelivery : MonoBehaviour
    {
        public UEntity entity;
    }
}

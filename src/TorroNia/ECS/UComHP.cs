/*
 * Component that carries a single integer hit-point value for its entity.
 */
using UnityEngine;
namespace TorroNia.ECS {
    public class UComHP : UBaseComponent
    {
        public int hp;
    }
}

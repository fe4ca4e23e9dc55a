/*
 * Component holding one serialized string field called name, with no behaviour.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 给这个id定义物理接触的类型
    /// </summary>
    public class PhysicsID : MonoBehaviour
    {
        public string name;
    }
}

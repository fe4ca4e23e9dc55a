using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public class QuaternionTool
    {
        public static Quaternion LookYAxis(Vector3 aPos, Vector3 bPos)
        {
            Vector3 forward = aPos - bPos;
            Quaternion look = Quaternion.identity;
            look.SetLookRotation(forward, Vector3.up);
            // Zeroing x and z keeps only the turn about the Y axis, renormalised to a unit rotation.
            // forward points from bPos toward aPos.
            look.x = 0;
            look.z = 0;
            return look.normalized;
        }
    }
}

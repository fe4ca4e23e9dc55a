/*
 * Component that writes its speed field, limited to 0 to 4 in the Inspector, into Time.timeScale
 * when ApplySpeed is called.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 临时工具，加速游戏的Mono行为
    /// </summary>
    public class GameSpeedMB : MonoBehaviour
    {
        [Range(0,4)]
        public float speed = 1;

        private void FixedUpdate()
        {

        }

        public void ApplySpeed()
        {
            Time.timeScale = speed;
        }
    }
}

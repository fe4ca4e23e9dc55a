/*
 * Moves its object upward at speed units per second and destroys it once about disappearTime
 * seconds have passed.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

namespace TorroNia
{
    public class USystemPop : MonoBehaviour
    {
        /// <summary>
        /// 速度
        /// </summary>
        public float speed = 50;
        /// <summary>
        /// 消失时间
        /// </summary>
        public float disappearTime = 1.5f;
        /// <summary>
        /// 计数
        /// </summary>
        public float counter = 0;
        public void Update()
        {
            var pos = this.transform.position;
            // With speed 50 and a lifetime of 1.5s, the object rises about 75 units before
            // removal.
            pos.y += speed * Time.deltaTime;
            this.transform.position = pos;
            counter += Time.deltaTime;
            //超过消失时间
            if (counter >= disappearTime)
            {
                counter = 0;
                this.gameObject.SetActive(false);
                // The object is deactivated, then destroyed at once rather than at the end of the
                // frame.
                DestroyImmediate(this.gameObject);
            }
        }
    }
}

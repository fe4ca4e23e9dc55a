using System.Collections.Generic;
using UnityEngine;

//[示例]创建对象下拉菜单
namespace TorroNia
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "AudioConfig", menuName = "TorroNia/AudioConfig")]
    public class AudioSerObj : ScriptableObject
    {
        private static AudioSerObj i;
        public static void Create() {

        }
        /// <summary>
        /// Loaded lazily from Resources at "AudioConfig", then at "TorroNia/AudioConfig". A hit is
        /// cached; if neither asset exists this stays null and the next read tries again.
        /// </summary>
        public static AudioSerObj I {
            get {
                if (i == null) {
                    i = Resources.Load<AudioSerObj>("AudioConfig");
                    if (i == null) { i = Resources.Load<AudioSerObj>("TorroNia/AudioConfig"); }
                }
                return i;
            }
        }
        [Header("音效配置")]
        public List<AudioConfig> configs = new List<AudioConfig>();
    }


}

using System;
using UnityEngine.UI;
using UnityEngine;
namespace TorroNia
{
    public class InitTorroNia
    {
        /// <summary>
        /// Runs after the first scene loads. Without a TorroNiaAsset text in Resources it does
        /// nothing.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static void InitTorroNiaAsset()
        {
            var asset = Resources.Load<TextAsset>("TorroNiaAsset");
            if (asset == null) {
                return;
            }

            // Splitting on '\n' alone leaves '\r' at line ends in CRLF files.
            var alltexts = asset.text.Split('\n');//总配置信息

            var UIDefineClass = StringTool.LineByKeyPair("UIDefineClass", alltexts);
        }
    }
}

/*
 * Holds the initial scene name. The InitScene setter only takes a value while the stored name is
 * null or empty, so the first non-empty value stays.
 */
using UnityEngine;

namespace TorroNia
{
    public class TorroNiaInfo
    {
        public static string initScene = string.Empty;
        public static string InitScene
        {
            set
            {
                if (string.IsNullOrEmpty(initScene))
                {
                    initScene = value;
                }
            }
            get
            {
                return initScene;
            }
        }

    }
}

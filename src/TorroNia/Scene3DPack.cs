/*
 * A flag that Scene3DPackInit polls to learn when this pack is initialized.
 */
using UnityEngine;

namespace TorroNia
{
    public class Scene3DPack : MonoBehaviour
    {
        public bool isInit = false;

        public void Awake()
        {
            
        }
    }
}

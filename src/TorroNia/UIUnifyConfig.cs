using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

namespace TorroNia
{
    public class UIUnifyConfig  : MonoBehaviour
    {
        public AudioClip buttonAudio;
        public static UIUnifyConfig I;

        public void Awake()
        {
            // The last instance to wake becomes the shared one, replacing any earlier one.
            I = this;
        }
    }
}

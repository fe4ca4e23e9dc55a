/*
 * Shows isOn while the Toggle is on and isNotOn while it is off, set once in Awake and then from
 * the bool passed to the toggle listener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    [RequireComponent(typeof(Toggle))]
    public class UIToggleChange : MonoBehaviour
    {
        public GameObject isOn;//选中
        public GameObject isNotOn;
        void Awake()
        {
            Toggle toggle = GetComponent<Toggle>();
            isOn.SetActive(toggle.isOn);
            isNotOn.SetActive(!toggle.isOn);
            UIEventListener.ToggleListener(gameObject, (go, r) =>
            {
                isOn.SetActive(r);
                isNotOn.SetActive(!r);
            });
        }
    }
}

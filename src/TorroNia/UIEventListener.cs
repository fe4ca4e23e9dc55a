/*
 * Turns pointer events on a UI object into callbacks. The five pointer handlers pass the object
 * and the event data to optional delegates while also tracking press state. Pointer down records a
 * start time, and Update then fires held-press events every frame until pointer up or exit clears
 * the flag. Each click is timed against the previous click to detect a double press. Static
 * helpers attach the listener to an object or hook a Toggle's value changes.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TorroNia
{
    public class UIEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
    {
        [Header("长按时间")]
        public float durThreshold = 0.4f;
        [Header("持续触发时间")]
        public float durFrequency = 0.3f;
        [Header("双击时间")]
        public float doublePress = 0.25f;
        public UnityEvent onLongPress = new UnityEvent();
        public UnityEvent onPress = new UnityEvent();
        public UnityEvent onLongDurPress = new UnityEvent();
        public UnityEvent onDoublePress = new UnityEvent();
        public Action<GameObject, PointerEventData> OnClick;
        public Action<GameObject, PointerEventData> OnDown;
        public Action<GameObject, PointerEventData> OnEnter;
        public Action<GameObject, PointerEventData> OnExit;
        public Action<GameObject, PointerEventData> OnUp;

        /// <summary>
        /// Time of the previous click; it starts at 0 and is overwritten on every click.
        /// </summary>
        private float doublePressCounter;
        private bool isPointerDown;
        private bool isLongPress;
        private float timePressStart;

        // Traditional method that UI Widget create
        public static UIEventListener Get(GameObject go)
        {
            UIEventListener listener = go.GetComponent<UIEventListener>();
            // Adds the component only when it is missing, so repeated calls return the same
            // listener.
            if (listener == null) listener = go.AddComponent<UIEventListener>();
            return listener;
        }

        private void Update()
        {
            if (!isPointerDown) return;

            // Fires on every frame while the pointer is held, whether or not the long-press
            // threshold has been reached.
            onPress.Invoke();
            if (!isLongPress)
            {
                // After durThreshold seconds, onLongPress fires once. Resetting the start time
                // makes the repeat interval count from that moment, so with the defaults
                // onLongDurPress follows at about 0.7s and then every 0.3s.
                if ((Time.time - timePressStart) > durThreshold)
                {
                    isLongPress = true;
                    onLongPress.Invoke();
                    timePressStart = Time.time;
                }
                return;
            }

            if ((Time.time - timePressStart) > durFrequency)
            {
                onLongDurPress.Invoke();
                timePressStart = Time.time;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null) OnClick(gameObject, eventData);

            // Clicks at 10.0 and 10.2 give a gap of 0.2, which is under 0.25, so the double press
            // fires. Because the stored time updates on every click, a third click 0.2s later
            // fires it again.
            float count = doublePressCounter - Time.time;
            doublePressCounter = Time.time;
            if (Mathf.Abs(count) < doublePress)
            {
                onDoublePress?.Invoke();
            }

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPointerDown = true;
            timePressStart = Time.time;
            // Cleared so that each new press must wait durThreshold again before the long-press
            // repeats start.
            isLongPress = false;

            if (OnDown != null) OnDown(gameObject, eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (OnEnter != null) OnEnter(gameObject, eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the object ends the held state, so Update stops firing held-press events
            // even while the button is still down.
            isPointerDown = false;

            if (OnExit != null) OnExit(gameObject, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPointerDown = false;

            if (OnUp != null) OnUp(gameObject, eventData);
        }
        public static void ToggleListener(GameObject go, Action<GameObject, bool> call)
        {
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle == null)
            {
                Debug.LogError(string.Format("{0} hasn't found component 'Toggle'", go.name));
                return;
            }
            // The lambda captures go, so the callback receives the toggle's object along with each
            // new value.
            toggle.onValueChanged.AddListener((r) => { call(go, r); });
        }
    }
}

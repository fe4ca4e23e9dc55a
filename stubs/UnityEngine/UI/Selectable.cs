// Stand-in for Unity's uGUI controls: they keep their state and fire their events as Unity does
// (Button, Toggle and ToggleGroup, InputField, Slider, Scrollbar, Dropdown, ScrollRect); a slider follows the
// finger that presses or drags it, and a scroll view moves its content under a drag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // A left click on an active, enabled and interactable control.
        internal bool Clickable(PointerEventData e) => e.button == PointerEventData.InputButton.Left && IsActive() && interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable(eventData)) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool mIsOn;
        ToggleGroup mGroup;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn { get => mIsOn; set => Set(value, true); }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        public ToggleGroup group
        {
            get => mGroup;
            set
            {
                if (mGroup != null) mGroup.UnregisterToggle(this);
                mGroup = value;
                Join();
            }
        }

        void Join()
        {
            if (mGroup == null || !IsActive()) return;
            mGroup.RegisterToggle(this);
            if (mIsOn) mGroup.NotifyToggleOn(this);
        }

        void OnEnable() => Join();

        void OnDisable()
        {
            if (mGroup != null) mGroup.UnregisterToggle(this);
        }

        // Turning a toggle on turns the others of its group off; the last one on stays on unless the
        // group allows switching off.
        void Set(bool value, bool notify)
        {
            if (mIsOn == value) return;
            if (!value && mGroup != null && IsActive() && !mGroup.allowSwitchOff && !mGroup.ActiveToggles().Any(t => t != this)) return;
            mIsOn = value;
            if (value && mGroup != null && IsActive()) mGroup.NotifyToggleOn(this, notify);
            if (notify) onValueChanged.Invoke(value);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable(eventData)) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle)) toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);

        /// <summary>Turns every other toggle of the group off.</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }

        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);

        public Toggle GetFirstActiveToggle() => ActiveToggles().FirstOrDefault();

        // As in Unity, a group that may not be all off starts with its first toggle on.
        void Start()
        {
            if (!allowSwitchOff && toggles.Count > 0 && GetFirstActiveToggle() == null) toggles[0].isOn = true;
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        string mText = "";

        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public ContentType contentType { get; set; }
        public int characterLimit { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        /// <summary>Cut to the character limit; shown in the text component (masked for passwords),
        /// the placeholder only while empty; a change fires onValueChanged.</summary>
        public string text
        {
            get => mText;
            set
            {
                value ??= "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (value == mText) return;
                mText = value;
                bool hidden = contentType == ContentType.Password || contentType == ContentType.Pin;
                if (textComponent != null) textComponent.text = hidden ? new string('*', value.Length) : value;
                if (placeholder != null) placeholder.enabled = value.Length == 0;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float mMin, mMax = 1, mValue;
        bool mWholeNumbers;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        // Changing a bound or wholeNumbers clamps the value again, firing onValueChanged if it moved.
        public float minValue { get => mMin; set { mMin = value; Set(mValue, true); } }
        public float maxValue { get => mMax; set { mMax = value; Set(mValue, true); } }
        public bool wholeNumbers { get => mWholeNumbers; set { mWholeNumbers = value; Set(mValue, true); } }

        public float value { get => mValue; set => Set(value, true); }

        public float normalizedValue
        {
            get => mMin == mMax ? 0 : Mathf.InverseLerp(mMin, mMax, mValue);
            set => Set(Mathf.Lerp(mMin, mMax, value), true);
        }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        public void OnPointerDown(PointerEventData eventData) => Follow(eventData);

        public void OnDrag(PointerEventData eventData) => Follow(eventData);

        // As uGUI's: a press or a drag puts the value where the finger is along the slider's rectangle, left to right.
        void Follow(PointerEventData e)
        {
            if (!Clickable(e)) return;
            var rect = (RectTransform)transform;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, e.position, null, out var local);
            normalizedValue = Mathf.InverseLerp(rect.rect.xMin, rect.rect.xMax, local.x);
        }

        void Set(float input, bool notify)
        {
            var v = input < mMin ? mMin : input > mMax ? mMax : input;
            if (mWholeNumbers) v = MathF.Round(v);
            if (v == mValue) return;
            mValue = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        float mValue;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        /// <summary>Not clamped: a scroll view pulled past its end shows a value below 0 or above 1.</summary>
        public float value
        {
            get => mValue;
            set
            {
                if (mValue == value) return;
                mValue = value;
                onValueChanged.Invoke(value);
            }
        }

        internal void SetValueWithoutNotify(float input) => mValue = input;
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        int mValue;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public Text captionText { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>Clamped to the options; a change shows the option's text in the caption and fires
        /// onValueChanged.</summary>
        public int value
        {
            get => mValue;
            set
            {
                if (value == mValue || options.Count == 0) return;
                mValue = Math.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(mValue);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = mValue < options.Count ? options[mValue].text : "";
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 mPosition = new Vector2(0, 1);
        Vector2 mPointerStart, mContentStart;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public Vector2 velocity { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        /// <summary>Kept as given (0 left/bottom, 1 right/top); the scrollbars follow it, and moving a
        /// scrollbar moves it.</summary>
        public Vector2 normalizedPosition
        {
            get => mPosition;
            set
            {
                if (value.Equals(mPosition)) return;
                mPosition = value;
                if (horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(value.x);
                if (verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(value.y);
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition { get => mPosition.x; set => normalizedPosition = new Vector2(value, mPosition.y); }
        public float verticalNormalizedPosition { get => mPosition.y; set => normalizedPosition = new Vector2(mPosition.x, value); }

        public void StopMovement() => velocity = Vector2.zero;

        RectTransform View => (RectTransform)transform;

        Vector2 Local(PointerEventData e)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(View, e.position, null, out var local);
            return local;
        }

        /// <summary>The content's rectangle in the view (its parent), moved by delta and grown about its pivot to at
        /// least the view's size, as uGUI's bounds.</summary>
        Rect Bounds(Vector2 delta)
        {
            var r = content.rect;
            var size = Vector2.Max(r.size, View.rect.size);
            return new Rect((Vector2)content.localPosition + delta + r.min - Vector2.Scale(size - r.size, content.pivot), size);
        }

        /// <summary>How far the content, moved by delta, must move back to cover the view again.</summary>
        Vector2 Offset(Vector2 delta)
        {
            if (movementType == MovementType.Unrestricted) return Vector2.zero;
            Rect b = Bounds(delta), v = View.rect;
            float Axis(bool on, float min, float max, float viewMin, float viewMax) =>
                !on ? 0 : min > viewMin ? viewMin - min : max < viewMax ? viewMax - max : 0;
            return new Vector2(Axis(horizontal, b.xMin, b.xMax, v.xMin, v.xMax), Axis(vertical, b.yMin, b.yMax, v.yMin, v.yMax));
        }

        static float Rubber(float over, float viewSize) => over == 0 ? 0 : (1 - 1 / (Math.Abs(over) * 0.55f / viewSize + 1)) * viewSize * Math.Sign(over);

        /// <summary>The position (and the scrollbars) read off where the content stands: below 0 or above 1 while it
        /// is pulled past an end.</summary>
        void UpdatePosition()
        {
            Rect b = Bounds(Vector2.zero), v = View.rect;
            float Axis(float viewMin, float viewSize, float min, float size) => size <= viewSize ? (viewMin > min ? 1 : 0) : (viewMin - min) / (size - viewSize);
            normalizedPosition = new Vector2(horizontal ? Axis(v.xMin, v.width, b.xMin, b.width) : mPosition.x,
                vertical ? Axis(v.yMin, v.height, b.yMin, b.height) : mPosition.y);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (content == null) return;
            LayoutRebuilder.ForceRebuildLayoutImmediate(content);
            mPointerStart = Local(eventData);
            mContentStart = content.anchoredPosition;
        }

        // As uGUI's: the content follows the finger; past an end it follows less and less (elastic) or stops (clamped).
        public void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            var delta = Local(eventData) - mPointerStart;
            var position = mContentStart + new Vector2(horizontal ? delta.x : 0, vertical ? delta.y : 0);
            var offset = Offset(position - content.anchoredPosition);
            position += offset;
            if (movementType == MovementType.Elastic)
                position -= new Vector2(Rubber(offset.x, View.rect.width), Rubber(offset.y, View.rect.height));
            content.anchoredPosition = position;
            UpdatePosition();
        }

        /// <summary>Let go, the content springs back inside the ends at once (uGUI eases it back).</summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (content == null) return;
            content.anchoredPosition += Offset(Vector2.zero);
            UpdatePosition();
        }

        void SetHorizontal(float v) => horizontalNormalizedPosition = v;
        void SetVertical(float v) => verticalNormalizedPosition = v;

        void OnEnable()
        {
            if (horizontalScrollbar != null) horizontalScrollbar.onValueChanged.AddListener(SetHorizontal);
            if (verticalScrollbar != null) verticalScrollbar.onValueChanged.AddListener(SetVertical);
        }

        void OnDisable()
        {
            if (horizontalScrollbar != null) horizontalScrollbar.onValueChanged.RemoveListener(SetHorizontal);
            if (verticalScrollbar != null) verticalScrollbar.onValueChanged.RemoveListener(SetVertical);
        }
    }
}

// Stand-in for Fingers - Touch Gestures: the script hands the fingers on the screen (Input.touches, set by the
// console's touch commands) to the gestures it is given each frame; the scale gesture follows two fingers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DigitalRubyShared
{
    public class FingersScript : MonoBehaviour
    {
        readonly List<GestureRecognizer> gestures = new List<GestureRecognizer>();

        public static FingersScript Instance { get; private set; }

        public static bool HasInstance => Instance != null;

        void Awake() => Instance = this;

        void Update()
        {
            var held = Input.touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled).ToArray();
            foreach (var gesture in gestures.ToArray()) gesture.Update(held);
        }

        public void AddGesture(GestureRecognizer gesture)
        {
            if (!gestures.Contains(gesture)) gestures.Add(gesture);
        }

        public void RemoveGesture(GestureRecognizer gesture) => gestures.Remove(gesture);
    }

    public enum GestureRecognizerState { Possible, Began, Executing, Ended }

    public abstract class GestureRecognizer
    {
        public GestureRecognizerState State { get; protected set; }

        public event Action<GestureRecognizer> StateUpdated;

        /// <summary>The fingers held on the screen this frame.</summary>
        internal virtual void Update(Touch[] fingers) { }

        protected void SetState(GestureRecognizerState state)
        {
            State = state;
            StateUpdated?.Invoke(this);
        }
    }

    public class ScaleGestureRecognizer : GestureRecognizer
    {
        float distance;

        public float ThresholdUnits { get; set; }

        /// <summary>The change of the distance between the two fingers since the last update (1 = none).</summary>
        public float ScaleMultiplier { get; private set; } = 1f;

        internal override void Update(Touch[] fingers)
        {
            bool running = State == GestureRecognizerState.Began || State == GestureRecognizerState.Executing;
            if (fingers.Length < 2)
            {
                ScaleMultiplier = 1f;
                if (running) SetState(GestureRecognizerState.Ended);
                else State = GestureRecognizerState.Possible;
                return;
            }
            float now = Vector2.Distance(fingers[0].position, fingers[1].position);
            if (!running)
            {
                distance = now;
                SetState(GestureRecognizerState.Began);
            }
            else if (now != distance && distance > 0)
            {
                ScaleMultiplier = now / distance;
                distance = now;
                SetState(GestureRecognizerState.Executing);
            }
        }
    }

    public class RotateGestureRecognizer : GestureRecognizer
    {
        public float RotationDegreesDelta { get; private set; }
    }
}

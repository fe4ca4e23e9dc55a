// Stand-in for Fingers - Touch Gestures: the script keeps the gestures it is given; no touches reach them here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
    public class FingersScript : MonoBehaviour
    {
        readonly List<GestureRecognizer> gestures = new List<GestureRecognizer>();

        public static FingersScript Instance { get; private set; }

        public static bool HasInstance => Instance != null;

        void Awake() => Instance = this;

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
    }

    public class ScaleGestureRecognizer : GestureRecognizer
    {
        public float ThresholdUnits { get; set; }

        public float ScaleMultiplier { get; private set; } = 1f;
    }

    public class RotateGestureRecognizer : GestureRecognizer
    {
        public float RotationDegreesDelta { get; private set; }
    }
}

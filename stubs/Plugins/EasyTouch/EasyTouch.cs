// Stand-in for EasyTouch: the component in the scene turns the fingers on the screen (Input.touches, set by the
// console's touch commands) into swipe events; an EasyJoystick turns a finger put down in its zone into joystick
// events (the axis is the finger's offset from the zone's centre over its radius, at most 1).
using System;
using System.Linq;
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
    public static event Action<Gesture> On_Swipe;
    public static event Action<Gesture> On_SwipeEnd;

    Vector2? last;

    void Update()
    {
        var fingers = Input.touches;
        if (fingers.Length == 1 && fingers[0].phase != TouchPhase.Ended && fingers[0].phase != TouchPhase.Canceled)
        {
            var now = fingers[0].position;
            if (last is Vector2 before && now != before) On_Swipe?.Invoke(new Gesture { deltaPosition = now - before });
            last = now;
        }
        else if (last != null)
        {
            last = null;
            On_SwipeEnd?.Invoke(new Gesture());
        }
    }
}

public class Gesture
{
    public Vector2 deltaPosition;
}

public class EasyJoystick : MonoBehaviour
{
    public static event Action<MovingJoystick> On_JoystickMoveStart;
    public static event Action<MovingJoystick> On_JoystickMove;
    public static event Action<MovingJoystick> On_JoystickMoveEnd;

    public string joystickName = "MyJoystick";
    /// <summary>The zone's centre on the screen, in pixels from the bottom left.</summary>
    public Vector2 joystickPositionOffset;
    public float zoneRadius = 150;

    bool active;

    void Update()
    {
        var held = Input.touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled).ToArray();
        if (!active && held.Length > 0 && held[0].phase == TouchPhase.Began && Vector2.Distance(held[0].position, joystickPositionOffset) <= zoneRadius)
        {
            active = true;
            On_JoystickMoveStart?.Invoke(Moving(held[0].position));
        }
        else if (active && held.Length > 0) On_JoystickMove?.Invoke(Moving(held[0].position));
        else if (active)
        {
            active = false;
            On_JoystickMoveEnd?.Invoke(Moving(joystickPositionOffset));
        }
    }

    MovingJoystick Moving(Vector2 finger)
    {
        var axis = (finger - joystickPositionOffset) / zoneRadius;
        return new MovingJoystick { joystickName = joystickName, joystickAxis = axis.magnitude > 1 ? axis.normalized : axis };
    }
}

public class MovingJoystick
{
    public string joystickName;
    public Vector2 joystickAxis;
}

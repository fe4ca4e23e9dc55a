// Stand-in for EasyTouch: the swipe and joystick events the game listens to; no touches raise them here.
using System;
using UnityEngine;

public static class EasyTouch
{
    public static event Action<Gesture> On_Swipe;
    public static event Action<Gesture> On_SwipeEnd;
}

public class Gesture
{
    public Vector2 deltaPosition;
}

public static class EasyJoystick
{
    public static event Action<MovingJoystick> On_JoystickMove;
    public static event Action<MovingJoystick> On_JoystickMoveEnd;
}

public class MovingJoystick
{
    public string joystickName;
    public Vector2 joystickAxis;
}

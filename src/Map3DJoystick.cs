/*
 * Copies the joystick named "MyJoystick" into the Horizontal and Vertical fields for other code to
 * read, and zeroes them when the stick is released. When a move starts, it calls
 * UpdateMoveDirection(null) on the vThirdPersonController on this same object. EasyJoystick
 * handlers are attached on enable and detached on disable and destroy.
 */
using UnityEngine;

public class Map3DJoystick : MonoBehaviour
{
    public float Vertical;
    public float Horizontal ;

    private GameObject player;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    private void OnEnable()
    {

        EasyJoystick.On_JoystickMove += OnJoystickMove;
        EasyJoystick.On_JoystickMoveEnd += OnJoystickMoveEnd;
        EasyJoystick.On_JoystickMoveStart += OnJoystickMoveStart;
    }

    private void OnDisable()
    {
        EasyJoystick.On_JoystickMove -= OnJoystickMove;
        EasyJoystick.On_JoystickMoveEnd -= OnJoystickMoveEnd;
        EasyJoystick.On_JoystickMoveStart -= OnJoystickMoveStart;
    }

    private void OnDestroy()
    {
        EasyJoystick.On_JoystickMove -= OnJoystickMove;
        EasyJoystick.On_JoystickMoveEnd -= OnJoystickMoveEnd;
        EasyJoystick.On_JoystickMoveStart -= OnJoystickMoveStart;
    }

    /// <summary>
    /// 移动摇杆
    /// </summary>
    /// <param name="move"></param>
    private void OnJoystickMove(MovingJoystick move)
    {
        // Events from any other joystick are ignored.
        if (move.joystickName != "MyJoystick")
        {
            return;
        }

        Horizontal = move.joystickAxis.x;
        Vertical= move.joystickAxis.y;
    }

    /// <summary>
    /// 离开摇杆
    /// </summary>
    /// <param name="move"></param>
    private void OnJoystickMoveEnd(MovingJoystick move)
    {
        Horizontal = 0;
        Vertical = 0;
    }

    private void OnJoystickMoveStart(MovingJoystick move)
    {
        // Requires a vThirdPersonController on this same GameObject.
        GetComponent<Invector.vCharacterController.vThirdPersonController>().UpdateMoveDirection(null);
    }

}

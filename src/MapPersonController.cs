/*
 * Drives a map character each frame from keyboard axes, falling back to a joystick. It sets the
 * Rigidbody velocity, turns the transform and feeds the Forward and Turn animator parameters.
 * Backward input does not move the body; it is turned into rotation instead.
 */
using UnityEngine;

public class MapPersonController : MonoBehaviour
{
    public float moveSpeed = 30f;         // 移动速度
    public float rotationSpeed = 10f;     // 旋转速度
    public float dampTime = 0.1f;         // 阻尼时间（延迟时间）
    Vector3 move;
    public Rigidbody body;
    [Header("旋转左右")]
    public bool isRotLR;
    public Animator animator;
    public bool isMoveRigbody;

    public Joystick joystick;

    void Start()
    {
    }

    void Update()
    {
        // Without a joystick assigned, the character takes no input at all, including keyboard
        // input.
        if(joystick == null) { return; }
        // 获取用户输入
        float h = Input.GetAxis("Horizontal");  // 获取水平输入
        float v = Input.GetAxis("Vertical");    // 获取垂直输入

        // The joystick is read per axis and only when that keyboard axis is exactly zero, so the
        // two sources can mix, for example keyboard h with joystick v.
        if(h == 0) { h = joystick.Horizontal; }
        if(v == 0) { v = joystick.Vertical; }

        TorroNia.PLGUITools.ShowUI("h: ", h);
        TorroNia.PLGUITools.ShowUI("v: ", v);

        // 控制移动
        ControlSus(h, v);     
    }



    public void ControlSus(float h , float v)
    {

        if (isRotLR)
        {
            // With isRotLR only v moves the body, scaled by speed; h only turns.
            move = v * transform.forward * moveSpeed;

        }
        else
        {

            move = (v * transform.forward + h * transform.right) * moveSpeed;

        }

        // Backward input stops movement and becomes turning. Example: v=-0.5 and h=0 give h=-1.
        // With h=0.4 the result is h=0.4*-1=-0.4.
        if (v < 0)
        {
            if (h == 0)
            {
                h = v * 2;
            }
            else
            {
                h *= v * 2;
            }

            move = Vector3.zero;
        }

        // Velocity is replaced every frame, so any other velocity on the body is overwritten,
        // vertical speed included.
        body.velocity = move;

        HandleRotation(h);
        // 更新动画
        UpdateAnimator(v, h);
    }


    /// <summary>
    /// 处理角色旋转逻辑
    /// </summary>
    void HandleRotation(float h)
    {

        // Degrees per second scaled by h, so h=-1 with rotationSpeed 10 turns 10 degrees per
        // second to the left.
        transform.Rotate(0, rotationSpeed * h * Time.deltaTime, 0);       
    }

    /// <summary>
    /// 更新动画状态
    /// </summary>
    void UpdateAnimator(float v,float h )
    {
        // Dampened toward the target over dampTime. Turn receives the adjusted h, so backward
        // input plays as turning.
        animator.SetFloat("Forward", v, dampTime, Time.deltaTime); // 动画状态
        animator.SetFloat("Turn", h, dampTime, Time.deltaTime);  // 动画状态
    }

}

// Stand-in for Invector's third-person controller: the input component reads the controls the game hands it (the
// joystick, and its own jump, sprint and camera-swipe controls by their fields isJump, isSprint and mouseX); the
// controller walks (or sprints) the person's transform on the ground in the input's direction relative to the person,
// lifts it in a jump arc, and tells the trigger colliders it walks into (OnTriggerEnter).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Invector.vCharacterController
{
    public class vThirdPersonInput : MonoBehaviour
    {
        // Fields the project added; the game puts its Map3DCameraMove, Map3DJump and Map3DSprint here.
        public MonoBehaviour cameraMove;
        public MonoBehaviour jump;
        public MonoBehaviour sprint;
        public Joystick playerJoystick;

        static T Read<T>(MonoBehaviour control, string field) => control == null ? default : (T)control.GetType().GetField(field).GetValue(control);

        void Update()
        {
            var cc = GetComponent<vThirdPersonController>();
            cc.input = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
            if (cc.input == Vector2.zero && playerJoystick != null) cc.input = new Vector2(playerJoystick.Horizontal, playerJoystick.Vertical);
            cc.isSprinting = Read<bool>(sprint, "isSprint");
            if (Read<bool>(jump, "isJump")) cc.Jump();
            // The camera swipe turns the person, and the camera behind it.
            transform.Rotate(0, Read<float>(cameraMove, "mouseX"), 0);
            cc.UpdateMoveDirection(transform);
            cc.ControlLocomotionType();
        }
    }

    public class vThirdPersonController : MonoBehaviour
    {
        public float walkSpeed = 2f, sprintSpeed = 6f, jumpHeight = 1f, jumpTime = 0.6f;
        public bool isJumping, isSprinting;
        public Vector2 input;
        Vector3 moveDirection;
        float jumpCounter, groundY;
        readonly List<Collider> touching = new List<Collider>();

        /// <summary>The input as a direction on the ground: along the reference's forward and right when given, else
        /// along the world's axes.</summary>
        public virtual void UpdateMoveDirection(Transform referenceTransform = null)
        {
            Vector3 forward = referenceTransform != null ? referenceTransform.forward : Vector3.forward;
            Vector3 right = referenceTransform != null ? referenceTransform.right : Vector3.right;
            forward.y = right.y = 0;
            moveDirection = forward.normalized * input.y + right.normalized * input.x;
        }

        public void Jump()
        {
            if (isJumping) return;
            isJumping = true;
            jumpCounter = 0;
            groundY = transform.position.y;
        }

        /// <summary>One frame's step: along the move direction, up or down the jump's arc.</summary>
        public void ControlLocomotionType()
        {
            var p = transform.position + moveDirection * (isSprinting ? sprintSpeed : walkSpeed) * Time.deltaTime;
            if (isJumping)
            {
                jumpCounter = Mathf.Min(jumpCounter + Time.deltaTime, jumpTime);
                float t = jumpCounter / jumpTime;
                p.y = groundY + 4 * jumpHeight * t * (1 - t);
                isJumping = jumpCounter < jumpTime;
            }
            transform.position = p;
            var reached = Physics.OverlapSphere(p, 0.5f).Where(c => c.gameObject != gameObject).ToList();
            foreach (var c in reached.Except(touching)) c.gameObject.SendMessage("OnTriggerEnter", GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
            touching.Clear();
            touching.AddRange(reached);
        }
    }
}

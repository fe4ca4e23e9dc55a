// Stand-in for Invector's third-person controller: the input component keeps the controls the game hands it.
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
    }

    public class vThirdPersonController : MonoBehaviour
    {
        /// <summary>No character is driven here: the move direction is not computed.</summary>
        public virtual void UpdateMoveDirection(Transform referenceTransform = null) { }
    }
}

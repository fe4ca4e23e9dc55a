/*
 * Exposes whether this UI element is held down as isJump, and registers itself as the jump source
 * of the Player-tagged object's vThirdPersonInput.
 */
using UnityEngine.EventSystems;
using UnityEngine;
/// <summary>
/// 跳跃
/// </summary>
public class Map3DJump : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool isJump = false;

    // Use this for initialization
    void Start()
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<Invector.vCharacterController.vThirdPersonInput>().jump = this;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isJump = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isJump = false;
    }

}

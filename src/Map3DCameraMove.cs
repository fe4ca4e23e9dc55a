/*
 * Turns swipe movement into mouseX and mouseY look values, but only while a pointer is held on
 * this UI element, and registers itself as the player input's cameraMove. EasyTouch swipe handlers
 * are attached on enable and detached on disable and destroy. Releasing the pointer or ending the
 * swipe resets both values to zero.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class Map3DCameraMove : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [HideInInspector]
    public float mouseX;
    [HideInInspector]
    public float mouseY;
    [SerializeField]
    private float speed = 1;
    private bool isPointerDown = false;
    [SerializeField]
    private float sensitive;

    // Use this for initialization
    void Start()
    {
        // Needs an object tagged "Player" that carries a vThirdPersonInput.
        GameObject.FindGameObjectWithTag("Player").GetComponent<Invector.vCharacterController.vThirdPersonInput>().cameraMove = this;
    }
    private void OnEnable()
    {
        EasyTouch.On_Swipe += OnSwipe;
        EasyTouch.On_SwipeEnd += OnSwipeEnd;
        
    }

    private void OnDisable()
    {
        EasyTouch.On_Swipe -= OnSwipe;
        EasyTouch.On_SwipeEnd -= OnSwipeEnd;
    }

    private void OnDestroy()
    {
        EasyTouch.On_Swipe -= OnSwipe;
        EasyTouch.On_SwipeEnd -= OnSwipeEnd;
    }

    public void OnSwipe(Gesture ges)
    {
        if (isPointerDown)
        {
            // Scales the swipe delta by frame time and speed; for example, delta 50, frame time
            // 0.02 and speed 1 give 1. Values no larger than sensitive are ignored, so the
            // previous value stays.
            float tmp = (ges.deltaPosition.x) * Time.deltaTime * speed;
            if (Mathf.Abs(tmp) > sensitive)
                mouseX = tmp;
            tmp= (ges.deltaPosition.y) * Time.deltaTime * speed;
            if (Mathf.Abs(tmp) > sensitive)
                mouseY = tmp;
        }
        else
        {
            // A swipe that did not start on this element produces no look input.
            mouseX = mouseY = 0;
        }
    }


    public void OnSwipeEnd(Gesture ges)
    {
        mouseX = mouseY = 0;
    }

   public void OnPointerDown(PointerEventData eventData)
    {
        isPointerDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
        // Zeroing on release stops the camera from keeping the last swipe value.
        mouseX = mouseY = 0;
    }
}

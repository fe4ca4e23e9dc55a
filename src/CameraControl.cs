/*
 * Orbits this transform around target's position about the world up axis while a swipe moves; the
 * swipe handler is subscribed on enable and removed on disable and destroy.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public Transform target;
    float eularAngleX;
    // Start is called before the first frame update
    void Start()
    {

        eularAngleX = this.transform.rotation.eulerAngles.x;
    }

    void OnEnable()
    {
        EasyTouch.On_Swipe += On_Swipe;
    }

    void OnDisable()
    {
        EasyTouch.On_Swipe -= On_Swipe;
    }

    void OnDestroy()
    {
        EasyTouch.On_Swipe -= On_Swipe;
    }
    void On_Swipe(Gesture ges)
    {
        float angle = ges.deltaPosition.x;
        // Scaling by frame time and 3 ties the turn to frame length, e.g. a 10-pixel x delta at
        // 0.02 s gives 0.6 degrees.
        angle *= Time.deltaTime*3;
        this.transform.RotateAround(target.position, Vector3.up, angle);
    }
}

using UnityEngine;

public class TestConvertScreenPos : MonoBehaviour
{
    public GameObject go;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The z component is ignored, so an object behind the camera can still pass the bounds
        // test.
        Vector3 vector3 = Camera.main.WorldToScreenPoint(go.transform.position);
        bool isOut=false;
        if (vector3.x < 0 || vector3.x > Screen.width)
        {
            isOut = true;
        }
        if (vector3.y < 0 || vector3.y > Screen.height)
        {
            isOut = true;
        }
        if (isOut)
        {
            // Logged every frame for as long as the object stays outside.
            Debug.Log("在屏幕外");
        }
    }
}

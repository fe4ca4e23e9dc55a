using TencentMap.API;
using UnityEngine;

public class TestMapDir : MonoBehaviour
{
    public MapController map;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // Shifts the map by (1, 1) every frame while the left button is held. DidRender runs
            // every frame either way.
            map.MoveOffset(1,1);
        }
        Debug.LogError("刷新");
        map.DidRender();
    }
}

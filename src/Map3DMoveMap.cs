using UnityEngine.EventSystems;
using UnityEngine;
using TencentMap;

public class Map3DMoveMap : MonoBehaviour
{
    public Vector3 oldPos;
    [SerializeField]
    private float desX;
    [SerializeField]
    private float desY;
    [SerializeField]
    private float desValue=10;

    public TencentMap.API.MapController map;
    public Transform mapCamera;
    public bool startMove;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

 
}

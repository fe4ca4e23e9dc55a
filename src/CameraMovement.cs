/*
 * Drives a map camera from keyboard keys and on-screen buttons by calling MapController to pan,
 * zoom, rotate and tilt. Update applies held-key input every frame, while OnGUI buttons start
 * coroutines that apply one step per frame. Each kind of animation keeps its own handle, so a
 * repeat click stops the running copy before starting a new one. Both paths call map.DidRender
 * after changing the view. Start sets an initial tilt and rotation and sends one reverse-geocoding
 * request whose result is only logged.
 */
using System.Collections;
using System.Collections.Generic;
using TencentMap;
using TencentMap.API;
using TencentMap.CoordinateSystem;
using TencentMap.WebService;
using UnityEngine;

/// <summary>
/// 镜头移动脚本。
/// </summary>
public class CameraMovement : MonoBehaviour
{
    [SerializeField]
    private MapController map; //地图视图对象
    /// <summary>
    /// Handles of running animations, kept so that the OnClick methods can stop a previous run;
    /// otherwise two copies would both change the map each frame.
    /// </summary>
    private IEnumerator move_coroutine; //移动动画
    private IEnumerator zoom_coroutine;
    private IEnumerator rotate_coroutine;
    private IEnumerator overlook_coroutine;
    public GameObject houseGameObject;

    /// <summary>
    /// Pan rate per second, multiplied by Time.deltaTime, so at 60 fps a held key moves 5 per
    /// frame.
    /// </summary>
    private float Speed = 300; //移动速度。

    private void Start()
    {
        // Logs the world position of one fixed coordinate, hides buildings around another, and
        // tilts and rotates the map by 30 each before the first render.
        Debug.Log(map.ConvertCoordinateToWorld(new Coordinate(39.983516, 116.305271)));
        map.HidePartialBuilding(new Coordinate(39.984105, 116.307499), 100, 100);
        map.OverlookDelta(30);
        map.RotateDelta(30);
        map.DidRender();//摄像机角度变化后需要调用一次该接口

        TestRGC();
    }

    private void Update()
    {
        bool shouldRender = false;//是否需要重绘，当镜头操作的时候应该设置为需要重绘
        bool zoom = false;
        bool rotate = false;//平面旋转
        bool overlook = false;//俯视旋转
                              //地图的平移
        float deltaX = 0;
        float deltaY = 0;
        if (Input.GetKey(KeyCode.A))
        {
            // If A and D are both held, D is checked later and its value replaces this one; in the
            // same way S overrides W.
            deltaX = -1 * Speed * Time.deltaTime;
            shouldRender = true;
        }
        if (Input.GetKey(KeyCode.W))
        {
            deltaY = 1 * Speed * Time.deltaTime;
            shouldRender = true;
        }
        if (Input.GetKey(KeyCode.S))
        {
            deltaY = -1 * Speed * Time.deltaTime;
            shouldRender = true;
        }
        if (Input.GetKey(KeyCode.D))
        {
            deltaX = 1 * Speed * Time.deltaTime;
            shouldRender = true;
        }
        if (shouldRender)
        {
            map.MoveOffset(deltaX, deltaY);
        }
        //缩放
        if (Input.GetKeyUp(KeyCode.Space))
        {
            // GetKeyUp fires once per release. The level steps by one and is rounded to a whole
            // level, so 17.6 - 1 = 16.6 becomes 17. Math.Round rounds halves to even by default,
            // so 17.5 - 1 = 16.5 gives 16.
            double zoomLevel = System.Math.Round(map.GetZoomLevel() - 1);
            map.SetZoomLevel(zoomLevel);
            zoom = true;
        }
        if (Input.GetKeyUp(KeyCode.Slash))
        {
            double zoomLevel = System.Math.Round(map.GetZoomLevel() + 1);
            map.SetZoomLevel(zoomLevel);
            zoom = true;
        }
        //平面自旋
        if (Input.GetKey(KeyCode.RightArrow))
        {
            // Turns at 20 per second. Holding both arrows makes the two deltas cancel within the
            // frame, but rotate is still flagged.
            map.RotateDelta(-Time.deltaTime * 20);
            rotate = true;
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            map.RotateDelta(Time.deltaTime * 20);
            rotate = true;
        }
        //地图俯视
        if (Input.GetKey(KeyCode.UpArrow))
        {
            map.OverlookDelta(Time.deltaTime * 20);
            overlook = true;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            map.OverlookDelta(-Time.deltaTime * 20);
            overlook = true;
        }

        // A single DidRender covers every change made above in this frame, and none is issued when
        // no key acted.
        if (shouldRender || zoom || rotate || overlook)
        {
            map.DidRender();//摄像机角度变化后需要调用一次该接口
        }
    }

    private void OnGUI()
    {
        GUIStyle style = new GUIStyle();
        style.normal.textColor = Color.red;
        style.fontSize = 40;
        // Buttons are stacked 100 pixels apart around the vertical middle of the screen; the last
        // two sit in a second column at x = 430.
        if (GUI.Button(new Rect(30, Screen.height / 2 - 200, 200, 100), "平滑移动", style))
        {
            OnClickMove();
        }
        if (GUI.Button(new Rect(30, Screen.height / 2 - 100, 200, 100), "平滑缩放", style))
        {
            OnClickZoomTo(17);
        }
        if (GUI.Button(new Rect(30, Screen.height / 2 + 0, 200, 100), "平滑平面旋转", style))
        {
            OnClickRotate();
        }
        if (GUI.Button(new Rect(30, Screen.height / 2 + 100, 200, 100), "平滑俯视旋转", style))
        {
            OnClickOverlook();
        }
        if (GUI.Button(new Rect(30, Screen.height / 2 + 200, 200, 100), "复位地图", style))
        {
            OnClickReset();
        }
        if (GUI.Button(new Rect(30, Screen.height / 2 + 300, 200, 100), "添加模型", style))
        {
            OnClickAddHouse();
        }
        if (GUI.Button(new Rect(430, Screen.height / 2 - 200, 200, 100), "隐藏建筑", style))
        {
            map.SetBuildingEnable(false);
        }
        if (GUI.Button(new Rect(430, Screen.height / 2 - 100, 200, 100), "显示建筑", style))
        {
            map.SetBuildingEnable(true);
        }
    }

    // 平移
    private void OnClickMove()
    {
        if (move_coroutine != null)
        {
            StopCoroutine(move_coroutine);
            move_coroutine = null;
        }
        move_coroutine = MoveEnumerator(1);
        StartCoroutine(move_coroutine);
    }

    // 平滑平移
    private IEnumerator MoveEnumerator(float second)
    {
        float t = 0;
        // t is elapsed time as a share of second, but each frame moves a fixed (0, -5). The total
        // shift therefore depends on frame rate: at 60 fps that is about 60 steps, roughly 300 in
        // all.
        while (t <= 1)
        {
            t += Time.deltaTime / second;
            map.MoveOffset(0, -5);
            yield return null;
        }
        map.DidRender();
    }

    // 缩放
    private void OnClickZoomTo(double zoomLevel)
    {
        // Starts from the current level, so the animation continues from wherever the map is,
        // including a level left by a zoom animation stopped just below.
        double start = map.GetZoomLevel();
        if (zoom_coroutine != null)
        {
            StopCoroutine(zoom_coroutine);
            zoom_coroutine = null;
        }
        zoom_coroutine = ZoomEnumerator(start, zoomLevel, 1);
        StartCoroutine(zoom_coroutine);
    }

    // 平滑缩放
    private IEnumerator ZoomEnumerator(double start, double end, float second)
    {
        float t = 0;
        while (t <= 1)
        {
            t += Time.deltaTime / second;
            // Each frame sets an absolute level computed from start, end and t, rather than
            // applying a delta.
            double newZoomLevel = Interpolate.Quartic_EaseOut(start, end, t);
            map.SetZoomLevel(newZoomLevel);
            yield return null;
        }
        map.DidRender();
    }

    // 平滑旋转
    private void OnClickRotate()
    {
        if (rotate_coroutine != null)
        {
            StopCoroutine(rotate_coroutine);
            rotate_coroutine = null;
        }
        rotate_coroutine = RotateEnumerator();
        StartCoroutine(rotate_coroutine);
    }

    // 平滑旋转
    private IEnumerator RotateEnumerator()
    {
        int index = 0;
        // 36 frames of RotateDelta(1) add 36 in total, one step per frame regardless of frame
        // time.
        while (index < 36)
        {
            map.RotateDelta(1);
            index++;
            yield return null;
        }
        map.DidRender();
    }

    // 平滑俯视角度
    private void OnClickOverlook()
    {
        if (overlook_coroutine != null)
        {
            StopCoroutine(overlook_coroutine);
            overlook_coroutine = null;
        }
        overlook_coroutine = OverlookEnumerator();
        StartCoroutine(overlook_coroutine);
    }

    // 平滑俯视角度
    private IEnumerator OverlookEnumerator()
    {
        int index = 0;
        // 20 frames of 1.5 add 30 of tilt in total.
        while (index < 20)
        {
            map.OverlookDelta(1.5);
            index++;
            yield return null;
        }
        map.DidRender();
    }

    // 重置
    private void OnClickReset()
    {
        // Sets an absolute zoom and center but leaves rotation and tilt unchanged.
        map.SetZoomLevel(18);
        map.SetCoordinate(new Coordinate(39.984150, 116.307500));
        map.DidRender();
    }

    // 模型
    private void OnClickAddHouse()
    {
        Coordinate coor = new Coordinate(39.991325, 116.204796);
        map.SetCoordinate(coor);
        // Deltas are computed from the current values, so the map ends at rotation 360 and tilt 37
        // whatever its state; for example, a rotation of 30 gets a delta of 330.
        map.RotateDelta(360 - map.GetRotation());
        map.OverlookDelta(37 - map.GetOverlooking());
        map.DidRender();
        // Converted after the map is recentred and rendered. Only x and z are copied, so the house
        // keeps its own height.
        Vector3 house = map.ConvertCoordinateToWorld(coor);
        houseGameObject.SetActive(true);
        Vector3 pos = houseGameObject.transform.position;
        pos.x = house.x;
        pos.z = house.z;
        houseGameObject.transform.position = pos;
    }

    private void TestRGC()
    {
        RGCOption option = new RGCOption();
        option.SetGetPoi(1);
        option.SetCoordinate(new Coordinate(39.984150, 116.307500));
        WebServiceManager.GetInstance().ReverseGeoCoder(option, (RGCResult result) =>
        {
            // Logging needs a non-null result with at least one POI, because it reads pois[0];
            // otherwise nothing is reported.
            if (result != null)
            {
                if (result.result.pois.Count > 0)
                {
                    Debug.Log(result.status + ", message: " + result.message + ", address: " + result.result.address + ", poiInfo: " + result.result.pois[0].address);
                }
            }
        });
    }
}

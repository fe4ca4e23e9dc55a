/*
 * Turns phone input into map actions. Taps that end on a logo at Point level enter the building.
 * Single-finger drags add to MapInteraction's cameraPositionTemp, which its Update applies to the
 * map. Pinches move the camera along its forward axis, and when zoomValue passes a threshold the
 * map's zoom level steps and the camera resets. InitFingers and ClearFingers add and remove the
 * gestures and are called from MapInteraction's DelayInit and OnDisable.
 */
using UnityEngine;
using TorroNia;
using Ma;
using TencentMap.API;
using TencentMap.CoordinateSystem;
using Data;
using DigitalRubyShared;

/// <summary>
/// 手机 地图操作
/// </summary>
public class MapInteractionPhone : MonoBehaviour
{
    public MapInteraction main;
    public MapController map;

    public ScaleGestureRecognizer scaleGesture;
    public RotateGestureRecognizer rotateGesture;

    /// <summary>
    /// Gates gesture registration, removal and both gesture handlers.
    /// </summary>
    bool isGesture = true;

    public void Awake()
    {
        map = FindObjectOfType<MapController>();
    }

    Vector3 inputMousePos = Vector3.zero;
    bool isClickUp = false;
    /// <summary>
    /// A click is a single touch ending or a left mouse release; at Point level it raycasts 10000
    /// units against the logo layer.
    /// </summary>
    public void ClickLogoSus()
    {
        isClickUp = false;
        if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended)
        {
            inputMousePos = Input.touches[0].position;
            isClickUp = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            inputMousePos = Input.mousePosition;
            isClickUp = true;
        }
        if (isClickUp == false)
        {
            return;
        }
        if (MapRectInteraction.I.curMapInfo.levelType != EMapLevel.Point)
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(main.camera.ScreenPointToRay(inputMousePos), out hit, 10000f, main.buildLogoLayer) == false)
        {
            return;
        }
        MapLogo logo = hit.collider.GetComponent<MapLogo>();
        if (logo == null)
        {
            return;
        }
        logo.CenterIntoBuild();
    }

    /// <summary>
    /// The first frame only records the start position and zeroes the offsets. Later frames
    /// subtract the scaled screen delta, with screen y mapped to world z. Example: delta (20,−10),
    /// moveCo 10, ratio 0.5 → value (100,−50) → cameraPositionTemp −= (100,0,−50).
    /// </summary>
    public void HandleMoveSus()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (main.isFirstMousePos == false)
            {
                main.isFirstMousePos = true;
                main.oldMousePos = touch.position;
                main.leijiPos = Vector3.zero;
                main.cameraPositionTemp = Vector3.zero;
            }
            else
            {
                Vector3 mouseDeleta = Input.mousePosition - main.oldMousePos;
                Vector3 value = new Vector2(mouseDeleta.x, mouseDeleta.y) * main.moveCo * main.GetZoomSpeedRatio();
                main.cameraPositionTemp -= new Vector3(value.x, 0, value.y);
                main.oldMousePos = Input.mousePosition;
            }
        }
        else
        {
            // Lifting the finger or using more fingers restarts the drag on the next single touch.
            main.isFirstMousePos = false;
        }
    }

    /// <summary>
    /// Example: multiplier 1.2 with scaleSpeed 0.01 adds 0.012 to zoomValue and moves the camera
    /// 0.012 forward. Multiplier 0.8 subtracts 1.25×0.01 and moves it back. Exactly 1 changes
    /// nothing.
    /// </summary>
    void OnScaleUpdated(GestureRecognizer gesture)
    {
        if (isGesture == false)
        {
            return ;
        }
        if (MapInteraction.I.isFreeze == true)
        {
            return;
        }
        if (gesture.State == GestureRecognizerState.Executing)
        {
            float scaleMultiplier = (gesture as ScaleGestureRecognizer).ScaleMultiplier;

            Vector3 cameraForward = main.camera.transform.forward;
            Vector3 cameraPos = main.camera.transform.position;
            Vector3 move = Vector3.zero;
            if (scaleMultiplier > 1)
            {
                main.zoomValue += scaleMultiplier * main.scaleSpeed;
                move = cameraForward * (scaleMultiplier * main.scaleSpeed);
                cameraPos = cameraPos + move;
            }
            else if (scaleMultiplier < 1)
            {
                main.zoomValue -= (1 / scaleMultiplier) * main.scaleSpeed;
                move = cameraForward * ((1 / scaleMultiplier) * main.scaleSpeed);
                cameraPos = cameraPos - move;
            }

            // On crossing a threshold the level steps unless it is already at its limit, and this
            // update's camera move is dropped.
            if (main.zoomValue < main.zoomMinValue)
            {
                Debug.Log("开始缩小");
                if (main.zoomLevel == main.zoomMinLevel)
                {
                    Debug.Log("不能缩小了");
                    return;
                }
                main.zoomLevel--;
                SetZoomLevel();
                SetLevel();
                return;
            }
            else if (main.zoomValue > main.zoomMaxValue)
            {
                Debug.Log("开始放大");
                if (main.zoomLevel == main.zoomMaxLevel)
                {
                    Debug.Log("不能放大了");
                    return;
                }
                main.zoomLevel++;
                SetZoomLevel();
                SetLevel();
                return;
            }
            else
            {
                main.camera.transform.position = cameraPos;
                main.RefreshMapRender();
            }
            // Stops drag movement while the pinch runs; the Ended state restores it.
            main.isStopMove = true;
        }
        if (gesture.State == GestureRecognizerState.Ended)
        {
            main.isStopMove = false;
        }
    }

    void OnRotateUpdated(GestureRecognizer gesture)
    {
        if (isGesture == false)
        {
            return ;
        }
        if (MapInteraction.I.isFreeze == true)
        {
            return;
        }
        if (gesture.State == GestureRecognizerState.Executing)
        {
            map.RotateDelta(rotateGesture.RotationDegreesDelta);
            TorroNia.PLGUITools.ShowUI("旋转:", rotateGesture.RotationDegreesDelta);
            main.RefreshMapRender();
            main.isStopMove = true;
        }
        if (gesture.State == GestureRecognizerState.Ended)
        {
            main.isStopMove = false;
        }
    }

    /// <summary>
    /// Applies the level, notifies listeners, then resets the camera's local position and zoomValue
    /// so pinching restarts within the new level, and refreshes the area polygons.
    /// </summary>
    public void SetLevel()
    {
        map.SetZoomLevel(main.zoomLevel);
        if (main.onMapSetLevel != null)
        {
            main.onMapSetLevel();
        }
        main.camera.transform.localPosition = Vector3.zero;
        main.zoomValue = 0;
        //刷新多边形
        main.mapTreeInter.AFreshArea();
    }

    /// <summary>
    /// Clamps zoomLevel into [zoomMinLevel, zoomMaxLevel].
    /// </summary>
    public void SetZoomLevel()
    {
        if (main.zoomLevel >= main.zoomMaxLevel)
        {
            main.zoomLevel = main.zoomMaxLevel;
            return;
        }
        if (main.zoomLevel <= main.zoomMinLevel)
        {
            main.zoomLevel = main.zoomMinLevel;
        }
    }

    public void ClearFingers()
    {
        if (isGesture == false)
        {
            return;
        }
        if (FingersScript.HasInstance)
        {
            FingersScript.Instance.RemoveGesture(scaleGesture);
            if (rotateGesture != null)
            {
                FingersScript.Instance.RemoveGesture(rotateGesture);
            }
        }
    }

    /// <summary>
    /// Gestures are created only when a FingersScript instance exists.
    /// </summary>
    public void InitFingers()
    {
        if (isGesture == false)
        {
            return ;
        }
        if (FingersScript.HasInstance)
        {
            // create a scale gesture
            scaleGesture = new ScaleGestureRecognizer();
            // tell it to call the ScaleUpdated method - this can be done in the editor as well
            scaleGesture.StateUpdated += OnScaleUpdated;
            scaleGesture.ThresholdUnits = 0.0f;

            // to add the gesture to FingersScript we can either set it in the editor, or do it 
            // here in code. We use our own instance since Fingers can host multiple gestures, each 
            // with their own distinct settings.
            FingersScript.Instance.AddGesture(scaleGesture);
        }
    }

    /// <summary>
    /// Same drag accumulation as HandleMoveSus, driven by gesture state; Began and any other state
    /// reset the start position.
    /// </summary>
    void OnIphoneTouch(GestureRecognizer gesture)
    {

        if (gesture.State == GestureRecognizerState.Executing || gesture.State == GestureRecognizerState.Possible)
        {
            if (main.isFirstMousePos == false)
            {
                main.isFirstMousePos = true;
                main.oldMousePos = Input.mousePosition;
                main.leijiPos = Vector3.zero;
                main.cameraPositionTemp = Vector3.zero;
            }
            else
            {
                Vector3 mouseDeleta = Input.mousePosition - main.oldMousePos;
                Vector3 value = new Vector2(mouseDeleta.x, mouseDeleta.y) * main.moveCo * main.GetZoomSpeedRatio();
                main.cameraPositionTemp -= new Vector3(value.x, 0, value.y);
                main.oldMousePos = Input.mousePosition;
                Debug.Log("TouchDownSus ");
            }
        }
        else if (gesture.State == GestureRecognizerState.Began)
        {
            main.isFirstMousePos = false;
        }
        else
        {
            main.isFirstMousePos = false;
        }
    }
}

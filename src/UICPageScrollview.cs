/*
 * Turns a ScrollRect into a paged carousel that snaps to whole pages, can advance on its own and
 * moves a focus marker along page indicators. Init computes one normalized target position per
 * page, clones the first content child until pageCount pages exist and collects the indicators.
 * When isOnStart is false, pageCount comes only from SetPage, which must run before Init because
 * it deletes every content child but the first. Each frame MoveSus eases toward
 * pages[currentIndex] while isMoving, and AutoScrollSus steps to the next page every autoTime
 * seconds unless a drag is under way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICPageScrollview : MonoBehaviour, IEndDragHandler,IBeginDragHandler,  IDragHandler
{

    private UnityEngine.UI.ScrollRect rect;
    private int pageCount = 0;
    public RectTransform content;
     
    private float[] pages;
    

    /// <summary>
    /// movetime is a rate, not a duration: timer grows by deltaTime * movetime, so a move ends
    /// after 1 / movetime seconds, about 3.3 s at 0.3.
    /// </summary>
    [Header("滚动参数")]
    public float movetime = 0.3f;//回弹时间

    public float timer = 0;
    public float startMovePos;//开始移动的距离
    public int currentIndex = 0;
    private bool isMoving;

    private bool isDraging = false;

    [Header("自动滚动参数")] 
    public bool isAutoScroll = true;
    /// <summary>
    /// Seconds between automatic page steps; autoTimer restarts at 0 after each step and after
    /// every drag.
    /// </summary>
    public float autoTime = 5f;
    private float autoTimer = 0f;

    public enum ScrolType
    {
        HorizontalType, // 水平滚动
        VerticalType, //垂直滚动
    }
    [Header("滑动类型")] 
    public ScrolType scrollType = ScrolType.HorizontalType;
    public Action<int> onMoveComplete;
    
    [Header("下面滚动标识")]
    public GameObject row;
    public GameObject bottomFocus;
    public int defaultIndex = 0;
    private List<GameObject> bottomBoards = new List<GameObject>();

    /// <summary>
    /// When true, Start takes pageCount from the current content children and calls Init itself.
    /// </summary>
    public bool isOnStart = true;
    
  

    // Use this for initialization
    private void Start()
    {
        if(isOnStart)
        {
            pageCount = content.childCount;
            Init();
        }
    }
    
    // Update is called once per frame
    void Update ()
    {
        MoveSus();
        AutoScrollSus();
    }

    public void SetPage(int count)
    {
        pageCount = count;
        // Destroys from the end down to index 1, keeping child 0 as the template Init clones;
        // DestroyImmediate makes content.childCount 1 at once, so Init adds pageCount - 1 copies.
        for (int i = content.transform.childCount - 1; i >= 1; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
        
    }
    
    public void Init()
    {
        rect =  this.GetComponent<ScrollRect>();
        if(rect == null)
            Debug.LogError("不存在组件ScrollRect");

        pages = new float[pageCount];
        var firstTf = content.transform.GetChild(0);

        // With pageCount 5 and one child, 4 copies named 0 to 3 are added; with more children than
        // pages the count is negative and nothing is added.
        var addCount = pageCount - content.childCount;
        for (int i = 0; i < addCount; i++)
        {
            var item = Instantiate(firstTf, content.transform);
            item.localScale = new Vector3(1, 1, 1);
            item.name = i.ToString();
        }
        
                
        // With pageCount 5, medium is 0.25: horizontal targets are 0, 0.25, 0.5, 0.75, 1, and
        // vertical ones run from 1 down to 0, since vertical position 1 is the top. With one page
        // the only target is 0 or 1.
        float medium = pageCount > 1 ? 1.0f / (pageCount - 1) : 0f;//内容图片块之间的间隔

        if (pages.Length == 1)
        {
            Debug.LogError("只有一页 不用滚动");
        }
        
        for (int k = 0; k < pages.Length; k++)
        {
            switch (scrollType)
            {
                case ScrolType.HorizontalType:
                    pages[k] = k * medium;
                    break;
                case ScrolType.VerticalType:
                    pages[k] = 1 - k * medium;
                    break;
            }
        }
        
        
        bottomBoards.Clear();
        if (row != null)
        {
            // The indicators already under row's parent are kept, and only the gap up to pageCount is
            // added; defaultIndex must be below the number of indicators.
            for (int i = 0; i < row.transform.parent.childCount; i++)
                bottomBoards.Add(row.transform.parent.GetChild(i).gameObject);
            var num = pageCount - row.transform.parent.childCount;
            for (int i = 0; i < num; i++)
            {
                var cell = GameObject.Instantiate(row);
                cell.transform.SetParent(row.transform.parent);
                bottomBoards.Add(cell);
            }

            // 标识
            bottomFocus.transform.SetParent(bottomBoards[defaultIndex].transform);
            bottomFocus.transform.localPosition = Vector3.zero;

        }
    }
    
    void MoveSus()
    {
        if(isMoving)
        {
            timer += Time.deltaTime * movetime;
            switch (scrollType)
            {
                case ScrolType.HorizontalType:
                    // Mathf.Lerp clamps its factor to 0..1, so the frame where timer passes 1
                    // lands exactly on the page.
                    rect.horizontalNormalizedPosition = Mathf.Lerp(startMovePos, pages[currentIndex], timer);
                    break;
                case ScrolType.VerticalType:
                    rect.verticalNormalizedPosition = Mathf.Lerp(startMovePos, pages[currentIndex], timer);
                    break;
            }

            // At the end of the move, the focus marker goes under the indicator of the reached
            // page, if one exists, and onMoveComplete receives that page index.
            if (timer >= 1)
            {
                isMoving = false;

                if (bottomFocus != null)
                {
                    if (currentIndex < bottomBoards.Count)
                    {
                        bottomFocus.transform.SetParent(bottomBoards[currentIndex].transform);
                        bottomFocus.transform.localPosition = Vector3.zero;
                    }
                }

                if (onMoveComplete != null)
                {
                    onMoveComplete(currentIndex);
                }
            }
            
            
        }        
    }
    
    /// <summary>
    /// 设置底部标识符位置
    /// </summary>
    /// <param name="index"></param>
    public void SetBottomFocus( int index)
    {
        if (index < bottomBoards.Count)
        {
            bottomFocus.transform.SetParent(bottomBoards[index].transform);
            bottomFocus.transform.localPosition = Vector3.zero;
        }

    }

    void AutoScrollSus()
    {
        if (isDraging)
            return;

        if (isAutoScroll)
        {
            autoTimer += Time.deltaTime;
            if (autoTimer > autoTime)
            {
                autoTimer = 0;
                // Wraps around: with 3 pages, index 2 becomes 3 % 3 = 0. The pageCount check
                // guards the modulo against division by zero before a count is set.
                currentIndex +=  1;
                if (pageCount == 0)
                    return;
                currentIndex %= pageCount;
                ScrollPage(currentIndex);

            }
        }
    }

    void ScrollPage(int page)
    {
        isMoving = true;
        currentIndex = page;
        timer = 0;
        switch (scrollType)
        {
            case ScrolType.HorizontalType:
                startMovePos = rect.horizontalNormalizedPosition;
                break;
            case ScrolType.VerticalType:
                startMovePos = rect.verticalNormalizedPosition;
                break;
        }
    }
    
    #region 拖拽事件
    public void OnEndDrag(PointerEventData eventData)
    {
        // Picks the target closest to where the drag ended; ties keep the lower index, since only
        // a strictly smaller distance wins. Horizontal position 0.6 with targets 0, 0.25, 0.5,
        // 0.75, 1 snaps to index 2.
        var index = 0;
        for (int i = 0; i < pages.Length; i++)
        {
            switch (scrollType)
            {
                case ScrolType.HorizontalType:
                    float currentDis = Mathf.Abs(pages[i] - rect.horizontalNormalizedPosition);
                    float dis = Mathf.Abs(pages[index] - rect.horizontalNormalizedPosition);
                    if (currentDis < dis)
                    {
                        index = i;
                    }
                    break;
                case ScrolType.VerticalType:

                    if (Mathf.Abs(pages[i]- rect.verticalNormalizedPosition) < Mathf.Abs(pages[index] - rect.verticalNormalizedPosition))
                    {
                        index = i;
                    }
                    break;
            }
        }

        ScrollPage(index);
        isDraging = false;
        // Resetting autoTimer leaves a full autoTime pause after a drag before the next automatic
        // step.
        autoTimer = 0;
    }
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        // A move still under way stops, so the finger is not fought by it; OnEndDrag snaps again.
        isMoving = false;
        isDraging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        
    }
    #endregion
}

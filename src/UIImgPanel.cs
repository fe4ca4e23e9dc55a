/*
 * Full-screen image viewer with paging, pinch zoom and double-tap zoom. Refresh builds one page
 * per texture, fitted inside a 750 by 1334 page, and places the content on page curIndex. Each
 * frame, Update runs pinch zoom, snaps to the nearest page on release, detects taps and toggles a
 * 2x scale on a double tap. A single tap that moved the content less than 10 units hides the
 * viewer after the half-second double-tap window.
 */
using TorroNia;
using UnityEngine;
using UnityEngine.UI;
using TorroNia.AutoQuote;
using DG.Tweening;

public class UIImgPanel : BaseILUI
{
    public int curIndex;
    public GameObject imgObj;//每张展示图片的原本图片
    public RectTransform content;
    private float screenWide;
    private float screenHeight;
    /// <summary>
    /// Filled by the caller before Refresh, and each entry must be non-null, since Refresh reads
    /// every texture's size.
    /// </summary>
    public Texture[] mTextures=new Texture[9];
    public ScrollRect scrollR;//滑动组件

    private float min;
    private float max = 3.7f;
    private float last = -1f;
    private float current;
    private int stopIndex;
    private bool needMove;
    private Vector3 startPos;
    private bool isBig;

    private bool doubleClick;
    private float clickNum;
    private float time;
    private bool isClick;
    public Button backBtn;
    private float contMove;

    public void Refresh()
    {
        //清空原先的图片
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }

        screenWide = 750;
        screenHeight = 1334;
        int num = mTextures.Length;
        content.sizeDelta = new Vector2(screenWide * num, screenHeight);

        for (int i = 0; i < num; i++)
        {
            GameObject go = Instantiate(imgObj, content);
            go.SetActive(true);
            // Height when scaled to page width: a 1500x1000 texture gives 750/1500*1000 = 500,
            // which fits, so the image becomes 750x500.
            float imgHeight =screenWide/ mTextures[i].width * mTextures[i].height;
            Transform imgT= go.transform.GetChild(0);
            
            if (imgHeight>screenHeight)
            {
                // Too tall, so fit to page height instead: a 1000x2000 texture first gives 1500 >
                // 1334, so the width becomes 1334/2000*1000 = 667.
                float imgWide =screenHeight / mTextures[i].height * mTextures[i].width;
                imgT.GetComponent<RectTransform>().sizeDelta = new Vector2(imgWide, screenHeight);
            }
            else
            {
                imgT.GetComponent<RectTransform>().sizeDelta = new Vector2(screenWide, imgHeight);
            }

            imgT.GetComponent<RawImage>().texture = mTextures[i];
        }

        // The world position of page 0 is stored as startPos before moving to curIndex;
        // SetImgDisplay measures every snap target from it.
        content.localPosition = new Vector3(0, -screenHeight / 2);
        startPos = content.position;
        //初始化位置
        content.localPosition = new Vector3(-screenWide * curIndex, -screenHeight/ 2);

        //点击返回按钮
        try
        {
            backBtn.onClick.AddListener(OnBackBtn);
        }
        catch
        {

        }
    }

    private void Update()
    {
        ZoomUp();
        SetImgDisplay();

        DoubleClick();
        if (doubleClick)
        {
            ChangeSize();
        }
        if (isClick && Time.time - time > 0.5f && !doubleClick)
        {
            if (Mathf.Abs(content.position.x - contMove) < 10)
            {
                gameObject.SetActive(false);
                if (isBig)
                {
                    transform.DOScale(new Vector3(1, 1, 1), 0.3f);
                    scrollR.movementType = ScrollRect.MovementType.Elastic;
                    scrollR.vertical = false;
                    isBig = false;
                }
            }
            isClick = false;
            clickNum = 0;
        }
        if (Input.GetMouseButtonUp(0))
        {
            scrollR.StopMovement();
        }
    }

    private void OnBackBtn()
    {
        Debug.Log("点击事件");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    private void DoubleClick()
    {
        // clickNum counts presses. The first press records the time, and a second press within 0.5
        // s marks a double tap, while a slower second press resets the count. isClick is set on
        // the release that follows a first press.
        if (clickNum == 1 && Input.GetMouseButtonUp(0))
        {
            isClick = true;
        }
        if (Input.GetMouseButtonDown(0))
        {
            clickNum++;
            contMove = content.position.x;
            if (clickNum == 1)
            {
                time = Time.time;
            }
            if (clickNum == 2)
            {
                if (Time.time - time < 0.5f)
                {
                    doubleClick = true;
                    isClick = false;
                    clickNum = 0;
                    time = 0;
                }
                else
                {
                    clickNum = 0;
                    time = 0;
                }
            }
        }
    }

    /// <summary>
    /// 滑动的动画
    /// </summary>
    private void SetImgDisplay()
    {
        if (isBig)
        {
            return;
        }
        if (Input.GetMouseButtonUp(0) && mTextures.Length >1)
        {
            float contentPos = Mathf.Abs(content.localPosition.x);
            //应该停留在的图片位置,从0开始
            stopIndex = (int)((contentPos - screenWide * 0.5f) / screenWide) + 1;
            if (Mathf.Abs(contentPos) < screenWide * 0.5f)
            {
                stopIndex = 0;
            }
            Vector3 targetPos = startPos + new Vector3(-screenWide * stopIndex, 0, 0);
            content.DOMove(targetPos, 0.1f);
        }
    }

    private void ZoomUp()
    {
        if (Input.touchCount == 2)
        {
            float distance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
            if (last == -1)
            {
                last = distance;
            }
            float change = distance - last;
            // The gesture change is clamped against min..max, damped by 0.1 and then applied as a
            // size multiplier: a 2-unit spread at current 0 stays 2, is damped to 0.2, and grows
            // the size 1.2x.
            if (change + this.current < this.min)
            {
                change = this.min - this.current;
            }
            else if (change + this.current > this.max)
            {
                change = max - this.current;
            }
            change *= 0.1f;
            gameObject.GetComponent<RectTransform>().sizeDelta *= 1 + change;
            this.current += change;
            last = distance;
        }
        else
        {
            // Reset so the next two-finger gesture measures from its own starting distance.
            last = -1;
        }
    }

    /// <summary>
    /// 放大缩小
    /// </summary>
    private void ChangeSize()
    {
        if (!isBig)
        {
            transform.DOScale(new Vector3(2, 2, 2), 0.3f);
            scrollR.movementType = ScrollRect.MovementType.Unrestricted;
            scrollR.vertical = true;
            isBig = true;
        }
        else
        {
            transform.DOScale(new Vector3(1, 1, 1), 0.3f);
            scrollR.movementType = ScrollRect.MovementType.Elastic;
            scrollR.vertical = false;
            isBig = false;
            SetImgDisplay();
        }
        doubleClick = false;
    }
}

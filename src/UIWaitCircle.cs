/*
 * Waiting indicator that closes itself once 12 seconds have passed while it is shown, or after 7
 * clicks anywhere on it. Both counters reset each time it is shown and again on close.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

[TorroNia.AutoQuote.AAutoQuote]
public class UIWaitCircle : BaseILUI {
    [SerializeField]
    public Image mCircle;
    [Header("延迟时间")]
    float time = 12;    //UI窗口显示时间
    int closeClickCount = 7;  
    float timeCounter;
    int clickCounter;
    public void InitUI()
    {

    }

    // Init 会在窗口构造完 GameObject 但 OnUIRefresh 执行前调用
    public override void NormalInit()
    {
        // A Button added to the root object makes the whole panel clickable for the count.
        base.gameObject.AddComponent<Button>().onClick.AddListener(() => {
            clickCounter ++;
            if (clickCounter >= closeClickCount)
            {
                UIClose();
            }
        });
        timeCounter = 0;
    }
    public override void OnUIRefresh(object arg)
    {
        base.OnUIRefresh(arg);
        timeCounter = 0;
        clickCounter = 0;
    }

	// 接收到关闭消息后，调用 Close
	public override void NormalClose()
	{
        clickCounter = 0;
        timeCounter = 0;
    }
    public void Update()
    {
        // Frame time adds up while the object is active; at 60 frames per second the limit is
        // reached after about 720 frames.
        timeCounter += Time.deltaTime;
        if (timeCounter >= time)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                UIClose();
            }
            UIClose();
        }
    }
}

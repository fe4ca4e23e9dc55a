/*
 * Plays a frame-by-frame sprite animation on this object's Image once it is clicked. Start loads
 * picLen sprites named path plus 1 through picLen, and it needs a Button and an Image on the same
 * GameObject. Update moves to the next frame every persistentTime / picLen seconds. After the last
 * frame it stops and marks the animation as played, so clicks do nothing until ResetAnima. For
 * example, with persistentTime 1 and picLen 10, frames change about every 0.1 s.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UIAnimator : MonoBehaviour
{
    public Sprite[] sprites;
    public string path;
    public int picLen;
    public float persistentTime; //持续播放的时常
    public bool isLoop; //是否是循环的
    public System.Action OnStartPlay; //添加开始时要执行的事件
    private int curIndex;
    private float curTime;
    private float eachTime;
    private Image img;
    private Button myButton = null;
    private bool isPlaying;
    private bool isPlayed = false;

    public void SetIsPlaying(bool value)
    {
        // Sets the playing state directly and skips the played-once check that OnBtnClick applies.
        this.isPlaying = value;
    }

    void Start()
    {
        isPlayed = false;
        myButton = GetComponent<Button>();
        myButton.onClick.AddListener(OnBtnClick);
        img = GetComponent<Image>();
        isPlaying = false;
        curIndex = 1;
        curTime = 0;
        // The array is rebuilt with picLen slots, which replaces any sprites assigned in the
        // inspector.
        sprites = new Sprite[picLen];
        //初始化动画
        InitAnima();
        eachTime = persistentTime / picLen;
    }

    void OnBtnClick()
    {
        if (!isPlayed)
        {
            isPlaying = true;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (isPlaying)
        {
            curTime += Time.deltaTime;
            // At most one frame advance happens per Update call, and leftover time is dropped by
            // resetting curTime to 0.
            if (curTime > eachTime)
            {
                curIndex++;
                if (curIndex < picLen)
                {
                    curTime = 0;
                    //图片容器的数组图片要换成当前图片
                    img.sprite = sprites[curIndex];
                }
                else
                {
                    // Reaching picLen ends playback and rewinds the index; isPlayed then blocks
                    // replays by click.
                    isPlaying = false;
                    curTime = 0;
                    curIndex = 0;
                    isPlayed = true;
                }
            }
        }
    }

    //初始化动画
    void InitAnima()
    {
        for (int i = 0; i < picLen; i++)
        {
            // Names are one-based. With picLen 3, path+"1", path+"2" and path+"3" load into slots
            // 0, 1 and 2.
            var pic = i + 1;
            var str = path + pic;
            sprites[i] = TorroNia.ResourcesMa.Load<Sprite>(str);
        }
    }
    //重置动画
    public void ResetAnima()
    {
        isPlaying = false;
        curTime = 0;
        curIndex = 0;
        isPlayed = false;
    }
}

/*
 * Full-screen video player. Init sets the URL and prepares the clip, and once preparation
 * completes it binds the texture to the RawImage and starts playback. Each frame, Update hides the
 * top bar and slider after they have been shown for five seconds, moves the slider to the playback
 * fraction and, while the pointer is on the handler, seeks to the slider's position. The play
 * button toggles pause and the overlay; the back button destroys the player.
 */
using TorroNia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class UICVideoPlay : MonoBehaviour
{
    private float time = 5;
    public Slider playSlider;
    public VideoPlayer videoPlay;
    public UICVideoHandler handler;
    public Button backBtn;
    public GameObject top;
    public Button playBtn;
    private float spendTime;

    private void Start()
    {
        backBtn.onClick.AddListener(OnBackBtn);
        playBtn.onClick.AddListener(OnPlayBtn);
    }

    private void Update()
    {
        if (top.gameObject.activeSelf)
        {
            spendTime += Time.deltaTime;
            if (spendTime > time)
            {
                top.gameObject.SetActive(false);
                playSlider.gameObject.SetActive(false);
                spendTime = 0;
            }
        }
        if (videoPlay.isPlaying)
        {
            // Playback fraction: frame 150 of 300 gives 0.5.
            playSlider.value = (float)videoPlay.frame / videoPlay.frameCount;
        }
        if (handler.isON)
        {
            // Reverse mapping: a slider value of 0.25 over 300 frames seeks to frame 75, repeated
            // every frame while the pointer stays over the handler.
            videoPlay.frame = (long)(playSlider.value * videoPlay.frameCount);
        }
    }

    public void Init(string url)
    {
        videoPlay.url = url;
        videoPlay.prepareCompleted += (x) =>
        {
            videoPlay.GetComponent<RawImage>().texture = videoPlay.texture;
            videoPlay.errorReceived += (VideoPlayer source, string message) =>
            {
                Debug.LogError(message);
            };
            videoPlay.Play();
            Debug.Log("开始播放");
        };
        videoPlay.Prepare();
    }

    private void OnPlayBtn()
    {
        if (videoPlay.isPlaying)
        {
            Debug.Log("暂停");
            videoPlay.Pause();
        }
        else if (videoPlay.isPaused)
        {
            videoPlay.Play();
            Debug.Log("播放");
        }
        if (top.activeSelf)
        {
            top.SetActive(false);
            playSlider.gameObject.SetActive(false);
            spendTime = 0;
        }
        else
        {
            top.SetActive(true);
            playSlider.gameObject.SetActive(true);
        }
    }

    private void OnBackBtn()
    {
        Destroy(gameObject);
    }
}

/*
 * Plays the VideoPlayer on the same object into its RawImage. Play, called directly or one second
 * after DelayPlay, starts preparation. Update waits for isPrepared, then shows the video texture,
 * mutes audio track 0 and starts playback, with isPlay keeping this from running again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class UICChooseVideo : UnityEngine.MonoBehaviour
{
    private VideoPlayer video;
    private bool isPlay = false;
    public void Awake()
    {
        video = GetComponent<VideoPlayer>();
    }
    
    public  void Start()
    {

    }

    public void DelayPlay()
    {
        // Invoke finds Play by its name string, so renaming Play breaks this call without a
        // compile error.
        Invoke("Play", 1);
    }

    public void Play()
    {
        video.Prepare();
        video.prepareCompleted += delegate (VideoPlayer source)
        {
            GetComponent<RawImage>().texture = video.texture;
        };

        video.errorReceived += delegate (VideoPlayer source, string message)
        {
            Debug.LogError("视频播放错误: " + message);
        };
        
        Debug.Log("准备加载 " + video.url);
    }

    public void Update()
    {
        if (!isPlay)
        {
            if (video.isPrepared)
            {
                // 在检测到视频已经prepared后就可以将视频纹理赋给显示控件, 否则有可能会为黑屏
                GetComponent<RawImage>().texture = video.texture;
                video.EnableAudioTrack(0, false);
                //播放
                isPlay = true;
                // 如果是非自动播放，那么这里需要再调用一次video.Play()
                video.frame = 2;
                video.Play();
             
                Debug.Log("开始播放");
            }
        }
    }

    private void StopMovie()
    {
        video.Stop();
        Debug.Log("停止");
    }
    
}

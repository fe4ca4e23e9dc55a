/*
 * Plays a VideoPlayer into a RawImage. Start binds the texture, prepares and plays. Update waits
 * until preparation has finished, then, once only, attaches an error logger and calls Play again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using Ma;

public class TestVideo : MonoBehaviour
{
    public VideoPlayer video;
    public RawImage raw;
    // Start is called before the first frame update
    void Start()
    {
        
        // Reads video.texture before preparation; at that point it may not yet be the texture used
        // during playback.
        raw.texture = video.texture;
        video.Prepare();
        video.Play();

    }

    // Update is called once per frame

    bool isMove;
    void Update()
    {
        // isMove latches, so the handler is attached and Play is called only on the first frame
        // after preparation.
        if (video.isPrepared )
        {
            if (!isMove)
            {
                isMove = true;

                // Error messages are logged only from this point on, so errors raised while
                // preparing are not logged.
                video.errorReceived += (s, m) =>
                {
                    Debug.LogError(m);
                };
                video.Play();
                Debug.Log("等待结束");
            }
        }
       
    }
}

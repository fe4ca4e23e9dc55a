// Stand-in for Unity's VideoPlayer: decodes nothing; a player with a URL gets prepared in the next
// frame (prepareCompleted) and then plays without end, showing a blank texture.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event ErrorEventHandler errorReceived;

        bool preparing, playWhenPrepared;

        /// <summary>As Unity's default playOnAwake: a player made in the scene starts in the next frame if it has a URL.</summary>
        public VideoPlayer()
        {
            Engine.RunOnMainThread(() =>
            {
                if (this && isActiveAndEnabled && !gameObject.isAsset && playOnAwake && !string.IsNullOrEmpty(url)) Play();
            });
        }

        public bool playOnAwake { get; set; } = true;
        public VideoSource source { get; set; }
        public string url { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public long frame { get; set; }
        public ulong frameCount { get; private set; }
        public Texture texture { get; private set; }
        public ushort audioTrackCount => (ushort)(isPrepared ? 1 : 0);

        public void SetDirectAudioVolume(ushort trackIndex, float volume) { }
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }

        public void Prepare()
        {
            if (isPrepared || preparing) return;
            preparing = true;
            Engine.RunOnMainThread(() =>
            {
                preparing = false;
                if (!this) return;
                if (string.IsNullOrEmpty(url))
                {
                    errorReceived?.Invoke(this, "VideoPlayer cannot play url: the url is empty");
                    return;
                }
                isPrepared = true;
                texture = new RenderTexture(16, 16, 0);
                prepareCompleted?.Invoke(this);
                if (playWhenPrepared) Play();
            });
        }

        /// <summary>Prepares first when needed, then plays.</summary>
        public void Play()
        {
            playWhenPrepared = !isPrepared;
            if (!isPrepared) { Prepare(); return; }
            isPlaying = true;
            isPaused = false;
        }

        public void Pause()
        {
            if (isPlaying) { isPlaying = false; isPaused = true; }
        }

        public void Stop()
        {
            isPlaying = isPaused = isPrepared = playWhenPrepared = false;
            frame = 0;
        }
    }
}

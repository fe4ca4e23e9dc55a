// Stand-in for Unity's VideoPlayer: decodes no picture. Preparing reads the file or URL (through the web redirect)
// and takes the video's length from its MP4 header (the movie header box, 'mvhd'); a file without one gives
// errorReceived. Playing runs the frames in game time, 30 a second, and stops at the end. The texture is blank.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        const double FrameRate = 30;

        public event EventHandler prepareCompleted;
        public event ErrorEventHandler errorReceived;

        bool preparing, playWhenPrepared, playing;
        long startFrame;
        float startTime;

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
        public bool isPlaying => playing && frame < (long)frameCount;
        public bool isPaused { get; private set; }
        public ulong frameCount { get; private set; }
        public Texture texture { get; private set; }
        public ushort audioTrackCount => (ushort)(isPrepared ? 1 : 0);

        /// <summary>The frame shown: while playing it moves on with game time.</summary>
        public long frame
        {
            get => playing ? Math.Min((long)frameCount, startFrame + (long)((Time.time - startTime) * FrameRate)) : startFrame;
            set
            {
                startFrame = Math.Clamp(value, 0, (long)frameCount);
                startTime = Time.time;
            }
        }

        public void SetDirectAudioVolume(ushort trackIndex, float volume) { }
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }

        public void Prepare()
        {
            if (isPrepared || preparing) return;
            preparing = true;
            var source = url;
            Task.Run(() => Length(source)).ContinueWith(t => Engine.RunOnMainThread(() =>
            {
                preparing = false;
                if (!this) return;
                if (t.IsFaulted)
                {
                    errorReceived?.Invoke(this, "VideoPlayer cannot play url " + source + ": " + t.Exception.InnerException.Message);
                    return;
                }
                frameCount = (ulong)(t.Result * FrameRate);
                isPrepared = true;
                texture = new RenderTexture(16, 16, 0);
                prepareCompleted?.Invoke(this);
                if (playWhenPrepared) Play();
            }));
        }

        /// <summary>Prepares first when needed, then plays on from the frame shown (from the start once it has ended).</summary>
        public void Play()
        {
            playWhenPrepared = !isPrepared;
            if (!isPrepared) { Prepare(); return; }
            var at = frame;
            playing = true;
            frame = at >= (long)frameCount ? 0 : at;
            isPaused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            var at = frame;
            playing = false;
            frame = at;
            isPaused = true;
        }

        public void Stop()
        {
            playing = isPaused = isPrepared = playWhenPrepared = false;
            frame = 0;
        }

        /// <summary>The length in seconds of the video at a path, a file:// URL or a web URL.</summary>
        static double Length(string url)
        {
            if (string.IsNullOrEmpty(url)) throw new ArgumentException("the url is empty");
            byte[] data;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                using var resp = WebRedirect.client.Send(WebRedirect.Request(HttpMethod.Get, url));
                resp.EnsureSuccessStatusCode();
                data = resp.Content.ReadAsByteArrayAsync().Result;
            }
            else data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
            return Mp4Length(data, 0, data.Length);
        }

        /// <summary>Walks the boxes from start to end: into 'moov', then 'mvhd' gives duration / timescale.</summary>
        static double Mp4Length(byte[] d, int start, int end)
        {
            for (int i = start; i + 8 <= end;)
            {
                long size = Be(d, i, 4);
                int head = 8;
                if (size == 1 && i + 16 <= end) { size = Be(d, i + 8, 8); head = 16; }
                else if (size == 0) size = end - i;
                if (size < head || i + size > end) break;
                var type = System.Text.Encoding.ASCII.GetString(d, i + 4, 4);
                if (type == "moov") return Mp4Length(d, i + head, (int)(i + size));
                if (type == "mvhd" && size >= head + 32)
                {
                    // After version and flags: v0 creation, modification, timescale, duration of 4 bytes; v1 8, 8, 4, 8.
                    int p = i + head;
                    return d[p] == 1 ? Be(d, p + 24, 8) / (double)Be(d, p + 20, 4) : Be(d, p + 16, 4) / (double)Be(d, p + 12, 4);
                }
                i += (int)size;
            }
            throw new InvalidDataException("not an MP4 video");
        }

        static long Be(byte[] d, int at, int n)
        {
            long v = 0;
            for (int k = 0; k < n; k++) v = v << 8 | d[at + k];
            return v;
        }
    }
}

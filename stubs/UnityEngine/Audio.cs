// Stand-in for Unity's audio: nothing is heard; an AudioSource counts as playing until its clip's
// length has passed in game time (or until stopped when it loops), and mixers keep their values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int samples, frequency;

        /// <summary>A clip of the given number of samples per channel at the given rate; its length is samples / frequency.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };

        public float length => frequency > 0 ? (float)samples / frequency : 0;
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float endTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying => playing && (loop || Time.time < endTime);

        public void Play()
        {
            playing = clip != null;
            endTime = Time.time + (clip != null ? clip.length : 0);
        }

        public void Stop() => playing = false;

        /// <summary>Plays the clip over whatever plays already; the source counts as playing until it ends.</summary>
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            endTime = Math.Max(isPlaying ? endTime : 0, Time.time + oneShot.length);
            playing = true;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        /// <summary>False (and 0) for a parameter never set.</summary>
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);

        /// <summary>The groups whose path contains the given path; a group of that name is made when none does.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var found = groups.Where(g => g.path.Contains(subPath ?? "")).ToArray();
            if (found.Length > 0) return found;
            var group = new AudioMixerGroup(this, subPath ?? "");
            groups.Add(group);
            return new[] { group };
        }
    }

    public class AudioMixerGroup : Object
    {
        internal readonly string path;

        internal AudioMixerGroup(AudioMixer mixer, string path)
        {
            audioMixer = mixer;
            this.path = path;
            name = path.Split('/').Last();
        }

        public AudioMixer audioMixer { get; }
    }
}

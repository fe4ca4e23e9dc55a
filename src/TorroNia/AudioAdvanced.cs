/*
 * Checks and effects for playing a configured clip. IsNoMuteAudio reports whether any clip named
 * in mutexAudioNoPlay is playing. IsMuteAudio stops every source whose clip is named in
 * mutexAudioPlay. IsIgnoreAudio throttles repeats of one file name through a caller-owned
 * dictionary of last accepted times.
 */
using System;
using System.Collections.Generic;
namespace TorroNia
{
    public static class AudioAdvanced
    {
        public static bool IsNoMuteAudio(AudioConfig audioConfig, List<AudioData> mAudioDataList)
        {
            if (string.IsNullOrEmpty(audioConfig.mutexAudioNoPlay)){return false;}

            // Names are split on ':', so "a:b" gives "a" and "b", each compared exactly with
            // clip.name.
            var clips = audioConfig.mutexAudioNoPlay.Split(':');
            foreach (var audioData in mAudioDataList)
            {
                // Entries without a source or a clip cannot match and are skipped.
                if(audioData.AS==null||audioData.AS.clip==null)
                { continue; }
                string currenclipName = audioData.AS.clip.name;
                foreach (var clip in clips)
                {
                    // A matching name counts only while that source is playing.
                    if (currenclipName==clip&&audioData.AS.isPlaying)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool IsMuteAudio(AudioConfig audioConfig, List<AudioData> mAudioDataList)
        {
            // False only when no names are configured; otherwise the result is true even if
            // nothing matched.
            if (string.IsNullOrEmpty(audioConfig.mutexAudioPlay)) { return false; }
                var clips = audioConfig.mutexAudioPlay.Split(':');
            //关闭几个声音
            foreach (var audioData in mAudioDataList)
            {
                if (audioData.AS == null || audioData.AS.clip == null)
                { continue; }
                string currenclipName = audioData.AS.clip.name;
                foreach (var clip in clips)
                {
                    if (currenclipName == clip)
                    {
                        audioData.AS.Stop();
                        // A source holds one clip, so one match is enough to stop it.
                        break;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 忽略间隔期间播放 其实可以判断AUdioSource
        /// </summary>
        /// <param name="audioConfig"></param>
        /// <param name="ignoreTime"></param>
        /// <returns></returns>
        public static bool IsIgnoreAudio(AudioConfig audioConfig, Dictionary<string, float> ignoreTime)
        {
            // An ignoreTime of zero or less never throttles and leaves the dictionary untouched.
            if (audioConfig.ignoreTime > 0)
            {
                var audioName = audioConfig.fileName;
                // The first request for a name records the time and is allowed.
                if (!ignoreTime.ContainsKey(audioName))
                {
                    //没声音就插入 说明首次可以播放
                    ignoreTime[audioName] = UnityEngine.Time.time;
                }
                else
                {
                    float itime = ignoreTime[audioName];
                    //剩余时间大有没有忽略时间/ 过了这次声音的时间才可以播放
                    if (UnityEngine.Time.time - itime > audioConfig.ignoreTime)
                    {
                        ignoreTime[audioName] = UnityEngine.Time.time;
                    }
                    else
                    {//忽略时间
                        return true;
                    }
                }
            }
            return false;
        }
    }
}

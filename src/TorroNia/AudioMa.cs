/*
 * Plays sounds through a pool of AudioSource objects kept under one persistent parent. Init reads
 * the on/off switches from PlayerPrefs, preloads clips into a name-keyed cache and builds the
 * pool, and it has to run before anything is played. PlayAudio and Play(AudioClip) take a free
 * source or grow the pool. The private Play then routes that source to a mixer group by file-name
 * prefix, applies any AudioConfig registered under the name, applies the one-shot 3D options, and
 * starts the clip now or after a delay. The volume setters map a 0 to 1 slider onto mixer values,
 * and the Stop and Recover methods act on the whole pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;

namespace TorroNia
{
  public class AudioMa
  {
    /// <summary>
    /// Preloaded clips, keyed by file name without extension; Init and AddAudio fill it and
    /// PlayAudio reads it.
    /// </summary>
    private static Dictionary<string, AudioClip> mClipDic = new Dictionary<string, AudioClip>();
    /// <summary>
    /// The source pool; only Init clears it, so between Init calls it only grows.
    /// </summary>
    private static List<AudioData> mAudioDataList = new List<AudioData>();
    /// <summary>
    /// Per-type settings, rebuilt by InitConfig on each Init.
    /// </summary>
    private static Dictionary<EAudioType, AudioTypeConfig> configDic = new Dictionary<EAudioType, AudioTypeConfig>();

    /// <summary>
    /// Per-clip settings keyed by file name; when Play finds an entry, its delay, loop and volume
    /// replace the caller's arguments.
    /// </summary>
    public static Dictionary<string, AudioConfig> audioConfigDic = new Dictionary<string, AudioConfig>();
    /// <summary>
    /// Number of sources Init creates up front; a change takes effect at the next Init.
    /// </summary>
    public static int mCacheCount = 15;

    /// <summary>
    /// Handed to AudioAdvanced.IsIgnoreAudio on every play that has a config, so it is shared by
    /// all plays.
    /// </summary>
    private static Dictionary<string, float> ignoreTime = new Dictionary<string, float>();
    private static GameObject mAudioParent;
    /// <summary>
    /// Cached switch read by Play and OnDelayPlay; the IsAudio setter and Init keep it in step with
    /// PlayerPrefs.
    /// </summary>
    private static bool isAudio = false;
    private static bool isMusic = false;
    public static string TorroNiaAudio = "TorroNiaAudio";
    public static string TorroNiaMusic = "TorroNiaMusic";
    public static string TorroNiaGlobalVolume = "TorroNiaGlobalVolume";
    public static bool is3DAudio;


    /// <summary>
    /// The getter reads PlayerPrefs, defaulting to on, rather than the cached field; the setter
    /// writes both.
    /// </summary>
    public static bool IsAudio
    {
      set
      {
        isAudio = value;
        PlayerPrefs.SetInt(TorroNiaAudio, value ? 1 : 0);
      }
      get
      {
        return PlayerPrefs.GetInt(TorroNiaAudio, 1) > 0;
      }
    }

    public static bool IsMusic
    {
      set
      {
        isMusic = value;
        PlayerPrefs.SetInt(TorroNiaMusic, value ? 1 : 0);
      }
      get
      {
        return PlayerPrefs.GetInt(TorroNiaMusic, 1) > 0;
      }
    }

    /// <summary>
    /// 设置混音器的系数
    /// </summary>
    static float maxMixerVal = 0;
    /// <summary>
    /// Slider value 0 maps to -39 on the mixer parameters and 1 maps to 0.
    /// </summary>
    static float minMixerVal = -39;
    /// <summary>
    /// 3D options for the next play only; Set3DInfo applies them and then clears them.
    /// </summary>
    static AudioOptionTemp tempConfig;

    /// <summary>
    ///  音频混合器设置参数
    /// </summary>
    public static AudioMixer audioMixer;

    /// <summary>
    ///   设置音效大小
    /// </summary>
    public static float CommonVolume
    {
      // Mathf.Lerp clamps its input, so 0.5 gives -19.5 and 2 gives 0; without a mixer the value
      // is dropped.
      set
      {
        if (audioMixer != null)
        {
          float val = Mathf.Lerp(minMixerVal, maxMixerVal, value);
          audioMixer.SetFloat("CommonVolume", val);
        }
      }
    }

    public static float BGMVolume
    {
      set
      {
        if (audioMixer != null)
        {
          float val = Mathf.Lerp(minMixerVal, maxMixerVal, value);
          audioMixer.SetFloat("BGMVolume", val);
        }
      }
    }

    /// <summary>
    /// Same mapping as CommonVolume; each setter writes only its own exposed mixer parameter.
    /// </summary>
    public static float SFXVolume
    {
      set
      {
        if (audioMixer != null)
        {
          float val = Mathf.Lerp(minMixerVal, maxMixerVal, value);
          audioMixer.SetFloat("SFXVolume", val);
        }
      }
    }


    /// <summary>
    /// Unlike the other volumes, this one also saves the 0 to 1 value to PlayerPrefs, and only when
    /// a mixer is set.
    /// </summary>
    public static float GlobalVolume
    {
      set
      {
        if (audioMixer != null)
        {
          Debug.Log("我被设置值啦: " + value);
          float val = Mathf.Lerp(minMixerVal, maxMixerVal, value);
          audioMixer.SetFloat("GlobalVolume", val);
          PlayerPrefs.SetFloat(AudioMa.TorroNiaGlobalVolume, value);
        }
      }
      // Inverts the setter: with the range -39 to 0, a mixer value of -19.5 gives 1 - (-19.5 /
      // -39) = 0.5. audioMixer must be set before reading.
      get
      {
        float val = 0;
        audioMixer.GetFloat("GlobalVolume", out val);
        return Mathf.Clamp(1 - val / (minMixerVal + maxMixerVal), 0, 1);
      }
    }

    private AudioMa()
    {
    }

    /// <summary>
    /// Replaces any config already stored under the same fileName.
    /// </summary>
    public static void AddAudioConfig(AudioConfig a)
    {
      if (audioConfigDic.ContainsKey(a.fileName))
      {
        audioConfigDic[a.fileName] = a;
      }
      else
      {
        audioConfigDic.Add(a.fileName, a);
      }
    }

    /// <summary>
    /// Resources.Load gives null for a missing asset, and the overload below then returns without
    /// doing anything.
    /// </summary>
    public static void AddAudioConfig(string path)
    {
      AddAudioConfig(Resources.Load<AudioSerObj>(path));
    }

    /// <summary>
    /// Copies each entry field by field into a new AudioConfig; an entry whose name is already
    /// present replaces the stored one.
    /// </summary>
    public static void AddAudioConfig(AudioSerObj a)
    {
      if (a == null)
      {
        return;
      }

      for (int i = 0; i < a.configs.Count; i++)
      {
        var ac = a.configs[i];
        var config = new AudioConfig();

        // An unnamed entry takes its clip's name, and that name is also written back onto the
        // asset's entry.
        if (string.IsNullOrEmpty(ac.fileName))
        {
          if (ac.clip != null)
          {
            ac.fileName = ac.clip.name;
          }
        }

        config.fileName = ac.fileName;
        config.clip = ac.clip;
        config.delay = ac.delay;
        config.type = ac.type;
        config.isLoop = ac.isLoop;
        config.volume = ac.volume;
        config.mutexAudioPlay = ac.mutexAudioPlay;
        config.mutexAudioNoPlay = ac.mutexAudioNoPlay;
        config.ignoreTime = ac.ignoreTime;
        if (audioConfigDic.ContainsKey(ac.fileName))
        {
          audioConfigDic[ac.fileName] = config;
        }
        else
        {
          audioConfigDic.Add(config.fileName, config);
        }
      }
    }

    /// <summary>
    /// Returns null when nothing is registered under the name.
    /// </summary>
    public static AudioConfig GetAudioConfig(string fileName)
    {
      if (audioConfigDic.ContainsKey(fileName))
      {
        return audioConfigDic[fileName];
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// 初始化的时候清掉字典缓存
    /// </summary>
    public static void Init(List<string> pathList = null)
    {
      // 将持久化数据加载到内存中
      if (PlayerPrefs.HasKey(TorroNiaAudio))
      {
        // Both cached switches default to on when they were never saved.
        isAudio = PlayerPrefs.GetInt(TorroNiaAudio, 1) > 0;
      }
      else
      {
        isAudio = true;
      }

      if (PlayerPrefs.HasKey(TorroNiaMusic))
      {
        isMusic = PlayerPrefs.GetInt(TorroNiaMusic, 1) > 0;
      }
      else
      {
        isMusic = true;
      }

      // Old clips and pool entries are dropped; their GameObjects go with the parent destroyed
      // just below.
      mClipDic.Clear();
      mAudioDataList.Clear();

      if (mAudioParent != null)
      {
        GameObject.DestroyImmediate(mAudioParent);
      }

      // Each path is keyed by its bare file name, so two paths ending in the same file name make
      // Dictionary.Add throw.
      if (pathList != null)
      {
        for (int i = 0; i < pathList.Count; i++)
        {
          AudioClip audioClip = ResourcesMa.Load<AudioClip>(pathList[i]);
          string fileName = Path.GetFileNameWithoutExtension(pathList[i]);

          mClipDic.Add(fileName, audioClip);
        }
      }

      // The parent is created before the pool so CreateAudioSource can attach each source to it;
      // DontDestroyOnLoad keeps the pool across scene loads.
      mAudioParent = new GameObject();
      mAudioParent.gameObject.name = "AudioParent";
      GameObject.DontDestroyOnLoad(mAudioParent);

      InitConfig();

      // Pre-fills the pool; with mCacheCount 15 the sources are named audio0 to audio14.
      for (int i = 0; i < mCacheCount; i++)
      {
        CreateAudioSource();
      }
    }

    /// <summary>
    ///   把混频器的数据刷到playerPrefs
    /// </summary>
    public static void InitMixer()
    {
      // Restores the saved global volume, or full volume when nothing is saved; if audioMixer is
      // not set yet, the setter ignores the value.
      if (PlayerPrefs.HasKey(AudioMa.TorroNiaGlobalVolume))
      {
        var val = PlayerPrefs.GetFloat(AudioMa.TorroNiaGlobalVolume, 1);
        Debug.Log("初始化全局音效: " + val);
        AudioMa.GlobalVolume = val;
      }
      else
      {
        AudioMa.GlobalVolume = 1;
      }
    }

    /// <summary>
    /// 初始化配置
    /// </summary>
    private static void InitConfig()
    {
      // Cleared first so that a repeated Init does not throw on duplicate keys.
      configDic.Clear();

      configDic.Add(EAudioType.SFX, new AudioTypeConfig()
      {
        typeStartChar = EAudioType.SFX.ToString(),
        audioType = EAudioType.SFX,
        volume = 1
      });
      configDic.Add(EAudioType.Theme, new AudioTypeConfig()
      {
        typeStartChar = EAudioType.Theme.ToString(),
        audioType = EAudioType.Theme,
        volume = 1
      });
      configDic.Add(EAudioType.TK, new AudioTypeConfig()
      {
        typeStartChar = EAudioType.TK.ToString(),
        audioType = EAudioType.TK,
        volume = 1
      });

      configDic.Add(EAudioType.BGM, new AudioTypeConfig()
      {
        typeStartChar = EAudioType.BGM.ToString(),
        audioType = EAudioType.BGM,
        volume = 1
      });
    }

    /// <summary>
    /// 提前加载音频到内存中
    /// </summary>
    /// <param name="path"></param>
    public static void AddAudio(string path)
    {
      // Throws if a clip with the same file name is already cached.
      AudioClip audioClip = ResourcesMa.Load<AudioClip>(path);
      string fileName = Path.GetFileNameWithoutExtension(path);
      mClipDic.Add(fileName, audioClip);
    }

    [Obsolete("暂不支持这个")]
    public void PlayAudioQueue(string[] pathAry)
    {
    }

    public static void UpdateAudioState()
    {
      foreach (var iv in mAudioDataList)
      {
      }
      if (ignoreTime.Count > 0)
      {
        foreach (var iv in ignoreTime)
        {
        }
      }
    }

    /// <summary>
    /// 异步播放音效
    /// </summary>
    /// <param name="path"></param>
    /// <param name="isLoop"></param>
    /// <param name="delay"></param>
    public static void PlayAudio(string path, bool isLoop = false, float delay = 0)
    {
      // The loop flag is set before the clip is known; Play overwrites it on both of its branches.
      var source = GetAudioComponent();
      source.AS.loop = isLoop;
      AudioClip ac = null;
      string fileName = Path.GetFileNameWithoutExtension(path);
      // The cache is keyed by file name without extension, so any path to that file hits it.
      if (mClipDic.ContainsKey(fileName))
      {
        ac = mClipDic[fileName];
      }
      else
      {
        ac = ResourcesMa.Load<AudioClip>(path);
      }

      // When no clip is found, the source taken above is left idle and free.
      if (ac == null)
      {
        PLDebug.LogError(("没找到该音效: " + path));
        return;
      }
      Play(fileName, source, ac, isLoop, delay);
    }

    /// <summary>
    /// Shared by both public play paths: mixer group first, then config, then 3D placement, then
    /// start.
    /// </summary>
    private static void Play(string fileName, AudioData source, AudioClip ac, bool isLoop = false, float delay = 0)
    {
      SetAudioType(fileName, source);
      // When one of the ignore or mutex checks ends the play early, no new clip is started, so the
      // source stays free for reuse.
      if (audioConfigDic.ContainsKey(fileName))
      {
        AudioConfig config = audioConfigDic[fileName];
        delay = config.delay;
        source.AS.loop = config.isLoop;
        source.AS.volume = config.volume;
        if (AudioAdvanced.IsIgnoreAudio(config, ignoreTime))
        {
          return;
        }
        AudioAdvanced.IsMuteAudio(config, mAudioDataList);
        if (AudioAdvanced.IsNoMuteAudio(config, mAudioDataList))
        {
          return;
        }
      }
      else
      {
        source.AS.volume = 1;
        source.AS.loop = isLoop;
      }

      source.AS.clip = ac;
      Set3DInfo(source);

      // A positive delay, or audio switched off, goes through OnDelayPlay. With audio off the wait
      // still holds the source, and the clip is not started afterwards.
      if (delay <= 0 && isAudio)
      {
        source.AS.Play();
      }
      else
      {
        CoroutineTool.I.StartCoroutine(OnDelayPlay(delay, source));
      }
    }

    /// <summary>
    /// With options, the source moves to tempConfig.pos in world space; without them, it goes back
    /// to its parent's origin.
    /// </summary>
    private static void Set3DInfo(AudioData data)
    {
      if (tempConfig != null)
      {
        data.AS.spatialBlend = tempConfig.is3D ? 1f : 0f;
        data.AS.maxDistance = tempConfig.maxDistance;
        data.AS.minDistance = tempConfig.minDistance;
        data.AS.transform.position = tempConfig.pos;
      }
      else
      {
        // Without options a reused source drops the last play's 3D settings.
        data.AS.spatialBlend = is3DAudio ? 1f : 0f;
        data.AS.transform.localPosition = Vector3.zero;
      }
      // Cleared so that the options apply to a single play.
      tempConfig = null;
    }

    /// <summary>
    /// The clip's own name selects the config and the mixer group, so it has to match an
    /// AudioConfig fileName to pick up those settings.
    /// </summary>
    public static void Play(AudioClip ac, bool isLoop = false, float delay = 0)
    {
      if (ac == null)
      {
        return;
      }

      var source = GetAudioComponent();

      Play(ac.name, source, ac, isLoop, delay);
    }

    /// <summary>
    /// Prefixes are checked in the order SFX, BGM, TK, and anything else counts as Common. For
    /// example, "SFX_Click" goes to the first mixer group matching "SFX". Theme has no branch here.
    /// If no group matches, a reused source keeps the output group it had before.
    /// </summary>
    private static void SetAudioType(string fileName, AudioData source)
    {
      string audioStr = string.Empty;
      if (fileName.StartsWith($"{EAudioType.SFX}"))
      {
        audioStr = EAudioType.SFX.ToString();
        source.audioType = EAudioType.SFX;
      }
      else if (fileName.StartsWith($"{EAudioType.BGM}"))
      {
        audioStr = EAudioType.BGM.ToString();
        source.audioType = EAudioType.BGM;
      }
      else if (fileName.StartsWith($"{EAudioType.TK}"))
      {
        audioStr = EAudioType.TK.ToString();
        source.audioType = EAudioType.TK;
      }
      else
      {
        audioStr = EAudioType.Common.ToString();
        source.audioType = EAudioType.Common;
      }

      if (audioMixer != null && !string.IsNullOrEmpty(audioStr))
      {
        AudioMixerGroup[] audioMixerGroups = audioMixer.FindMatchingGroups(audioStr);
        if (audioMixerGroups.Length > 0)
        {
          source.AS.outputAudioMixerGroup = audioMixerGroups[0];
        }
      }
    }

    private static IEnumerator OnDelayPlay(float time, AudioData data)
    {
      // The source is not playing while it waits, so it is marked busy until then.
      data.isWaiting = true;
      yield return new WaitForSeconds(time);
      data.isWaiting = false;
      if (data.AS != null && isAudio)
      {
        data.AS.Play();
      }
    }

    /// <summary>
    /// All stops every source. Any other type stops only the first playing source of that type and
    /// then returns.
    /// </summary>
    public static void StopAudio(EAudioType type)
    {
      for (int i = 0; i < mAudioDataList.Count; i++)
      {
        AudioData source = mAudioDataList[i];
        if (type == EAudioType.All)
        {
          source.AS.Stop();
        }
        else if (source.AS.isPlaying && source.audioType == type)
        {
          source.AS.Stop();
          return;
        }
      }
    }

    public static void StopAudio(string clipName)
    {
      // Compares against clip.name, which has no extension.
      string n = System.IO.Path.GetFileNameWithoutExtension(clipName);
      for (int i = 0; i < mAudioDataList.Count; i++)
      {
        var source = mAudioDataList[i];
        // Only the first playing source with that clip name is stopped.
        if (source.AS.isPlaying && source.AS.clip.name == n)
        {
          source.AS.Stop();
          return;
        }
      }
    }

    /// <summary>
    /// A play still waiting in OnDelayPlay is not cancelled, so it starts when its wait ends.
    /// </summary>
    public static void StopAudio()
    {
      for (int i = 0; i < mAudioDataList.Count; i++)
      {
        mAudioDataList[i].AS.Stop();
      }
    }

    public static void RecoverAudio()
    {
      for (int i = 0; i < mAudioDataList.Count; i++)
      {
        // Restarts the looping sources from the start, while audio is on; finished one-shots stay
        // quiet.
        if (isAudio && mAudioDataList[i].AS.loop)
        {
          mAudioDataList[i].AS.Play();
        }
      }
    }

    private static AudioData GetAudioComponent()
    {
      for (int i = 0; i < mAudioDataList.Count; i++)
      {
        var audioData = mAudioDataList[i];
        // A source counts as free when it is not playing and no delayed play is waiting on it.
        if (!audioData.AS.isPlaying && audioData.isWaiting == false)
        {
          return audioData;
        }
      }
      return CreateAudioSource();
    }

    /// <summary>
    /// Names each source by its pool index. Called before Init has made a parent, the new object
    /// stays at the scene root.
    /// </summary>
    public static AudioData CreateAudioSource()
    {
      GameObject go = new GameObject();
      AudioSource source = go.AddComponent<AudioSource>();
      go.name = "audio" + mAudioDataList.Count;
      if (mAudioParent != null)
      {
        go.transform.SetParent(mAudioParent.transform);
      }

      AudioData audioData = new AudioData();
      audioData.AS = source;
      mAudioDataList.Add(audioData);
      return audioData;
    }
  }

  public class AudioTypeConfig
  {
    public EAudioType audioType;
    public string typeStartChar;
    public float volume = 1;
  }

  [Serializable]
  public class AudioConfig
  {
    [Header("音效")]
    public AudioClip clip;
    [Header("音效名称")]
    public string fileName;
    [Header("类型")]
    public string type;
    [Header("音量")]
    [Range(0, 1)]
    public float volume = 1;
    [Header("循环")]
    public bool isLoop;
    [Header("忽略时间")]
    [Range(0, 10)]
    public float ignoreTime;
    [Header("延迟播放时间")]
    [Range(0, 10)]
    public float delay;
    public string mutexAudioNoPlay;
    public string mutexAudioPlay;
  }

  /// <summary>
  /// One pooled source, plus the type set by SetAudioType that StopAudio(type) matches on.
  /// </summary>
  public class AudioData
  {
    public AudioSource AS
    {
      get; set;
    }

    public EAudioType audioType;
    public bool isWaiting = false;
  }

  /// <summary>
  /// Read by Set3DInfo: is3D sets spatialBlend to 1, and pos is a world position.
  /// </summary>
  public class AudioOptionTemp
  {
    public bool is3D;
    public Vector3 pos;
    public float minDistance = 1;
    public float maxDistance = 500;
  }

  public class IgnoreTime
  {
    public float value;
  }
}

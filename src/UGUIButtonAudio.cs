/*
 * Plays a sound on each click of the Button on this object: clip when set, otherwise the button
 * audio from UIUnifyConfig.I if that exists. The listener is added in Awake, so nothing happens
 * when no Button is present at that time.
 */
using UnityEngine;
using TorroNia;
using UnityEngine.UI;
/// <summary>
/// 点击时播放音频 
/// </summary>
public class UGUIButtonAudio : MonoBehaviour
{
    /// <summary>
    /// 如果为null 就播放UIUnifyConfig里的按钮音频
    /// </summary>
    public AudioClip clip;
    public void Awake()
    {
        var button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(() =>
            {
                if (clip != null)
                {
                    AudioMa.Play(clip);
                }
                else
                {
                    if (UIUnifyConfig.I != null)
                    {
                        AudioMa.Play(UIUnifyConfig.I.buttonAudio);
                    }
                }
            });
        }
    }
}

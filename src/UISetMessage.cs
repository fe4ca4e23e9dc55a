/*
 * Stores the two message toggles in PlayerData.I.MessageAudio and MessageShake as 1 or 0; refresh
 * shows any stored value above 0 as on.
 */
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UISetMessage : BaseILUI
{

    [SerializeField] public Button mBtnBack;

    [SerializeField] public Toggle mVoiceToggle;
    [SerializeField] public Toggle mShakeToggle;

    private void OnClickBtnBack(Button go)
    {
        UIClose();
    }

    private void OnClickVoiceToggle(Toggle go)
    {
        PlayerData.I.MessageAudio = go.isOn == true ? 1 : 0;

    }

    private void OnClickShakeToggle(Toggle go)
    {
        PlayerData.I.MessageShake = go.isOn == true ? 1 : 0;
    }

    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(() => { OnClickBtnBack(mBtnBack); });
        }

        if (mVoiceToggle != null)
        {
            mVoiceToggle.onValueChanged.AddListener((bool a)=> { OnClickVoiceToggle(mVoiceToggle); });
        }
        if (mShakeToggle != null)
        {
            mShakeToggle.onValueChanged.AddListener((bool a) => { OnClickShakeToggle(mShakeToggle); });
        }
    }

    public override void NormalInit()
    {
        InitUI();
    }

    public override void NormalRefresh()
    {
        // Assigning isOn fires onValueChanged only when the state actually changes, and the
        // handler then writes the setting back as 1 or 0.
        mVoiceToggle.isOn = PlayerData.I.MessageAudio > 0 ? true : false;
        mShakeToggle.isOn = PlayerData.I.MessageShake > 0 ? true : false;
    }

    public override void NormalClose()
    {

    }

}

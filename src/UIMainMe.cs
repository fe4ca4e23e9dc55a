/*
 * Shows the signed-in user's profile page (avatar, nickname, id, level, social status and charm
 * value) from PlayerMa.I.user. Its buttons open the related pages. OnEnable and NormalRefresh both
 * refill the same fields. Two handlers registered in NormalInit update the social status text and
 * the avatar when those values change.
 */
using Data;
using TorroNia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ma;
public class UIMainMe : BaseILUI
{
    #region Inspector 序列化

    [SerializeField] public RawImage mHead;//头像
    [SerializeField] public Button mBtnDetail;
    [SerializeField] public Text mNickname;//昵称
    [SerializeField] public Text mUserId;//userID
    [SerializeField] public Button mBtnLevel;//等级
    [SerializeField] public Text mLevel;
    [SerializeField] public Button mBtnSelf;
    [SerializeField] public Text mSocialStatus;//社交状态
    [SerializeField] public Button mBtnCharmValue;//魅力值
    [SerializeField] public Text mCharmValue;
    #endregion
    #region 按钮回调 
    private void OnClickBtnDetail(Button go)
    {
        PersonCardArgs args = new PersonCardArgs();
        args.user = PlayerMa.I.user;
        // Both button-type flags are set to 1 before the person card opens for the current user.
        args.addBtnType = 1;
        args.setBtnType = 1;

        TorroNia.UIMa.ShowUI(EUI.UIPersonCard, args);
    }


    private void OnClickBtnLevel(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UIMeLevel);
    }
    private void OnClickBtnSelf(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UISocialStatus);
    }

    private void OnClickBtnCharmValue(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UICharmValue);
    }
    #endregion


    #region 按钮绑定
    public void InitUI()
    {
        if (mBtnDetail != null)
        {
            mBtnDetail.onClick.AddListener(() => { OnClickBtnDetail(mBtnDetail); });
        }
        if (mBtnLevel != null)
        {
            mBtnLevel.onClick.AddListener(() => { OnClickBtnLevel(mBtnLevel); });
        }
        if (mBtnSelf != null)
        {
            mBtnSelf.onClick.AddListener(() => { OnClickBtnSelf(mBtnSelf); });
        }
        if (mBtnCharmValue != null)
        {
            mBtnCharmValue.onClick.AddListener(() => { OnClickBtnCharmValue(mBtnCharmValue); });
        }
    }
    #endregion
    public override void NormalInit()
    {
        InitUI();

        // On a social value change, the received string replaces the status text, and then a pop
        // message is shown.
        EventMa.Register<string>(PlayerMa.SocialValueArgs.EventId, (s) => {
            mSocialStatus.text = s;
            UIPopTool.ShowPop("修改成功");
        });
        
        // The observer argument is used as the new avatar address, and the downloaded texture goes
        // to OnHeadSet.
        ObserverMa.I.Register(Obs.headImgUpd, (arg)=> {
            HTTPMa.I.DownloadTexture(arg as string, OnHeadSet);
        });
    }
    private void OnEnable()
    {
        UserInfo userInfo = PlayerMa.I.user;
        // Nothing is shown when there is no user, so the fields keep their previous text.
        if (userInfo == null) return;
        mLevel.text = userInfo.levels;
        mSocialStatus.text = userInfo.social_value;
        mCharmValue.text = userInfo.charm_value;
        // The note name is shown only when the nickname equals string.Empty.
        mNickname.text = (userInfo.nickname != string.Empty ? userInfo.nickname : userInfo.note_name);
        mUserId.text = "ID: " + userInfo.id;
        // The download is skipped for an empty avatar address, so the current texture stays in
        // place.
        if (userInfo.headImg != "")
        {
            HTTPMa.I.DownloadTexture(userInfo.headImg, OnHeadSet);
        }
    }
    public override void NormalRefresh()
    {
        UserInfo userInfo = PlayerMa.I.user;
        if (userInfo == null) return;
        mLevel.text = userInfo.levels;
        mSocialStatus.text = userInfo.social_value;
        mCharmValue.text = userInfo.charm_value;
        mNickname.text = (userInfo.nickname != string.Empty? userInfo.nickname : userInfo.note_name);
        mUserId.text = "ID: " + userInfo.id;
        if (userInfo.headImg != "")
        {
            HTTPMa.I.DownloadTexture(userInfo.headImg, OnHeadSet);
        }
    }

    private void OnHeadSet( Texture t)
    {
        // mHead is already a RawImage. The lookup and null check mean the texture is set only when
        // that component exists on the object.
        RawImage img = mHead.GetComponent<RawImage>();
        if (img != null)
        {
            img.texture = t;
        }
    }
    public override void NormalClose()
    {

    }
    /// <summary>
    /// These two overrides only write the name of the other UI to the log.
    /// </summary>
    public override void OnCloseLastUI(BaseUI ui)
    {
        UnityEngine.Debug.Log("关闭 " + ui.name);
    }
    public override void OnShowLastUI(BaseUI ui)
    {

        UnityEngine.Debug.Log("显示 " + ui.name);
    }
}

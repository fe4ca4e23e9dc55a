using UnityEngine;
using UnityEngine.UI;
using Data;
using Ma;
//侧滑栏界面参数
public class PersonCardArgs
{
    public UserInfo user;//用户信息
    /// <summary>
    /// The default is the current player's id, read through PlayerMa when the args object is
    /// created.
    /// </summary>
    public string toID = TorroNia.Singleton<PlayerMa>.I.userId;//头像所属人
    public int setBtnType;//设置按钮类型
    public int addBtnType;//添加按钮类型
    public bool isOpenByIm;//是否通过IM界面打开
}

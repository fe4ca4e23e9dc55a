/*
 * Collects the settings for a new room and asks GameModuleMa to create it. roomArray, built in
 * Awake, maps a game type number to its display name and player count. The same number serves both
 * as the index into that list and as the type sent to the server. The type picker panel sets
 * gameType from the name of the active toggle, and NextStep then calls the create method for type
 * 1 or 2. Success arrives as the CreateGameRoomArgs event registered in NormalInit, which opens
 * the success page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 创建房间设置
/// </summary>
public class UICreateGameRoomOption : BaseILUI
{
  #region Constants
  #endregion

  #region PublicField
  [SerializeField] public Button mBtnBack;
  [SerializeField] public Button mBtnNextStep;
  [SerializeField] public Text mGameType;
  [SerializeField] public Button mBtnGameType;
  [SerializeField] public InputField mRoomName;
  [SerializeField] public Text mGamePerson;
  [SerializeField] public Image mGameTypePlane;
  [SerializeField] public Button mBtnConfirmGame;
  public ToggleGroup tg;
  public Toggle firstToggle;
  #endregion
  #region PrivateField
  /// <summary>
  /// Display data for one game type: its name and the player count text shown beside it.
  /// </summary>
  public class GameRoomData
  {
    public string name;
    public string peopleIndex;
  }

  /// <summary>
  /// Defaults to 1 and is reset to 1 on each refresh; only 1 and 2 lead to a create request.
  /// </summary>
  private int gameType = 1;
  public List<GameRoomData> roomArray = new List<GameRoomData>();
  #endregion

  #region BtnEvent

  /// <summary>
  /// 后退
  /// </summary>
  /// <param name="go"></param>
  void OnClickBtnBack(Button go)
  {
    UIClose();
  }

  /// <summary>
  /// 下一步
  /// </summary>
  /// <param name="go"></param>
  void OnClickBtnNextStep(Button go)
  {
    // Both labels are filled from roomArray on refresh and on confirm, so these checks stop only
    // when a label has been cleared.
    if (string.IsNullOrEmpty(mGameType.text))
    {
      return;
    }
    if (string.IsNullOrEmpty(mGamePerson.text))
    {
      return;
    }

    var playerinfo = TorroNia.Singleton<PlayerMa>.I.user;
    var gameMo = TorroNia.Singleton<Ma.GameModuleMa>.I;

    // The type is sent as text, e.g. gameType 2 sends "2" through CreateGobangRoom; any other
    // value sends no request at all.
    if (gameType == 1)
    {
      //创建书山题海游戏房间
      gameMo.CreateBookSeaRoom(playerinfo.mch.ToString(), gameType.ToString(), mRoomName.text, "0");
    }
    else if (gameType == 2)
    {
      //创建五子棋游戏房间
      gameMo.CreateGobangRoom(playerinfo.mch.ToString(), gameType.ToString(), mRoomName.text, "0");
    }
  }

  /// <summary>
  /// 游戏界面选择
  /// </summary>
  /// <param name="go"></param>
  void OnClickBtnGameType(Button go)
  {
    mGameTypePlane.gameObject.SetActive(true);
  }

  /// <summary>
  /// 游戏选择确认
  /// </summary>
  /// <param name="go"></param>
  void OnClickBtnConfirmGame(Button go)
  {

    // Precondition: a toggle is on and its GameObject name is a decimal index into roomArray, e.g.
    // a toggle named "2" picks entry 2.
    int selectIndex = System.Convert.ToInt32(tg.GetFirstActiveToggle().name);

    GameRoomData gameRoomData = roomArray[selectIndex];

    gameType = selectIndex;

    mGameType.text = gameRoomData.name;
    mGamePerson.text = gameRoomData.peopleIndex;

    mGameTypePlane.gameObject.SetActive(false);

  }

  #endregion

  #region PublicMethod
  public void InitUI()
  {
    if (mBtnBack != null)
    {
      mBtnBack.onClick.AddListener(() =>
      {
        OnClickBtnBack(mBtnBack);
      });
    }


    if (mBtnNextStep != null)
    {
      mBtnNextStep.onClick.AddListener(() =>
      {
        OnClickBtnNextStep(mBtnNextStep);
      });
    }


    if (mBtnGameType != null)
    {
      mBtnGameType.onClick.AddListener(() =>
      {
        OnClickBtnGameType(mBtnGameType);
      });
    }


    if (mBtnConfirmGame != null)
    {
      mBtnConfirmGame.onClick.AddListener(() =>
      {
        OnClickBtnConfirmGame(mBtnConfirmGame);
      });
    }
  }

  public void Awake()
  {
    // Entry 0 fills the slot that no valid type uses, so entries 1 and 2 line up with the gameType
    // values.
    roomArray = new List<GameRoomData>();
    roomArray.Add(new GameRoomData()
    {
      name = "不合法游戏",
      peopleIndex = "2 人"
    });
    roomArray.Add(new GameRoomData()
    {
      name = "书山题海",
      peopleIndex = "2 人"
    });
    roomArray.Add(new GameRoomData()
    {
      name = "五子棋",
      peopleIndex = "2 人"
    });
  }

  #endregion

  #region Event Code

  public override void NormalInit()
  {
    InitUI();

    TorroNia.EventMa.Register<Ma.CreateGameRoomArgs>(Ma.CreateGameRoomArgs.EventId, OnCreateRoom);
  }

  public override void NormalRefresh()
  {
    // Resetting to type 1 and turning firstToggle on keeps the label and the picker in step each
    // time the page opens.
    gameType = 1;

    var gameRoomData = roomArray[gameType];

    mGameType.text = gameRoomData.name;
    mGamePerson.text = gameRoomData.peopleIndex;

    firstToggle.isOn = true;

    mGameTypePlane.gameObject.SetActive(false);

  }

  void OnCreateRoom(Ma.CreateGameRoomArgs args)
  {
    Debug.Log("成功创建房间");
    TorroNia.UIMa.ShowUI(EUI.UICreateGameRoomSuccess);
  }


  #endregion
}

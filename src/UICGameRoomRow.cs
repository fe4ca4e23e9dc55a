/*
 * Fills one room row of a room list from a RoomJson: a head texture downloaded from player_one,
 * the room name, the id, a status label and a game-type label. Awake wires the buttons once.
 * OnRefresh can run many times on the same row, and it only writes what the current room covers. A
 * status other than 1 or 2 therefore keeps the earlier status text, and a delete button hidden
 * once is never shown again here.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using TorroNia;
using TorroNia.AutoQuote;
using Ma;

[AAutoQuote]
public class UICGameRoomRow : MonoBehaviour
{
	[SerializeField]
	public RawImage mHead;
	[SerializeField]
	public Text mName;
	[SerializeField]
	public Text mID;
	[SerializeField]
	public Button mBtnDelete;
    [SerializeField]
    public Text mStatus;
    [SerializeField]
    public Text mGameType;
    public void InitUI(){
		if ( mBtnDelete != null){
			mBtnDelete.onClick.AddListener(() => { 
			});
		}
	}
    public void Awake()
    {
        InitUI();
        this.GetComponent<Button>().onClick.AddListener(delegate ()
        {

        });
    }
    public void OnRefresh(RoomJson room)
    {
        // An empty player_one skips the download, so the head keeps whatever texture it already
        // had.
        if (room.player_one != "")
        {
            HTTPMa.I.DownloadTexture(room.player_one, delegate (Texture x) {

                // The download finishes later, so the image is checked again in case the row was
                // destroyed meanwhile.
                if (mHead != null)
                {
                    mHead.texture = x;
                }
            });
        }
        mName.text = room.room_name;
        mID.text = "ID: " + room.room_id;
        if (room.status == 1)
        {
            mStatus.text = "等待中";
        }
        if (room.status == 2)
        {
            mStatus.text = "游戏中";
        }
        // The delete button is hidden when player_one equals the local user's nickname.
        if (room.player_one == Singleton<PlayerMa>.I.user.nickname)
        {
            mBtnDelete.gameObject.SetActive(false);
        }
        mGameType.text = GetRoomName(room.game_type);
    }

    public string GetRoomName(int gameType)
    {
        // Any game_type other than 1, including 0 or an unknown value, gets the second label.
        if (gameType == 1)
        {
            return "书山学海";
        }
        else
        {
            return "五子棋";
        }
    }
}

/*
 * Message panel that toggles a nearby-users scroll view. Start hands personItem and nearbyContent
 * to NearbyMa, which builds the list from the reply parsed in OnGetNearbyInfo. Opening passes the
 * scroll view's height to TIMMa.ShowConversationUI; closing passes 0.
 */
using BestHTTP.JSON.LitJson;
using Data;
using Ma;
using UnityEngine;
using UnityEngine.UI;
public class UICMessagePL : MonoBehaviour
{
    public Button btnNearbySort;
    public GameObject scrollView;
    public GameObject personItem;
    public Transform nearbyContent;
    float offy;
    Vector3[] corners;
    void Start()
    {
        // Must exist before OnNearbySort fills it with the scroll view's four world corners.
        corners = new Vector3[4];
        btnNearbySort.onClick.AddListener(OnNearbySort);
        TorroNia.Singleton<NearbyMa>.I.personItem = personItem;
        TorroNia.Singleton<NearbyMa>.I.content = nearbyContent;
    }
    public void OnNearbySort()
    {
        if (!scrollView.activeSelf)
        {
            scrollView.SetActive(true);
            // Nearby users are requested only while FriendNearby is on (1); off shows the
            // location-off popup.
            if (PlayerData.I.FriendNearby>0)
            {
                TorroNia.UIMa.ShowUI(EUI.UIWaitCircle);
                TorroNia.Singleton<FriendMa>.I.PostNearbyUser(FriendMa.ESex.All, OnGetNearbyInfo);
            }
            else
            {
                TorroNia.UIPopTool.ShowPop("未开启定位");
            }
            //获取nearbyPl高度
            scrollView.GetComponent<RectTransform>().GetWorldCorners(corners);
            // Corner 0 is bottom-left and corner 1 is top-left, so this is the world-space height,
            // truncated to int when passed on.
            offy = Mathf.Abs(corners[0].y - corners[1].y);
            TorroNia.Singleton<TIMMa>.I.ShowConversationUI(1, (int)offy);
        }
        else
        {
            scrollView.SetActive(false);
            Debug.Log("错误打开");
            TorroNia.Singleton<TIMMa>.I.ShowConversationUI(1, 0);
        }
    }

    private void OnGetNearbyInfo(JsonData json)
    {
        // Parses HTTPMa.returnJson instead of the json argument, so that field must still hold
        // this reply.
        NearbyListJson obj = JsonUtility.FromJson<NearbyListJson>(TorroNia.SingletonMono<HTTPMa>.I.returnJson);
        TorroNia.Singleton<NearbyMa>.I.GetData(obj.result);
    }

    private void OnEnable()
    {
        // Every enable starts with the scroll view closed, so the next sort press opens it.
        scrollView.SetActive(false);
    }

    public void ResetMessagePL()
    {
        scrollView.SetActive(false);
    }
}

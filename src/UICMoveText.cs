/*
 * Scrolls a row of texts leftward like a ticker. Each text wraps back to the last text's starting
 * x once it passes the end position. Clicking the image opens the conversation UI, requests the
 * dynamic data of the user in toID, and shows a person card from the reply.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ma;
using BestHTTP;
using BestHTTP.JSON.LitJson;
using Data;
public class UICMoveText : MonoBehaviour
{
    public Text[] texts;
    public Button btnImage;
    float spacing;
    float lenth;
    float endPosX;
    float lastPosX;
    float speed;
    public int toID;
    void Start()
    {
        speed = 30f;
        spacing = 120;
        // Forces a layout pass so sizeDelta holds the laid-out width before it is read.
        LayoutRebuilder.ForceRebuildLayoutImmediate(texts[0].GetComponent<RectTransform>());
        lenth = texts[0].GetComponent<RectTransform>().sizeDelta.x;
        // A text wraps after moving its own width plus 120 units left of the first text's start;
        // e.g. start x 0 and width 200 give endPosX -320.
        endPosX = texts[0].transform.position.x - lenth - spacing;
        lastPosX = texts[texts.Length - 1].transform.position.x;
        btnImage.onClick.AddListener(OnImageBtn);
    }

    void Update()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            // Moves left 30 world units per second.
            texts[i].transform.position = texts[i].transform.position - new Vector3(Time.deltaTime * speed, 0);
            if (texts[i].transform.position.x < endPosX)
            {
                float y = texts[i].transform.position.y;
                // Jumps to the last text's starting x, measured once in Start, keeping the text's
                // height.
                texts[i].transform.position = new Vector3(lastPosX, y);
            }
        }
    }

    private void OnImageBtn()
    {
        TorroNia.Singleton<TIMMa>.I.ShowConversationUI(0, 0);
        Dictionary<string, string> td = new Dictionary<string, string>();
        td.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
        td.Add("to_id", toID.ToString());
        TorroNia.SingletonMono<HTTPMa>.I.SendHTTP("api/getUserDynamic", td, OnGetUserInfo);
    }

    private void OnGetUserInfo(JsonData obj)
    {
        UserInfo user= JsonUtility.FromJson<UserInfo>(obj["result"].ToJson());
        if (user!=null)
        {
            PersonCardArgs args = new PersonCardArgs();
            args.user = user;
            args.addBtnType = 2;
            args.setBtnType = 2;
            // toID is passed explicitly; without it, PersonCardArgs would keep the current
            // player's id.
            args.toID = toID.ToString();
            TorroNia.UIMa.ShowUI(EUI.UIPersonCard, args);
        }
    }
}

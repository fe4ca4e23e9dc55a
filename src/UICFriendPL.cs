/*
 * Shows the friend list as pooled child items under content, filtered by note name as the input
 * text changes. Enabling requests the friend list. The reply is sorted and stored in
 * FriendMa.friendData, which both the full view and searches read. Items are reused by
 * reactivating hidden children before new ones are instantiated, and disabling hides them all.
 */
using BestHTTP.JSON.LitJson;
using Data;
using Ma;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UICFriendPL : MonoBehaviour
{
    public Transform content;
    public InputField inputField;
    public Button btnSearch;
    public GameObject addressItem;

    /// <summary>
    /// Last input text that Update handled. It is reset to empty after each fetched list is shown,
    /// so a non-empty field is filtered again on the next frame.
    /// </summary>
    private string searched = "";
    void Start()
    {
        btnSearch.onClick.AddListener(OnBtnSearch);
    }

    private void OnEnable()
    {
        TorroNia.Singleton<FriendMa>.I.PostMyFriend("", OnGetFriendInfo);
    }

    private void OnDisable()
    {
        for (int i = 0; i < content.childCount; i++)
        {
            GameObject child = content.GetChild(i).gameObject;
            if (child.activeSelf)
                child.SetActive(false);
        }
    }

    /// <summary>
    /// The list is filtered again when the text changes; emptying the field restores the full list.
    /// </summary>
    void Update()
    {
        if (inputField.text == searched)
        {
            return;
        }
        searched = inputField.text;
        if (searched != "")
        {
            SearchFriend(searched);
        }
        else
        {
            RefreshAllFriend(TorroNia.Singleton<FriendMa>.I.friendData);
        }
    }
    private void OnBtnSearch()
    {
        TorroNia.UIMa.ShowUI(EUI.UISeachFriend);
    }
    FriendJson SetFriendJson(string name, string nickname)
    {
        return new FriendJson()
        {
            friend_id = name,
            note_name = nickname,
            sex = 1,
            headImg = ""
        };
    }

    private void OnGetFriendInfo(JsonData obj)
    {
        // Re-serializes the reply and parses it with JsonUtility into FriendListJson, replacing
        // the stored list.
        FriendListJson json = JsonUtility.FromJson<FriendListJson>(obj.ToJson());
        TorroNia.Singleton<FriendMa>.I.friendData = json.result;
        // StringCompare places names that are prefixes of longer ones after those longer names.
        TorroNia.Singleton<FriendMa>.I.friendData.Sort((FriendJson a, FriendJson b) =>
        {
            return StringCompare(a.note_name, b.note_name);
        });
        RefreshAllFriend(TorroNia.Singleton<FriendMa>.I.friendData);
        searched = "";
    }
    /// <summary>
    /// Ordinal char-by-char comparison. When one name is a prefix of the other the shorter sorts
    /// after, e.g. "ab" vs "abc" gives 1; equal names give 0.
    /// </summary>
    int StringCompare(string a, string b)
    {
        // Only the shared prefix is compared char by char; x is the shorter length.
        int x = a.Length > b.Length ? b.Length : a.Length;
        for (int i = 0; i < x; i++)
        {
            int result = a[i].CompareTo(b[i]);
            if (result != 0)
                return result;
        }
        if (a.Length == b.Length)
            return 0;
        if (a.Length < b.Length)
            return 1;
        return -1;
    }
    

    private void RefreshAllFriend(List<FriendJson> data)
    {
        // Hides every child first, so leftover items from a longer list stay hidden.
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < data.Count; i++)
        {
            // After the hiding pass, GetChildItem reactivates children in index order, so data[i]
            // lands in child i.
            GetChildItem().GetComponent<UICAddressItem>().RefreshItem(data[i]);
        }
        // Hides the wait circle whether or not it was shown.
        TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);
    }

    private GameObject GetChildItem()
    {
        GameObject obj;
        // Returns the first inactive child after activating it; when none is free, a new
        // addressItem is instantiated under content.
        for (int i = 0; i < content.childCount; i++)
        {
            obj = content.GetChild(i).gameObject;
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
                return obj;
            }
        }
        obj = GameObject.Instantiate(addressItem, content);
        obj.SetActive(true);
        return obj;
    }

    private void SearchFriend(string name)
    {
        List<FriendJson> searchList = new List<FriendJson>();
        for (int i = 0; i < TorroNia.Singleton<FriendMa>.I.friendData.Count; i++)
        {
            // String.Contains is ordinal and case-sensitive; matches keep the sorted order.
            if (TorroNia.Singleton<FriendMa>.I.friendData[i].note_name.Contains(name))
                searchList.Add(TorroNia.Singleton<FriendMa>.I.friendData[i]);
        }
        RefreshAllFriend(searchList);
    }

}

/*
 * Shows one sign-in term as a month card: OnRefreshImg sets the term name and signed-day count,
 * picks a month icon from the start date, and sets each day slot's icon from its status.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia.AutoQuote;
using Data;
using BestHTTP.JSON;
using System;

[AAutoQuote]
public class UICSignMonth : MonoBehaviour
{
    [SerializeField] public Image mHead;
    [SerializeField] public Text mFestival;
    [SerializeField] public Text mSignDay;
    [SerializeField] public Image mDayList;

    public void InitUI()
    {
    }

    public void Awake()
    {
        InitUI();
    }

    public void OnRefreshImg(SignPackJson signJson)
    {
        mFestival.text = signJson.term_name;
        // The month picks the icon: a start_time in March gives month 3 and monthIcon[2].
        DateTime startTime = Convert.ToDateTime(signJson.start_time);
        int month = startTime.Month;
        UISign uiSign = FindObjectOfType<UISign>();
        // Without a UISign in the scene, only the term name is set.
        if (uiSign == null)
        {
            return;
        }

        mSignDay.text = string.Format("已签到{0}天", signJson.total_days);
        mHead.sprite = uiSign.monthIcon[month - 1];
        for (int i = 0; i < mDayList.transform.childCount; i++)
        {
            Transform t = mDayList.transform.GetChild(i);
            // Day slots beyond the entries in time are hidden, and status indexes signIcon
            // directly.
            if (i >= signJson.time.Count)
            {
                t.gameObject.SetActive(false);
                continue;
            }

            t.GetComponent<Image>().sprite = uiSign.signIcon[signJson.time[i].status];
        }
    }
}

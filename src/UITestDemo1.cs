/*
 * Test screen built on BaseUI. OnInit logs, runs the empty InitUI and returns true, and the two
 * click handlers only log.
 */
using UnityEngine;

using UnityEngine.UI;
using TorroNia;

[TorroNia.AutoQuote.AAutoQuote]
public class UITestDemo1 : TorroNia.BaseUI
{
    void OnClickButton1(Button go)
    {
        Debug.Log("OnClickButton1");
    }
    void OnClickButton2(Button go)
    {
        Debug.Log("OnClickButton2");
    }

    public void InitUI()
    {

    }

    public override bool OnInit(object arg)
    {
        Debug.Log("OnInit");
        InitUI();
        return true;
    }
}

/*
 * Home page screen whose init, refresh and close hooks are all empty, so it relies on BaseILUI
 * alone.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;


[TorroNia.AutoQuote.AAutoQuote]
public class UIHomePage : BaseILUI
{
    public override void NormalInit()
    {

    }

    public override void NormalRefresh()
    {

    }

    public override void NormalClose()
    {

    }
}

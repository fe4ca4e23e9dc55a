/*
 * Base UI that sends each lifecycle step either to its own virtual Normal* method or to a static
 * method of a hot-update class, called through ILRuntimeMa.CallStatic with this UI as the
 * argument. Four public flags pick the route for init, refresh, close and update, and all default
 * to the Normal* route. Subclasses override the Normal* methods.
 */
using TorroNia.AutoQuote;
using TorroNia;
using UnityEngine;
using BestHTTP.JSON.LitJson;
using BestHTTP.JSON;
using UnityEngine.UI;
using UnityEngine.Networking;


/// <summary>
/// 正常UI代码的方式
/// </summary>
[AAutoQuote]
public class BaseILUI : UIQueueUI
{

	public bool isNotCover = true, isNotCoverRefresh = true, isNotCoverClose = true, isNotCoverUpdate = true;
	private string hotClassName = string.Empty;

	public override bool OnInit(object arg)
	{
        // The hot class name is the runtime type name plus "Hot"; for example, a subclass ShopUI
        // calls static methods on ShopUIHot.
        hotClassName = GetType().Name + "Hot";
        // Init and InitAfter on the hot class run on every init, before and after NormalInit,
        // whatever isNotCover says.
        TorroNia.SingletonMono<Ma.ILRuntimeMa>.I.CallStatic(hotClassName, "Init", this);
        if (isNotCover)
        {
		    NormalInit();
        }
        TorroNia.SingletonMono<Ma.ILRuntimeMa>.I.CallStatic(hotClassName, "InitAfter", this);
		return true;
	}

	public override void OnUIRefresh(object arg)
	{
		if (isNotCoverRefresh) {
			NormalRefresh();
			return;
		}
		TorroNia.SingletonMono<Ma.ILRuntimeMa>.I.CallStatic(hotClassName, "OnRefreshUI", this);
	}
	public override void OnUIClose()
	{
		if(isNotCoverClose)
		{
			NormalClose();
			return;
		}
		TorroNia.SingletonMono<Ma.ILRuntimeMa>.I.CallStatic(hotClassName, "OnCloseUI", this);
	}
	public virtual void NormalInit() {

	}

	public virtual void NormalRefresh() {

	}

	public virtual void NormalClose() {

	}

	public virtual void NormalUpdate() {

	}


	public void Update()
	{
		if(isNotCoverUpdate)
		{
			NormalUpdate();
			return;
		}
		// With isNotCoverUpdate false, the hot class's OnUpdate is called on every Update.
		TorroNia.SingletonMono<Ma.ILRuntimeMa>.I.CallStatic(hotClassName, "OnUpdate", this);
	}
}

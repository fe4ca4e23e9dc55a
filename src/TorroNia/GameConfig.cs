/*
 * Loads asset bundles in a coroutine and hands every asset to ResourcesMa. Bundles load one after
 * another. For each bundle, all asset loads start together and are collected in order, polling
 * once per fixed update, and each asset is stored under the bundle name and its asset path. The
 * bundles are then unloaded with false, which keeps the loaded assets, and the ABLoadCompleteArgs
 * event fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
  public sealed class GameConfig : MaMono<GameConfig>
  {

    private GameConfig()
    {

    }

    protected new void Awake()
    {
      base.Awake();

      isInit = true;
    }

    public void LoadAB(string[] abNameAry)
    {
      base.StartCoroutine(CorLoadAB(abNameAry));
    }


    IEnumerator CorLoadAB(string[] abNameAry)
    {
      List<AssetBundle> abList = new List<AssetBundle>();
   
      foreach (var item in abNameAry)
      {
        var abr = ResourcesMa.LoadABAsync(item);
        yield return abr;
        abList.Add(abr.assetBundle);
      }

      foreach (var ab in abList)
      {
        // A bundle that did not load is skipped.
        if (ab == null)
        {
          continue;
        }
        var allName = ab.GetAllAssetNames();
        List<AssetBundleRequest> assetBundleRequestList = new List<AssetBundleRequest>();
        foreach (var item in allName)
        {
          assetBundleRequestList.Add(ab.LoadAssetAsync(item));
        }

        for (int i = 0; i < assetBundleRequestList.Count; i++)
        {
          while (!assetBundleRequestList[i].isDone)
          {
            yield return new WaitForFixedUpdate();
          }
          ResourcesMa.AddObject(ab.name, allName[i], assetBundleRequestList[i].asset);
        }
      }

      foreach (var item in abList)
      {
        if (item != null)
        {
          item.Unload(false);
        }
      }
      EventMa.Notify(ABLoadCompleteArgs.EventId);
    }
  }
}

// Test data: the hot-update code a publisher puts on the code host. ILRuntimeMa calls ILInit.Init once loaded,
// BaseILUI calls <Screen>Hot.Init when the screen opens; each leaves a mark on the screen.
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project
{
    public class ILInit
    {
        public static void Init(string arg) => UIPopTool.ShowPop("hot update loaded");
    }

    public class UILoginHot
    {
        public static void Init(BaseILUI ui)
        {
            var mark = new GameObject("mHotMark");
            mark.transform.SetParent(ui.transform, false);
            mark.AddComponent<Text>().text = "UILoginHot.Init";
        }
    }
}

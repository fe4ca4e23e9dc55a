/*
 * Fills a registry of UI screens: each method calls UIMa.AddUIInfo to pair an EUI value with its
 * prefab's project asset path, then UIMa.AddUIId to pair a string name with that same value.
 * InitUI is an instance method and InitUIInfo is static, but both make the same calls with the
 * same arguments in the same order. Either one therefore registers the full list, and keeping the
 * two lists matching is up to whoever edits them.
 */
using UnityEngine;

using Object = UnityEngine.Object;

namespace TorroNia {/// <summary>
                  /// 注册ui代码
                  /// </summary>
    public class UIRegisterCode {
        /// <summary>
        /// 初始化UIInfo
        /// </summary>
        public void InitUI() {
            // Every screen takes two consecutive calls, the path registration first and the name
            // registration second, both with the same EUI member; adding a screen means adding
            // both lines here and in InitUIInfo.
            UIMa.AddUIInfo(EUI.UIAboutAPK, "Assets/SollalorAsset/Prefab/UI/UIAboutAPK.prefab");
            UIMa.AddUIId("UIAboutAPK", EUI.UIAboutAPK);
            // Paths are relative to the Unity project root, begin with Assets/ and end in .prefab;
            // the file name in each path matches the EUI member name exactly, as with UICharmValue
            // here.
            UIMa.AddUIInfo(EUI.UICharmValue, "Assets/SollalorAsset/Prefab/UI/UICharmValue.prefab");
            UIMa.AddUIId("UICharmValue", EUI.UICharmValue);
            UIMa.AddUIInfo(EUI.UIChatPanel, "Assets/SollalorAsset/Prefab/UI/UIChatPanel.prefab");
            UIMa.AddUIId("UIChatPanel", EUI.UIChatPanel);
            // The string given to AddUIId copies the enum member name character for character, so
            // the text UICheckVersion and EUI.UICheckVersion are paired with each other here.
            UIMa.AddUIInfo(EUI.UICheckVersion, "Assets/SollalorAsset/Prefab/UI/UICheckVersion.prefab");
            UIMa.AddUIId("UICheckVersion", EUI.UICheckVersion);
            UIMa.AddUIInfo(EUI.UICreateGameRoom, "Assets/SollalorAsset/Prefab/UI/UICreateGameRoom.prefab");
            UIMa.AddUIId("UICreateGameRoom", EUI.UICreateGameRoom);
            // Three screens share the UICreateGameRoom prefix but are separate entries with their
            // own EUI members and prefab files; registering one does not register the others.
            UIMa.AddUIInfo(EUI.UICreateGameRoomOption, "Assets/SollalorAsset/Prefab/UI/UICreateGameRoomOption.prefab");
            UIMa.AddUIId("UICreateGameRoomOption", EUI.UICreateGameRoomOption);
            UIMa.AddUIInfo(EUI.UICreateGameRoomSuccess, "Assets/SollalorAsset/Prefab/UI/UICreateGameRoomSuccess.prefab");
            UIMa.AddUIId("UICreateGameRoomSuccess", EUI.UICreateGameRoomSuccess);
            UIMa.AddUIInfo(EUI.UIDeleteFriend, "Assets/SollalorAsset/Prefab/UI/UIDeleteFriend.prefab");
            UIMa.AddUIId("UIDeleteFriend", EUI.UIDeleteFriend);
            // Entries in the top-level UI folder run in alphabetical order of name, from
            // UIAboutAPK down to UIWaitCircle, which helps spot a missing or doubled pair when
            // inserting a new one.
            UIMa.AddUIInfo(EUI.UIFeedback, "Assets/SollalorAsset/Prefab/UI/UIFeedback.prefab");
            UIMa.AddUIId("UIFeedback", EUI.UIFeedback);
            UIMa.AddUIInfo(EUI.UIImgPanel, "Assets/SollalorAsset/Prefab/UI/UIImgPanel.prefab");
            UIMa.AddUIId("UIImgPanel", EUI.UIImgPanel);
            // Each entry's path, string and enum member must stay in step: renaming the prefab
            // file or the member means editing the path and the string in both methods.
            UIMa.AddUIInfo(EUI.UIKnapsack, "Assets/SollalorAsset/Prefab/UI/UIKnapsack.prefab");
            UIMa.AddUIId("UIKnapsack", EUI.UIKnapsack);
            UIMa.AddUIInfo(EUI.UILaunch, "Assets/SollalorAsset/Prefab/UI/UILaunch.prefab");
            UIMa.AddUIId("UILaunch", EUI.UILaunch);
            UIMa.AddUIInfo(EUI.UILogin, "Assets/SollalorAsset/Prefab/UI/UILogin.prefab");
            UIMa.AddUIId("UILogin", EUI.UILogin);
            // UIMain and the UIMain-prefixed screens after it sit in the same top-level folder as
            // every other screen before UICTipsOffPanel; no subfolder appears until that entry.
            UIMa.AddUIInfo(EUI.UIMain, "Assets/SollalorAsset/Prefab/UI/UIMain.prefab");
            UIMa.AddUIId("UIMain", EUI.UIMain);
            UIMa.AddUIInfo(EUI.UIMainBottom, "Assets/SollalorAsset/Prefab/UI/UIMainBottom.prefab");
            UIMa.AddUIId("UIMainBottom", EUI.UIMainBottom);
            // The screen UIMainDiscover is registered from UIMainDiscover.prefab in the top
            // folder; later entries sit in a folder also named UIMainDiscover, but that folder
            // name is only part of their paths and is not itself registered.
            UIMa.AddUIInfo(EUI.UIMainDiscover, "Assets/SollalorAsset/Prefab/UI/UIMainDiscover.prefab");
            UIMa.AddUIId("UIMainDiscover", EUI.UIMainDiscover);
            UIMa.AddUIInfo(EUI.UIMainMe, "Assets/SollalorAsset/Prefab/UI/UIMainMe.prefab");
            UIMa.AddUIId("UIMainMe", EUI.UIMainMe);
            UIMa.AddUIInfo(EUI.UIMainMessage, "Assets/SollalorAsset/Prefab/UI/UIMainMessage.prefab");
            UIMa.AddUIId("UIMainMessage", EUI.UIMainMessage);
            // UIMessage here is a separate screen from UIMainMessage two entries earlier and from
            // UISetMessage further down; each has its own member, path and string.
            UIMa.AddUIInfo(EUI.UIMeLevel, "Assets/SollalorAsset/Prefab/UI/UIMeLevel.prefab");
            UIMa.AddUIId("UIMeLevel", EUI.UIMeLevel);
            UIMa.AddUIInfo(EUI.UIMessage, "Assets/SollalorAsset/Prefab/UI/UIMessage.prefab");
            UIMa.AddUIId("UIMessage", EUI.UIMessage);
            UIMa.AddUIInfo(EUI.UIModifyBuildInfo, "Assets/SollalorAsset/Prefab/UI/UIModifyBuildInfo.prefab");
            UIMa.AddUIId("UIModifyBuildInfo", EUI.UIModifyBuildInfo);
            UIMa.AddUIInfo(EUI.UIPersonCard, "Assets/SollalorAsset/Prefab/UI/UIPersonCard.prefab");
            UIMa.AddUIId("UIPersonCard", EUI.UIPersonCard);
            UIMa.AddUIInfo(EUI.UIPop, "Assets/SollalorAsset/Prefab/UI/UIPop.prefab");
            UIMa.AddUIId("UIPop", EUI.UIPop);
            UIMa.AddUIInfo(EUI.UIPrivacyPolicy, "Assets/SollalorAsset/Prefab/UI/UIPrivacyPolicy.prefab");
            UIMa.AddUIId("UIPrivacyPolicy", EUI.UIPrivacyPolicy);
            UIMa.AddUIInfo(EUI.UIPublish, "Assets/SollalorAsset/Prefab/UI/UIPublish.prefab");
            UIMa.AddUIId("UIPublish", EUI.UIPublish);
            UIMa.AddUIInfo(EUI.UIScanCode, "Assets/SollalorAsset/Prefab/UI/UIScanCode.prefab");
            UIMa.AddUIId("UIScanCode", EUI.UIScanCode);
            // Member names such as UISeachFriend are used exactly as declared, and the string and
            // the prefab file name copy that same spelling, so all three stay consistent with one
            // another.
            UIMa.AddUIInfo(EUI.UISeachFriend, "Assets/SollalorAsset/Prefab/UI/UISeachFriend.prefab");
            UIMa.AddUIId("UISeachFriend", EUI.UISeachFriend);
            // UISearchRoom sits right after UISeachFriend because the alphabetical order follows
            // the spellings as written.
            UIMa.AddUIInfo(EUI.UISearchRoom, "Assets/SollalorAsset/Prefab/UI/UISearchRoom.prefab");
            UIMa.AddUIId("UISearchRoom", EUI.UISearchRoom);
            UIMa.AddUIInfo(EUI.UISelfAlbum, "Assets/SollalorAsset/Prefab/UI/UISelfAlbum.prefab");
            UIMa.AddUIId("UISelfAlbum", EUI.UISelfAlbum);
            UIMa.AddUIInfo(EUI.UISelfQRCode, "Assets/SollalorAsset/Prefab/UI/UISelfQRCode.prefab");
            UIMa.AddUIId("UISelfQRCode", EUI.UISelfQRCode);
            UIMa.AddUIInfo(EUI.UISelfSet, "Assets/SollalorAsset/Prefab/UI/UISelfSet.prefab");
            UIMa.AddUIId("UISelfSet", EUI.UISelfSet);
            // UISet and the UISet-prefixed screens after it (blacklist, message, privacy) are each
            // registered on their own; the shared prefix has no grouping effect in these calls.
            UIMa.AddUIInfo(EUI.UISet, "Assets/SollalorAsset/Prefab/UI/UISet.prefab");
            UIMa.AddUIId("UISet", EUI.UISet);
            UIMa.AddUIInfo(EUI.UISetBlacklist, "Assets/SollalorAsset/Prefab/UI/UISetBlacklist.prefab");
            UIMa.AddUIId("UISetBlacklist", EUI.UISetBlacklist);
            UIMa.AddUIInfo(EUI.UISetMessage, "Assets/SollalorAsset/Prefab/UI/UISetMessage.prefab");
            UIMa.AddUIId("UISetMessage", EUI.UISetMessage);
            UIMa.AddUIInfo(EUI.UISetPrivacy, "Assets/SollalorAsset/Prefab/UI/UISetPrivacy.prefab");
            UIMa.AddUIId("UISetPrivacy", EUI.UISetPrivacy);
            UIMa.AddUIInfo(EUI.UISign, "Assets/SollalorAsset/Prefab/UI/UISign.prefab");
            UIMa.AddUIId("UISign", EUI.UISign);
            // UISignatrue follows UISign; both names are taken exactly as written for the enum
            // member, the string and the prefab file.
            UIMa.AddUIInfo(EUI.UISignatrue, "Assets/SollalorAsset/Prefab/UI/UISignatrue.prefab");
            UIMa.AddUIId("UISignatrue", EUI.UISignatrue);
            UIMa.AddUIInfo(EUI.UISocialStatus, "Assets/SollalorAsset/Prefab/UI/UISocialStatus.prefab");
            UIMa.AddUIId("UISocialStatus", EUI.UISocialStatus);
            UIMa.AddUIInfo(EUI.UISoftwareProtocol, "Assets/SollalorAsset/Prefab/UI/UISoftwareProtocol.prefab");
            UIMa.AddUIId("UISoftwareProtocol", EUI.UISoftwareProtocol);
            UIMa.AddUIInfo(EUI.UIStartExplain, "Assets/SollalorAsset/Prefab/UI/UIStartExplain.prefab");
            UIMa.AddUIId("UIStartExplain", EUI.UIStartExplain);
            UIMa.AddUIInfo(EUI.UITaskCenter, "Assets/SollalorAsset/Prefab/UI/UITaskCenter.prefab");
            UIMa.AddUIId("UITaskCenter", EUI.UITaskCenter);
            UIMa.AddUIInfo(EUI.UITestDemo, "Assets/SollalorAsset/Prefab/UI/UITestDemo.prefab");
            // The one entry whose string differs from its member name: EUI.UITestDemo is paired
            // with the text UITestDemo1 rather than UITestDemo, while its prefab file is still
            // UITestDemo.prefab.
            UIMa.AddUIId("UITestDemo1", EUI.UITestDemo);
            UIMa.AddUIInfo(EUI.UITestRuntime, "Assets/SollalorAsset/Prefab/UI/UITestRuntime.prefab");
            UIMa.AddUIId("UITestRuntime", EUI.UITestRuntime);
            UIMa.AddUIInfo(EUI.UIUpdateNote, "Assets/SollalorAsset/Prefab/UI/UIUpdateNote.prefab");
            UIMa.AddUIId("UIUpdateNote", EUI.UIUpdateNote);
            UIMa.AddUIInfo(EUI.UIUserProtocol, "Assets/SollalorAsset/Prefab/UI/UIUserProtocol.prefab");
            UIMa.AddUIId("UIUserProtocol", EUI.UIUserProtocol);
            // UIWaitCircle closes the alphabetical run of top-level screens; the entries below are
            // ordered by folder instead.
            UIMa.AddUIInfo(EUI.UIWaitCircle, "Assets/SollalorAsset/Prefab/UI/UIWaitCircle.prefab");
            UIMa.AddUIId("UIWaitCircle", EUI.UIWaitCircle);
            // From here on the prefabs live in subfolders: two under UIMainDiscover, two one level
            // deeper under NewDiscoverUI, seven under UIMap and one under UIMap3D.
            UIMa.AddUIInfo(EUI.UICTipsOffPanel, "Assets/SollalorAsset/Prefab/UI/UIMainDiscover/UICTipsOffPanel.prefab");
            UIMa.AddUIId("UICTipsOffPanel", EUI.UICTipsOffPanel);
            // UIMomentDetail and the later UIDetailMomment are different screens with different
            // members and different folders; the similar names do not share an entry.
            UIMa.AddUIInfo(EUI.UIMomentDetail, "Assets/SollalorAsset/Prefab/UI/UIMainDiscover/UIMomentDetail.prefab");
            UIMa.AddUIId("UIMomentDetail", EUI.UIMomentDetail);
            // The path nests two folders below the UI root, UIMainDiscover then NewDiscoverUI, yet
            // the string name is still only the bare member name with no folder part.
            UIMa.AddUIInfo(EUI.UIDetailMomment, "Assets/SollalorAsset/Prefab/UI/UIMainDiscover/NewDiscoverUI/UIDetailMomment.prefab");
            UIMa.AddUIId("UIDetailMomment", EUI.UIDetailMomment);
            UIMa.AddUIInfo(EUI.UIMommentsPage, "Assets/SollalorAsset/Prefab/UI/UIMainDiscover/NewDiscoverUI/UIMommentsPage.prefab");
            UIMa.AddUIId("UIMommentsPage", EUI.UIMommentsPage);
            // In the UIMap folder UIGetCuponConfirm comes first, then the screen UIMap itself; the
            // member, string and file name all keep the spelling UIGetCuponConfirm.
            UIMa.AddUIInfo(EUI.UIGetCuponConfirm, "Assets/SollalorAsset/Prefab/UI/UIMap/UIGetCuponConfirm.prefab");
            UIMa.AddUIId("UIGetCuponConfirm", EUI.UIGetCuponConfirm);
            // The UIMap screen shares its name with the folder holding it, so its path repeats the
            // name as UIMap/UIMap.prefab.
            UIMa.AddUIInfo(EUI.UIMap, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMap.prefab");
            UIMa.AddUIId("UIMap", EUI.UIMap);
            UIMa.AddUIInfo(EUI.UIMapBuild, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMapBuild.prefab");
            UIMa.AddUIId("UIMapBuild", EUI.UIMapBuild);
            UIMa.AddUIInfo(EUI.UIMapDetail, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMapDetail.prefab");
            UIMa.AddUIId("UIMapDetail", EUI.UIMapDetail);
            UIMa.AddUIInfo(EUI.UIMapFrontier, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMapFrontier.prefab");
            UIMa.AddUIId("UIMapFrontier", EUI.UIMapFrontier);
            UIMa.AddUIInfo(EUI.UIMapMyStore, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMapMyStore.prefab");
            UIMa.AddUIId("UIMapMyStore", EUI.UIMapMyStore);
            UIMa.AddUIInfo(EUI.UIMapSearch, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMapSearch.prefab");
            UIMa.AddUIId("UIMapSearch", EUI.UIMapSearch);
            // UIMap3D has a folder of its own, UIMap3D/UIMap3D.prefab, separate from the UIMap
            // folder even though the names start alike; it is the last entry registered.
            UIMa.AddUIInfo(EUI.UIMap3D, "Assets/SollalorAsset/Prefab/UI/UIMap3D/UIMap3D.prefab");
            UIMa.AddUIId("UIMap3D", EUI.UIMap3D);
        }
/// <summary>
/// 初始化UIInfo
/// </summary>
        public static void InitUIInfo() {
            // Static form of InitUI: it can be called without creating a UIRegisterCode and issues
            // the identical sequence of calls, so running both passes every pair to UIMa twice
            // with the same arguments.
            UIMa.AddUIInfo(EUI.UIAboutAPK, "Assets/SollalorAsset/Prefab/UI/UIAboutAPK.prefab");
            UIMa.AddUIId("UIAboutAPK", EUI.UIAboutAPK);
            UIMa.AddUIInfo(EUI.UICharmValue, "Assets/SollalorAsset/Prefab/UI/UICharmValue.prefab");
            UIMa.AddUIId("UICharmValue", EUI.UICharmValue);
            UIMa.AddUIInfo(EUI.UIChatPanel, "Assets/SollalorAsset/Prefab/UI/UIChatPanel.prefab");
            UIMa.AddUIId("UIChatPanel", EUI.UIChatPanel);
            UIMa.AddUIInfo(EUI.UICheckVersion, "Assets/SollalorAsset/Prefab/UI/UICheckVersion.prefab");
            UIMa.AddUIId("UICheckVersion", EUI.UICheckVersion);
            UIMa.AddUIInfo(EUI.UICreateGameRoom, "Assets/SollalorAsset/Prefab/UI/UICreateGameRoom.prefab");
            UIMa.AddUIId("UICreateGameRoom", EUI.UICreateGameRoom);
            // The UICreateGameRoom group appears in the same positions as in InitUI; keeping the
            // two bodies line-for-line alike makes any difference between them easy to find by
            // comparing them side by side.
            UIMa.AddUIInfo(EUI.UICreateGameRoomOption, "Assets/SollalorAsset/Prefab/UI/UICreateGameRoomOption.prefab");
            UIMa.AddUIId("UICreateGameRoomOption", EUI.UICreateGameRoomOption);
            UIMa.AddUIInfo(EUI.UICreateGameRoomSuccess, "Assets/SollalorAsset/Prefab/UI/UICreateGameRoomSuccess.prefab");
            UIMa.AddUIId("UICreateGameRoomSuccess", EUI.UICreateGameRoomSuccess);
            UIMa.AddUIInfo(EUI.UIDeleteFriend, "Assets/SollalorAsset/Prefab/UI/UIDeleteFriend.prefab");
            UIMa.AddUIId("UIDeleteFriend", EUI.UIDeleteFriend);
            UIMa.AddUIInfo(EUI.UIFeedback, "Assets/SollalorAsset/Prefab/UI/UIFeedback.prefab");
            UIMa.AddUIId("UIFeedback", EUI.UIFeedback);
            UIMa.AddUIInfo(EUI.UIImgPanel, "Assets/SollalorAsset/Prefab/UI/UIImgPanel.prefab");
            UIMa.AddUIId("UIImgPanel", EUI.UIImgPanel);
            UIMa.AddUIInfo(EUI.UIKnapsack, "Assets/SollalorAsset/Prefab/UI/UIKnapsack.prefab");
            UIMa.AddUIId("UIKnapsack", EUI.UIKnapsack);
            UIMa.AddUIInfo(EUI.UILaunch, "Assets/SollalorAsset/Prefab/UI/UILaunch.prefab");
            UIMa.AddUIId("UILaunch", EUI.UILaunch);
            UIMa.AddUIInfo(EUI.UILogin, "Assets/SollalorAsset/Prefab/UI/UILogin.prefab");
            UIMa.AddUIId("UILogin", EUI.UILogin);
            // UIMain, UIMainBottom, UIMainDiscover, UIMainMe and UIMainMessage appear here in the
            // same order and with the same paths as in InitUI.
            UIMa.AddUIInfo(EUI.UIMain, "Assets/SollalorAsset/Prefab/UI/UIMain.prefab");
            UIMa.AddUIId("UIMain", EUI.UIMain);
            UIMa.AddUIInfo(EUI.UIMainBottom, "Assets/SollalorAsset/Prefab/UI/UIMainBottom.prefab");
            UIMa.AddUIId("UIMainBottom", EUI.UIMainBottom);
            UIMa.AddUIInfo(EUI.UIMainDiscover, "Assets/SollalorAsset/Prefab/UI/UIMainDiscover.prefab");
            UIMa.AddUIId("UIMainDiscover", EUI.UIMainDiscover);
            UIMa.AddUIInfo(EUI.UIMainMe, "Assets/SollalorAsset/Prefab/UI/UIMainMe.prefab");
            UIMa.AddUIId("UIMainMe", EUI.UIMainMe);
            UIMa.AddUIInfo(EUI.UIMainMessage, "Assets/SollalorAsset/Prefab/UI/UIMainMessage.prefab");
            UIMa.AddUIId("UIMainMessage", EUI.UIMainMessage);
            UIMa.AddUIInfo(EUI.UIMeLevel, "Assets/SollalorAsset/Prefab/UI/UIMeLevel.prefab");
            UIMa.AddUIId("UIMeLevel", EUI.UIMeLevel);
            UIMa.AddUIInfo(EUI.UIMessage, "Assets/SollalorAsset/Prefab/UI/UIMessage.prefab");
            UIMa.AddUIId("UIMessage", EUI.UIMessage);
            UIMa.AddUIInfo(EUI.UIModifyBuildInfo, "Assets/SollalorAsset/Prefab/UI/UIModifyBuildInfo.prefab");
            UIMa.AddUIId("UIModifyBuildInfo", EUI.UIModifyBuildInfo);
            UIMa.AddUIInfo(EUI.UIPersonCard, "Assets/SollalorAsset/Prefab/UI/UIPersonCard.prefab");
            UIMa.AddUIId("UIPersonCard", EUI.UIPersonCard);
            UIMa.AddUIInfo(EUI.UIPop, "Assets/SollalorAsset/Prefab/UI/UIPop.prefab");
            UIMa.AddUIId("UIPop", EUI.UIPop);
            UIMa.AddUIInfo(EUI.UIPrivacyPolicy, "Assets/SollalorAsset/Prefab/UI/UIPrivacyPolicy.prefab");
            UIMa.AddUIId("UIPrivacyPolicy", EUI.UIPrivacyPolicy);
            UIMa.AddUIInfo(EUI.UIPublish, "Assets/SollalorAsset/Prefab/UI/UIPublish.prefab");
            UIMa.AddUIId("UIPublish", EUI.UIPublish);
            // Each path here is a string literal; nothing in this method checks that a file exists
            // at the path given.
            UIMa.AddUIInfo(EUI.UIScanCode, "Assets/SollalorAsset/Prefab/UI/UIScanCode.prefab");
            UIMa.AddUIId("UIScanCode", EUI.UIScanCode);
            UIMa.AddUIInfo(EUI.UISeachFriend, "Assets/SollalorAsset/Prefab/UI/UISeachFriend.prefab");
            UIMa.AddUIId("UISeachFriend", EUI.UISeachFriend);
            UIMa.AddUIInfo(EUI.UISearchRoom, "Assets/SollalorAsset/Prefab/UI/UISearchRoom.prefab");
            UIMa.AddUIId("UISearchRoom", EUI.UISearchRoom);
            UIMa.AddUIInfo(EUI.UISelfAlbum, "Assets/SollalorAsset/Prefab/UI/UISelfAlbum.prefab");
            UIMa.AddUIId("UISelfAlbum", EUI.UISelfAlbum);
            UIMa.AddUIInfo(EUI.UISelfQRCode, "Assets/SollalorAsset/Prefab/UI/UISelfQRCode.prefab");
            UIMa.AddUIId("UISelfQRCode", EUI.UISelfQRCode);
            UIMa.AddUIInfo(EUI.UISelfSet, "Assets/SollalorAsset/Prefab/UI/UISelfSet.prefab");
            UIMa.AddUIId("UISelfSet", EUI.UISelfSet);
            UIMa.AddUIInfo(EUI.UISet, "Assets/SollalorAsset/Prefab/UI/UISet.prefab");
            UIMa.AddUIId("UISet", EUI.UISet);
            UIMa.AddUIInfo(EUI.UISetBlacklist, "Assets/SollalorAsset/Prefab/UI/UISetBlacklist.prefab");
            UIMa.AddUIId("UISetBlacklist", EUI.UISetBlacklist);
            UIMa.AddUIInfo(EUI.UISetMessage, "Assets/SollalorAsset/Prefab/UI/UISetMessage.prefab");
            UIMa.AddUIId("UISetMessage", EUI.UISetMessage);
            UIMa.AddUIInfo(EUI.UISetPrivacy, "Assets/SollalorAsset/Prefab/UI/UISetPrivacy.prefab");
            UIMa.AddUIId("UISetPrivacy", EUI.UISetPrivacy);
            UIMa.AddUIInfo(EUI.UISign, "Assets/SollalorAsset/Prefab/UI/UISign.prefab");
            UIMa.AddUIId("UISign", EUI.UISign);
            // UISignatrue keeps the same spelling here as in InitUI for the member, the string and
            // the file name.
            UIMa.AddUIInfo(EUI.UISignatrue, "Assets/SollalorAsset/Prefab/UI/UISignatrue.prefab");
            UIMa.AddUIId("UISignatrue", EUI.UISignatrue);
            UIMa.AddUIInfo(EUI.UISocialStatus, "Assets/SollalorAsset/Prefab/UI/UISocialStatus.prefab");
            UIMa.AddUIId("UISocialStatus", EUI.UISocialStatus);
            UIMa.AddUIInfo(EUI.UISoftwareProtocol, "Assets/SollalorAsset/Prefab/UI/UISoftwareProtocol.prefab");
            UIMa.AddUIId("UISoftwareProtocol", EUI.UISoftwareProtocol);
            UIMa.AddUIInfo(EUI.UIStartExplain, "Assets/SollalorAsset/Prefab/UI/UIStartExplain.prefab");
            UIMa.AddUIId("UIStartExplain", EUI.UIStartExplain);
            UIMa.AddUIInfo(EUI.UITaskCenter, "Assets/SollalorAsset/Prefab/UI/UITaskCenter.prefab");
            UIMa.AddUIId("UITaskCenter", EUI.UITaskCenter);
            UIMa.AddUIInfo(EUI.UITestDemo, "Assets/SollalorAsset/Prefab/UI/UITestDemo.prefab");
            // As in InitUI, EUI.UITestDemo is paired with the string UITestDemo1; a change to that
            // string has to be made in both methods to keep them matching.
            UIMa.AddUIId("UITestDemo1", EUI.UITestDemo);
            UIMa.AddUIInfo(EUI.UITestRuntime, "Assets/SollalorAsset/Prefab/UI/UITestRuntime.prefab");
            UIMa.AddUIId("UITestRuntime", EUI.UITestRuntime);
            UIMa.AddUIInfo(EUI.UIUpdateNote, "Assets/SollalorAsset/Prefab/UI/UIUpdateNote.prefab");
            UIMa.AddUIId("UIUpdateNote", EUI.UIUpdateNote);
            UIMa.AddUIInfo(EUI.UIUserProtocol, "Assets/SollalorAsset/Prefab/UI/UIUserProtocol.prefab");
            UIMa.AddUIId("UIUserProtocol", EUI.UIUserProtocol);
            UIMa.AddUIInfo(EUI.UIWaitCircle, "Assets/SollalorAsset/Prefab/UI/UIWaitCircle.prefab");
            UIMa.AddUIId("UIWaitCircle", EUI.UIWaitCircle);
            // Subfolder entries follow in the same order as in InitUI, starting with the two from
            // the UIMainDiscover folder.
            UIMa.AddUIInfo(EUI.UICTipsOffPanel, "Assets/SollalorAsset/Prefab/UI/UIMainDiscover/UICTipsOffPanel.prefab");
            UIMa.AddUIId("UICTipsOffPanel", EUI.UICTipsOffPanel);
            UIMa.AddUIInfo(EUI.UIMomentDetail, "Assets/SollalorAsset/Prefab/UI/UIMainDiscover/UIMomentDetail.prefab");
            UIMa.AddUIId("UIMomentDetail", EUI.UIMomentDetail);
            // The NewDiscoverUI paths are the longest here, two folders below the UI root.
            UIMa.AddUIInfo(EUI.UIDetailMomment, "Assets/SollalorAsset/Prefab/UI/UIMainDiscover/NewDiscoverUI/UIDetailMomment.prefab");
            UIMa.AddUIId("UIDetailMomment", EUI.UIDetailMomment);
            UIMa.AddUIInfo(EUI.UIMommentsPage, "Assets/SollalorAsset/Prefab/UI/UIMainDiscover/NewDiscoverUI/UIMommentsPage.prefab");
            UIMa.AddUIId("UIMommentsPage", EUI.UIMommentsPage);
            // The seven UIMap-folder entries run from UIGetCuponConfirm to UIMapSearch, matching
            // InitUI.
            UIMa.AddUIInfo(EUI.UIGetCuponConfirm, "Assets/SollalorAsset/Prefab/UI/UIMap/UIGetCuponConfirm.prefab");
            UIMa.AddUIId("UIGetCuponConfirm", EUI.UIGetCuponConfirm);
            UIMa.AddUIInfo(EUI.UIMap, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMap.prefab");
            UIMa.AddUIId("UIMap", EUI.UIMap);
            UIMa.AddUIInfo(EUI.UIMapBuild, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMapBuild.prefab");
            UIMa.AddUIId("UIMapBuild", EUI.UIMapBuild);
            UIMa.AddUIInfo(EUI.UIMapDetail, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMapDetail.prefab");
            UIMa.AddUIId("UIMapDetail", EUI.UIMapDetail);
            UIMa.AddUIInfo(EUI.UIMapFrontier, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMapFrontier.prefab");
            UIMa.AddUIId("UIMapFrontier", EUI.UIMapFrontier);
            UIMa.AddUIInfo(EUI.UIMapMyStore, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMapMyStore.prefab");
            UIMa.AddUIId("UIMapMyStore", EUI.UIMapMyStore);
            UIMa.AddUIInfo(EUI.UIMapSearch, "Assets/SollalorAsset/Prefab/UI/UIMap/UIMapSearch.prefab");
            UIMa.AddUIId("UIMapSearch", EUI.UIMapSearch);
            // UIMap3D is the last pair registered, as in InitUI; a new screen can be added after
            // it, in both methods.
            UIMa.AddUIInfo(EUI.UIMap3D, "Assets/SollalorAsset/Prefab/UI/UIMap3D/UIMap3D.prefab");
            UIMa.AddUIId("UIMap3D", EUI.UIMap3D);
        }
    }
}

/*
 * Declares a struct of static int fields, one per UI screen name, numbered 0 through 57 in order
 * with no gaps or repeats, so each name maps to its own integer id. The fields are neither const
 * nor readonly, so any code can assign new values to them at run time.
 */
using UnityEngine;

/// <summary>
/// create by cls,don't modifyable
/// </summary>
public struct EUI {
/// <summary>
/// Numbering starts at 0 here, and each following field is one higher than the field before it.
/// </summary>
public static int UIAboutAPK = 0;
public static int UICharmValue = 1;
public static int UIChatPanel = 2;
public static int UICheckVersion = 3;
public static int UICreateGameRoom = 4;
public static int UICreateGameRoomOption = 5;
public static int UICreateGameRoomSuccess = 6;
public static int UIDeleteFriend = 7;
public static int UIFeedback = 8;
public static int UIImgPanel = 9;
public static int UIKnapsack = 10;
public static int UILaunch = 11;
public static int UILogin = 12;
public static int UIMain = 13;
public static int UIMainBottom = 14;
public static int UIMainDiscover = 15;
public static int UIMainMe = 16;
public static int UIMainMessage = 17;
public static int UIMeLevel = 18;
public static int UIMessage = 19;
public static int UIModifyBuildInfo = 20;
public static int UIPersonCard = 21;
public static int UIPop = 22;
public static int UIPrivacyPolicy = 23;
public static int UIPublish = 24;
public static int UIScanCode = 25;
public static int UISeachFriend = 26;
public static int UISearchRoom = 27;
public static int UISelfAlbum = 28;
public static int UISelfQRCode = 29;
public static int UISelfSet = 30;
public static int UISet = 31;
public static int UISetBlacklist = 32;
public static int UISetMessage = 33;
public static int UISetPrivacy = 34;
public static int UISign = 35;
public static int UISignatrue = 36;
public static int UISocialStatus = 37;
public static int UISoftwareProtocol = 38;
public static int UIStartExplain = 39;
public static int UITaskCenter = 40;
public static int UITestDemo = 41;
public static int UITestRuntime = 42;
public static int UIUpdateNote = 43;
public static int UIUserProtocol = 44;
public static int UIWaitCircle = 45;
public static int UICTipsOffPanel = 46;
public static int UIMomentDetail = 47;
public static int UIDetailMomment = 48;
public static int UIMommentsPage = 49;
public static int UIGetCuponConfirm = 50;
public static int UIMap = 51;
public static int UIMapBuild = 52;
public static int UIMapDetail = 53;
public static int UIMapFrontier = 54;
public static int UIMapMyStore = 55;
public static int UIMapSearch = 56;
/// <summary>
/// 57 is the highest id in use, so 58 is the first free value.
/// </summary>
public static int UIMap3D = 57;
            }

/*
 * Chat block screen with no behaviour beyond its BaseILUI base.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UIChatBlock : BaseILUI {
}

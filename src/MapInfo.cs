/*
 * Singleton holding scene references: the mapModifyLogo object and the recycleShopPos transform.
 */
using TorroNia;
using UnityEngine;

public class MapInfo : SingletonMono<MapInfo> {
    public GameObject mapModifyLogo;
    public Transform recycleShopPos;
}

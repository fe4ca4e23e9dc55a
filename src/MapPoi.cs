/*
 * On Start, hides the object by disabling its collider and deactivating every direct child;
 * InActivity can be called again later to do the same.
 */
using UnityEngine;
using TencentMap.POI;

public class MapPoi : MonoBehaviour {
    public POICreator poi;
	// Use this for initialization
	void Start () {
        InActivity();
    }

    public void InActivity()
    {
        GetComponent<Collider>().enabled = false;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}

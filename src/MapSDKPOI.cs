/*
 * A POICreator subclass whose lifecycle, trigger and override hooks do nothing; InActivity
 * disables its collider and deactivates each direct child, the same as MapPoi.
 */
using UnityEngine;
using TencentMap.POI;

public class MapSDKPOI : POICreator
{
    public void Start()
    {
    }

    private void Update()
    {
    }

    public override void OnEnable()
    {
    }

    protected override void m(float value)
    {

    }

    private void OnTriggerEnter(Collider other)
    {
    }

    private void OnTriggerExit(Collider other)
    {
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

/*
 * Shows or hides the scene's "Reporter" object, waiting until the first frame ends before
 * deciding. It is shown when the "developer" PlayerPrefs value is above zero, and otherwise hidden
 * unless isDefaultOpen is set. OpenLog shows it on demand.
 */
using UnityEngine;
using System.Collections;
using TorroNia;

public class LogMa : SingletonMono<LogMa>
{
    public GameObject reporterGO;
    const string Key = "developer";

    public bool isDefaultOpen;
    // Use this for initialization
    void Start()
    {
        if(reporterGO==null)
        {
            // An unassigned reference is looked up by name; if no such object exists, every later
            // step skips it.
            reporterGO = GameObject.Find("Reporter");
        }
        StartCoroutine(IEInit());
    }

    IEnumerator IEInit()
    {
        // Waits until the end of the first frame before applying the setting.
        yield return new WaitForEndOfFrame(); 
        if (PlayerPrefs.GetInt(Key, 0) > 0)
        {
            if(reporterGO!=null)
            reporterGO.SetActive(true);
        }
        else
        {
            if (reporterGO != null&&!isDefaultOpen)
                reporterGO.SetActive(false);
        }
    }
    public void OpenLog()
    {
        if (reporterGO != null)
            reporterGO.SetActive(true);
    }

 
}

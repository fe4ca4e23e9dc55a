/*
 * Handles a button on the main top bar: the inspector-set index chooses the screen a click opens,
 * 0 task center, 1 room search and 2 sign-in, and any other value does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICMainTopBtn : MonoBehaviour {
    public int index;
    public void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => {
            if (index == 0 )
            {
                //任务中心
                TorroNia.UIMa.ShowUI(EUI.UITaskCenter);
            }
            else if (index == 1)
            {
                //房卡
                TorroNia.UIMa.ShowUI(EUI.UISearchRoom);
            }
            else if (index == 2)
            {
                //签到
                TorroNia.UIMa.ShowUI(EUI.UISign);
            }
        });
    }
    void Start ()
    {

    }

    void Update ()
    {

    }
}

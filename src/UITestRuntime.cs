/*
 * Test screen whose InitUI attaches an empty click handler to mBtn1; Start and Update do nothing.
 */
using UnityEngine;

using UnityEngine.UI;
using TorroNia;

public class UITestRuntime : BaseILUI
{
    [SerializeField]
    private Text mHit;
    [SerializeField]
    private Button mBtn1;

    void OnClickBtn1(Button go)
    {

    }

    public void InitUI()
    {
        if (mBtn1 != null)
        {
            mBtn1.onClick.AddListener(() => { OnClickBtn1(mBtn1); });
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
}

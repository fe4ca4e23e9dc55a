/*
 * A recycled scroll row that passes its ScrollDa data to a sibling UICShareMoment, which draws the
 * moment.
 */
using UnityEngine;

public class UICShareRecycleItem : ScrollViewItem
{
    private void Start()
    {
        this.Init();
    }

    private void Update()
    {
        base.Update();
    }

    public override void RefreshData(object da)
    {
        ScrollDa data = da as ScrollDa;
        GetComponent<UICShareMoment>().RefreshMoment(data);
    }

}

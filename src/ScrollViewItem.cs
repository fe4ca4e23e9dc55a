using UnityEngine;

/// <summary>
/// A row of a list view; the view hands each row its data through RefreshData.
/// </summary>
public class ScrollViewItem : MonoBehaviour
{
    /// <summary>
    /// Rows need no set-up of their own here.
    /// </summary>
    public void Init()
    {
    }

    protected void Update()
    {
    }

    public virtual void RefreshData(object data)
    {
    }
}

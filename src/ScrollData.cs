using System.Collections.Generic;

/// <summary>
/// The rows of a list, in display order.
/// </summary>
public class ScrollData<T>
{
    public List<T> allDatas = new List<T>();

    public void AddDataLast(T data)
    {
        allDatas.Add(data);
    }

    public void ClearAll()
    {
        allDatas.Clear();
    }

    public void RemoveIndex(int index)
    {
        allDatas.RemoveAt(index);
    }
}

/*
 * Pairs one selected user's data with the height of that user's single row.
 */
using UnityEngine;

public class ScrollDa
{
    //选择用户的数据
    public Data.PerUserData data;
    //单行的高度
    public float perHeight = 0f;
}

/*
 * Screen whose Awake replaces the preset posArray with evenly spaced positions, one per scroll
 * content child.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStartExplain : TorroNia.BaseUI
{
    public GameObject scrollGO;
    public ScrollRect scroll;

    private bool isDrag = false;
    private float targetPos = 0f;
    private int index = 0;
    
    private float[] posArray = new float[]
    {
        0f,      // 页面不滑动时，也就是第一页
        0.2f,     // 页面滑动一端后，也就是第二页
        0.4f,
        0.6f,
        0.8f
    };

    public float speed = 4f;

    
    
    public void Awake()
    {
        scroll = scrollGO.GetComponent<ScrollRect>();
        // With 5 children width is 0.2 and posArray becomes 0, 0.2, 0.4, 0.6, 0.8, as in the
        // preset; with no children width is infinity and the array is empty.
        var width = 1f / scroll.content.childCount;
        List<float> range = new List<float>();
        for (int i = 0; i < scroll.content.childCount; i++)
        {
            range.Add(width * i);
        }
        posArray = range.ToArray();
    }
    
    public void Update()
    {
        
    }
    
    
}

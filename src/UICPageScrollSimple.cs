/*
 * Snaps a horizontal ScrollRect to pages. Start spaces one stop per child of content evenly over 0
 * to 1. When a drag ends, the nearest stop is chosen, and Update eases normalizedPosition toward
 * it until close enough, then sets it exactly. A new drag cancels the move.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class UICPageScrollSimple : MonoBehaviour, IEndDragHandler,IBeginDragHandler,IDragHandler
{
    public ScrollRect scrollRect;
    public RectTransform content;
    public Vector2 targetNorPos;
    public float jiange;

    float mTargetValue;
    bool mNeedMove;
    public float mMoveSpeed = 0.01f;

    public List<float> pitchVal = new List<float>();
    void Start()
    {
        // For n children the spacing is 1/(n-1); with 5 children it is 0.25 and the stops are 0,
        // 0.25, 0.5, 0.75 and 1.
        jiange = (float)1 / (content.childCount - 1);
        for (int i = 0; i < content.childCount; i++)
        {
            pitchVal.Add(i * jiange);
        }
    }
    void Update()
    {
        if (mNeedMove)
        {
            // Within 0.01 of the target, the x position is set exactly and easing stops, since
            // Lerp alone only closes in gradually.
            if (Mathf.Abs(scrollRect.normalizedPosition.x - mTargetValue) < 0.01f)
            {
                scrollRect.normalizedPosition = new Vector2(mTargetValue, scrollRect.normalizedPosition.y);
                mNeedMove = false;
                return;
            }
            // Each frame covers mMoveSpeed of the remaining distance (1% by default), so the glide
            // speed depends on frame rate.
            scrollRect.normalizedPosition = Vector2.Lerp(scrollRect.normalizedPosition, targetNorPos, mMoveSpeed);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
       // With spacing 0.25 and a position of 0.6, stop 0 is 0.6 away and stop 0.25 is 0.35 away,
       // while stop 0.5 is 0.1 away. That is within 0.125, so the target is 0.5.
       for(int i = 0;i < pitchVal.Count;i++)
       {
            // Takes the nearest page: the first one, scanning from the left, no more than half a
            // spacing left of the current position, else the last.
            if(scrollRect.normalizedPosition.x - pitchVal[i] <= jiange / 2 || i == pitchVal.Count - 1)
            {
                mTargetValue = pitchVal[i];
                Debug.Log("目标"+mTargetValue.ToString());
                break;
            }
       }
        // Only x snaps; the current y is kept.
        targetNorPos = new Vector2(mTargetValue, scrollRect.normalizedPosition.y);
        mNeedMove = true;
        
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Any new drag input stops the snap so that the move does not fight the user's finger.
        mNeedMove = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        mNeedMove = false;
    }
}

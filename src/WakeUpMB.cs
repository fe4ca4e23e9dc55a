/*
 * Wakes nearby monsters: WakeUp calls Wake on up to wakeUpNum overlapping objects that have
 * IMonsterWakeUp, and the editor draws the radius.
 */
using UnityEngine;

public class WakeUpMB: MonoBehaviour
{
    public float radius = 5;
    public LayerMask layerMask;
    public int wakeUpNum = 10;
    private int wakeUpCount;
    public bool isDraw = true;
    public void WakeUp(Vector3 pos)
    {
        var cols = Physics.OverlapSphere(pos, radius,layerMask);
        foreach (var item in cols)
        {
            // Counted per collider, so a monster with two colliders is woken and counted twice.
            var script = item.GetComponent<IMonsterWakeUp>();
            if (script != null)
            {
                wakeUpCount++;
                script.Wake();
            }
            
            if (wakeUpCount >= wakeUpNum)
            {
                break;
            }
        }

        // Reset so that each call starts its own count.
        wakeUpCount = 0;
    }

    public void OnDrawGizmos()
    {
        if (isDraw)
        {
            // Drawn at this object's position, not at the pos passed to WakeUp.
            Gizmos.DrawSphere(transform.position, radius);
        }
    }
}

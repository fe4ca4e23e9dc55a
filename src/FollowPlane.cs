using UnityEngine;

public class FollowPlane : MonoBehaviour
{
    public Transform follow;


    // Update is called once per frame
    void Update()
    {
        Vector3 pos = follow.position;
        // Only x and z follow the target; this object's own height is kept.
        this.transform.position=new Vector3(pos.x,this.transform.position.y,pos.z);
    }
}

using UnityEngine;

/// <summary>
/// Start and Update are empty, so this only marks the row object.
/// </summary>
public class UICMeLevelRow : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

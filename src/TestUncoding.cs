using Ma;
using UnityEngine;

/// <summary>
/// Empty component with no behaviour of its own.
/// </summary>
public class TestUncoding : MonoBehaviour
{
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

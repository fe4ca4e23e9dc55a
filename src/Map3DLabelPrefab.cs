using UnityEngine;

/// <summary>
/// Marker component for label prefabs, with no behaviour of its own.
/// </summary>
public class Map3DLabelPrefab : MonoBehaviour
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

/*
 * Abstract component for formations: subclasses return their point list, and GetNoise gives a
 * Perlin offset based on position.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class FormationBase : MonoBehaviour
{
    [SerializeField] 
    protected float spread = 1f;
    
    [SerializeField] [Range(0,1)]
    protected float noise;
    
    public abstract List<Vector3> EvaluatePoints();

    public Vector3 GetNoise(Vector3 pos)
    {
        float sample = Mathf.PerlinNoise(pos.x * noise, pos.z * noise);
        // One sample feeds both x and z, so the offset always lies on the x = z diagonal.
        return new Vector3(sample, 0, sample);
    }
}

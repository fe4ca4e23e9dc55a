/*
 * Empty component that declares no fields or methods.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class FormationRenderer : MonoBehaviour
{
    
}

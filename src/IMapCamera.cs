/*
 * Empty MonoBehaviour; as shown, it defines no fields or methods.
 */
using UnityEngine;

public class IMapCamera : MonoBehaviour {
}

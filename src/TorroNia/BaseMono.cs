using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// Component base of LanguageText; it adds nothing to MonoBehaviour.
    /// </summary>
    public class BaseMono : MonoBehaviour
    {
    }
}

/*
 * Defines an empty MonoBehaviour component, tagged with AAutoQuote, that implements IAutoQuote.
 */
using UnityEngine;

namespace TorroNia.AutoQuote
{
    [AAutoQuote]
    public class MonoAutoQuote : MonoBehaviour, IAutoQuote
    {

    }
}

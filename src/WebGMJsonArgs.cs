/*
 * Event argument type with no payload, keyed by its type-hash EventId.
 */
using TorroNia;
using UnityEngine;

public class WebGMJsonArgs : BaseEventArgs
{
    public static readonly int EventId = typeof(WebGMJsonArgs).GetHashCode();
}

/*
 * Event argument type with no payload, identified only by its EventId.
 */
using TorroNia;

public class WebGMEditorArgs: BaseEventArgs
{
    public static readonly int EventId = typeof(WebGMEditorArgs).GetHashCode();
}

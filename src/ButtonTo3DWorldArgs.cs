/*
 * Event marker whose only member is an ID from its type's hash code.
 */
using TorroNia;

public class ButtonTo3DWorldArgs : BaseEventArgs
{
    public static readonly int EventId = typeof(ButtonTo3DWorldArgs).GetHashCode();
}

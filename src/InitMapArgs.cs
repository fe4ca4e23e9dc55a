/*
 * Event marker whose only member is an ID from its type's hash code.
 */
using TorroNia;

public class InitMapArgs : BaseEventArgs
{
    public static readonly int EventId = typeof(InitMapArgs).GetHashCode();
}

/*
 * Event marker whose only member is an ID from its type's hash code.
 */
using TorroNia;

public class SearchFrontierArgs : BaseEventArgs
{
    public static readonly int EventId = typeof(SearchFrontierArgs).GetHashCode();
}

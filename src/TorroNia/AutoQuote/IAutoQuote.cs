namespace TorroNia.AutoQuote
{
    /// <summary>
    /// Marker interface of the auto-quoted components; it has no members.
    /// </summary>
    public interface IAutoQuote
    {
    }
}

namespace TorroNia
{
    /// <summary>
    /// Kind of a resource request (PLResourceRequest.type); no kinds are named yet.
    /// </summary>
    public enum EResourceType
    {
    }
}

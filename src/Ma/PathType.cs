namespace Ma
{
    /// <summary>
    /// Which folder ILRuntimeMa.GetPath points into: StreamingAssets or the persistent data path.
    /// </summary>
    public enum PathType
    {
        Streaming,
        Persistent,
    }
}

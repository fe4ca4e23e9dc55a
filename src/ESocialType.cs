/// <summary>
/// Which servers the app talks to: Release uses GameInit.releaseUrl, Test its testUrl.
/// </summary>
public enum ESocialType
{
    Release,
    Test,
}

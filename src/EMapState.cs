/// <summary>
/// Where MapMa is in building the map: nothing yet, building it, or running it.
/// </summary>
public enum EMapState
{
    Default,
    GenerateMap,
    RunMap,
}

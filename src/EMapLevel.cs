/// <summary>
/// 地图级别, the key of a MapLevelInfo: None and Street show area points, Point shows shops.
/// </summary>
public enum EMapLevel
{
    None,
    Street,
    Point,
}

namespace TorroNia.ECS
{
    /// <summary>
    /// 组件基类, pooled by type in UWorld.
    /// </summary>
    public class UComponent
    {
    }
}

namespace TorroNia.ECS
{
    /// <summary>
    /// A system an entity can be asked for by type.
    /// </summary>
    public interface IUSystem
    {
    }
}

namespace TorroNia
{
    /// <summary>
    /// Marks the handlers PhysicsParentDelivery forwards collisions and triggers to.
    /// </summary>
    public interface IPhysicsParentDelivery
    {
    }
}

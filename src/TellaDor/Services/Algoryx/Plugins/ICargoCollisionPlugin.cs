namespace TellaDor.Services.Algoryx.Plugins
{
    /// <summary>
    /// The collisions of the cargo.
    /// </summary>
    public interface ICargoCollisionPlugin
    {
    }
}

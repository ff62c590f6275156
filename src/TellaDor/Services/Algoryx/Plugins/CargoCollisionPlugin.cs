namespace TellaDor.Services.Algoryx.Plugins
{
    /// <summary>
    /// The collisions of the cargo; nothing asks anything of it yet.
    /// </summary>
    public class CargoCollisionPlugin : IAlgoryxCollisionPlugin, ICargoCollisionPlugin
    {
    }
}

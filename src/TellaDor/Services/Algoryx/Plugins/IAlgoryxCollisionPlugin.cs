namespace TellaDor.Services.Algoryx.Plugins
{
    /// <summary>
    /// A plugin of the collisions service.
    /// </summary>
    public interface IAlgoryxCollisionPlugin
    {
    }
}

namespace TellaDor.HUD
{
    /// <summary>
    /// The parts of a HUD component, set up in its prefab.
    /// </summary>
    public interface IHComponentDescriptor
    {
    }
}

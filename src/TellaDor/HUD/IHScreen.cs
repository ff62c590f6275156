namespace TellaDor.HUD
{
    /// <summary>
    /// A HUD screen holding HUD components.
    /// </summary>
    public interface IHScreen
    {
    }
}

namespace TellaDor.HUD
{
    /// <summary>
    /// A message for the HUD components that show messages.
    /// </summary>
    public interface IHUDMessage
    {
        string message { get; }
    }
}

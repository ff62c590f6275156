namespace TellaDor.HUD
{
    /// <summary>
    /// Shows or hides the HUD pedal panel.
    /// </summary>
    public class PedalIndicationMessageData : IHUDMessage
    {
        public string message => string.Empty;
    }
}

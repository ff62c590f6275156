namespace TellaDor.HUD
{
    /// <summary>
    /// The text of a committed infraction for the HUD.
    /// </summary>
    public class InfractionMessageData : IHUDMessage
    {
        public string message { get; }

        public InfractionMessageData(string message)
        {
            this.message = message;
        }
    }
}

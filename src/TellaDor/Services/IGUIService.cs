using TellaDor.HUD;

namespace TellaDor.Services
{
    /// <summary>
    /// Shows HUD messages and the indications window.
    /// </summary>
    public interface IGUIService
    {
        void ShowMessage(IHUDMessage message);
        void HideMessage(IHUDMessage message);
        void ShowMessage(string messageId);
        void HideMessage();
    }
}

namespace TellaDor.Services
{
    /// <summary>
    /// Shows and hides the special screens.
    /// </summary>
    public interface ISpecialScreenService
    {
        void ShowScreen(SpecialScreenID screen, float xPos, float yPos, float width, float height, params object[] content);
        void HideScreen(SpecialScreenID screen);
    }
}

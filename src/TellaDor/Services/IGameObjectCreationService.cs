namespace TellaDor.Services
{
    /// <summary>
    /// Loads and spawns the scene's game objects.
    /// </summary>
    public interface IGameObjectCreationService
    {
    }
}

namespace TellaDor.Services
{
    /// <summary>
    /// A service that lives with the simulation scene.
    /// </summary>
    public interface ISceneService
    {
    }
}

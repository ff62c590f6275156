namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// Manages the scene's static physical objects; nothing asks anything of it yet.
    /// </summary>
    public class AGXStaticObjectsManager : ISceneObjectsManager
    {
    }
}

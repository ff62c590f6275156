using TellaDor.Services;

namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// The scene's physical objects; nothing asks anything of it yet.
    /// </summary>
    public class SceneObjectsService : ISceneObjectsService, ISceneService
    {
    }
}

namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// Manages one kind of the scene's physical objects.
    /// </summary>
    public interface ISceneObjectsManager
    {
    }
}

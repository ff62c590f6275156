namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// The scene's physical objects.
    /// </summary>
    public interface ISceneObjectsService
    {
    }
}

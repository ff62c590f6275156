namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// Manages the scene's moving physical objects.
    /// </summary>
    public interface IDynamicObjectsManager
    {
    }
}

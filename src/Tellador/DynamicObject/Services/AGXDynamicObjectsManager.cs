using UnityEngine;

namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// Manages the scene's moving physical objects; nothing asks anything of it yet.
    /// </summary>
    public class AGXDynamicObjectsManager : MonoBehaviour, IDynamicObjectsManager, ISceneObjectsManager
    {
    }
}

using System;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Loads and spawns the scene's game objects.
    /// </summary>
    public interface IGameObjectCreationService
    {
        void GetEntity(string entityName, Action<GameObject> onLoaded);
        void NetCreate(GameObject prefab, Action<GameObject> onCreated);
    }
}

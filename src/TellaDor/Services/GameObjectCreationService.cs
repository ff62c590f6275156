using System;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Loads prefabs from the resources by name and spawns copies of them.
    /// </summary>
    public class GameObjectCreationService : IGameObjectCreationService
    {
        public void GetEntity(string entityName, Action<GameObject> onLoaded)
        {
            var prefab = Resources.Load<GameObject>(entityName);
            if (prefab == null)
            {
                Debug.LogError("Entity '" + entityName + "' not found");
                return;
            }
            onLoaded(prefab);
        }

        public void NetCreate(GameObject prefab, Action<GameObject> onCreated)
        {
            onCreated(UnityEngine.Object.Instantiate(prefab));
        }
    }
}

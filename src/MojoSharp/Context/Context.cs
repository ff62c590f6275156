using System.Collections.Generic;
using MojoSharp.SmartObjects;

namespace MojoSharp.Context
{
    /// <summary>
    /// What the scripts of an exercise share: the scene's smart objects by name, the locutions
    /// already played and the objectives' scores.
    /// </summary>
    public class Context
    {
        private readonly Dictionary<string, SmartObject> _sceneObjects = new Dictionary<string, SmartObject>();

        public PlayedLocutions Locutions { get; } = new PlayedLocutions();

        public ObjectiveScores Objectives { get; } = new ObjectiveScores();

        public IDictionary<string, SmartObject> getSceneObjects => _sceneObjects;

        public void AddSmartObject(SmartObject smartObject)
        {
            _sceneObjects[smartObject.ParentObject.name] = smartObject;
        }

        public SmartObject GetSmartObject(string name)
        {
            return _sceneObjects.TryGetValue(name, out var smartObject) ? smartObject : null;
        }
    }
}

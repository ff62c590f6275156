using System.Collections.Generic;
using MojoSharp.Compilator;
using TellaDor.Services;
using UnityEngine;

namespace MojoSharp.SmartObjects
{
    /// <summary>
    /// A scene object that scripts reach by name, holding script methods that run in the
    /// exercise's machine.
    /// </summary>
    public class SmartObject : MonoBehaviour
    {
        private readonly Dictionary<string, ByteCode> _methods = new Dictionary<string, ByteCode>();

        public GameObject ParentObject => gameObject;

        /// <summary>
        /// The exercise the object was registered with.
        /// </summary>
        public ITrainingManagerSceneService SceneService { get; set; }

        public void AddMethod(string methodName, ByteCode code)
        {
            _methods[methodName] = code;
        }

        public void RunMethod(string methodName)
        {
            if (_methods.TryGetValue(methodName, out var code))
            {
                SceneService.RunScript(code);
            }
            else
            {
                Debug.LogError("SmartObject " + name + " has no method " + methodName);
            }
        }
    }
}

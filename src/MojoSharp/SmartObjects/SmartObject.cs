using System.Collections.Generic;
using MojoSharp.Compilator;
using UnityEngine;

namespace MojoSharp.SmartObjects
{
    /// <summary>
    /// A scene object that scripts reach by name, holding the script methods of its exercise item.
    /// </summary>
    public class SmartObject : MonoBehaviour
    {
        private readonly Dictionary<string, ByteCode> _methods = new Dictionary<string, ByteCode>();

        public GameObject ParentObject => gameObject;

        public void AddMethod(string methodName, ByteCode code)
        {
            _methods[methodName] = code;
        }
    }
}

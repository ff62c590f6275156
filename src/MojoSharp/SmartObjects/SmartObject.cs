using UnityEngine;

namespace MojoSharp.SmartObjects
{
    /// <summary>
    /// A scene object that scripts reach by name.
    /// </summary>
    public class SmartObject : MonoBehaviour
    {
        public GameObject ParentObject => gameObject;
    }
}

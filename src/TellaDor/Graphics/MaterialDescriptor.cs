using UnityEngine;

namespace TellaDor.Graphics
{
    /// <summary>
    /// The material its object's renderer takes when the object is instantiated.
    /// </summary>
    public class MaterialDescriptor : MonoBehaviour
    {
        public Material Material;
    }
}

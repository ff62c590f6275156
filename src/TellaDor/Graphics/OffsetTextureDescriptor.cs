using UnityEngine;

namespace TellaDor.Graphics
{
    /// <summary>
    /// The texture offset its object's renderer takes when the object is instantiated.
    /// </summary>
    public class OffsetTextureDescriptor : MonoBehaviour
    {
        public Vector2 Offset;
    }
}

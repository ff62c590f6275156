using UnityEngine;
using Zenject;

namespace RouteCreator
{
    /// <summary>
    /// A node of a circuit line in the scene.
    /// </summary>
    public class TmCircuitLineNode : MonoBehaviour
    {
        public Settings settings;

        /// <summary>
        /// Creates a node from its position, its id and the id of its line.
        /// </summary>
        public class Factory : PlaceholderFactory<Vector3, int, int, TmCircuitLineNode>
        {
        }
    }
}

using UnityEngine;
using Zenject;

namespace RouteCreator
{
    /// <summary>
    /// A node of a free route in the scene, drawn with the node sprites.
    /// </summary>
    public class FreeRouteNode : MonoBehaviour
    {
        [Inject]
        public NodeSprites sprites;

        /// <summary>
        /// Creates a node from its position, its id and the id of its route.
        /// </summary>
        public class NodeFactory : PlaceholderFactory<Vector3, int, int, FreeRouteNode>
        {
        }
    }
}

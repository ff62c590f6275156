using UnityEngine;
using Zenject;

namespace RouteCreator
{
    /// <summary>
    /// Edits a free route in the exercise editor.
    /// </summary>
    public class FreeRouteController
    {
        /// <summary>
        /// Creates a route controller from the route's start position.
        /// </summary>
        public class FreeRouteFactory : PlaceholderFactory<Vector3, FreeRouteController>
        {
        }
    }
}

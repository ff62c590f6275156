using UnityEngine;
using Zenject;

namespace RouteCreator
{
    /// <summary>
    /// Draws a free route's line in the exercise editor.
    /// </summary>
    public class FreeRouteLineRenderer : MonoBehaviour
    {
        public class FreeRouteLineRendererFactory : PlaceholderFactory<FreeRouteLineRenderer>
        {
        }
    }
}

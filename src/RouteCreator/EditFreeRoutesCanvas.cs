using UnityEngine;
using Zenject;

namespace RouteCreator
{
    /// <summary>
    /// The exercise editor's panel for the free routes.
    /// </summary>
    public class EditFreeRoutesCanvas : MonoBehaviour
    {
        public class EditFreeRouteCanvasFactory : PlaceholderFactory<EditFreeRoutesCanvas>
        {
        }
    }
}

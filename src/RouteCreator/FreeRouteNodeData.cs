using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// A node of a free route: where it is and the settings of the section it starts.
    /// </summary>
    public class FreeRouteNodeData
    {
        public Vector3 Position;
        public NodeDefaultSettings Settings;
    }
}

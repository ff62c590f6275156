using System.Collections.Generic;

namespace RouteCreator
{
    /// <summary>
    /// A free route of an exercise: its entity (a key of the character options) and its nodes.
    /// </summary>
    public class FreeRouteData
    {
        public string Name;
        public string Entity;
        public float InitialSpeedInKmh;
        public bool Loop;
        public List<FreeRouteNodeData> Nodes = new List<FreeRouteNodeData>();
    }
}

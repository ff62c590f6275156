using System;
using System.Collections.Generic;

namespace RouteCreator
{
    /// <summary>
    /// A circuit line of an exercise: its serialized node settings and the nodes built from them.
    /// </summary>
    public class CircuitLineController
    {
        public bool editionStatus;
        public bool _isRouteSetFromSerialized;
        public LineData lineData = new LineData();

        /// <summary>
        /// The line's nodes, serialized and in the scene.
        /// </summary>
        [Serializable]
        public class LineData
        {
            public List<Settings> nodeSettingsSerializable = new List<Settings>();
            public List<TmCircuitLineNode> nodes = new List<TmCircuitLineNode>();
        }
    }
}

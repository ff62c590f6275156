using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Graphics
{
    /// <summary>
    /// A vehicle's wheel pivots, with the back wheels apart.
    /// </summary>
    public class WheelsPivotDescriptor : MonoBehaviour
    {
        public List<VehicleTextureDescriptor.MyList> TransformPivots = new List<VehicleTextureDescriptor.MyList>();
        public List<Transform> BackWheels = new List<Transform>();
    }
}

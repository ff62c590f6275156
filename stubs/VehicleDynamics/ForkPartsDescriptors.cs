// Stand-in for the vehicle simulation: the forklift parts descriptors, naming the wheels of the
// forklift model.
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics.Descriptors.Algoryx
{
    public class AGXFrontForkPartsDescriptor : MonoBehaviour
    {
        public List<Transform> Wheels = new List<Transform>();
    }

    public class AGXSideForkPartsDescriptor : AGXFrontForkPartsDescriptor
    {
    }
}

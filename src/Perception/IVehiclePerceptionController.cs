using System;

namespace Perception
{
    /// <summary>
    /// What a vehicle's sensors perceive; here its parking sensor.
    /// </summary>
    public interface IVehiclePerceptionController
    {
        bool IsParkingSensorEnabled { get; }
        bool IsEntityInParkingSensor { get; }

        /// <summary>
        /// -1 when the nearest entity is on the left, 1 on the right, 0 in the middle.
        /// </summary>
        int ParkingSensorDistanceComparer { get; }

        float DistanceDetectedInParkingSensor { get; }

        event Action<bool> OnParkingSensorActivated;
    }
}

using Perception;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// A vehicle driven by the trainee, or one of its trailers.
    /// </summary>
    public interface IUserVehicle
    {
        GameObject Model3D { get; }
        IVehicleDynamics Dynamics { get; }
        IVehiclePerceptionController PerceptionController { get; }

        T GetComponentInVehicle<T>();
    }
}

using System;
using TellaDor.Services;
using TellaDor.Vehicles;

namespace VehicleDynamics
{
    /// <summary>
    /// The trainee's vehicle and its trailers; ready once the vehicle is in the scene.
    /// </summary>
    public interface IVehicleService : IService
    {
        IUserVehicle MainVehicle { get; }
        IUserVehicle[] Trailers { get; }

        /// <summary>
        /// Calls back once the vehicle is ready, at once when it already is.
        /// </summary>
        void SubscribeVehicleReady(Action onReady);
    }
}

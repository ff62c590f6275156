/*
 * Keeps the trainee's vehicle and its trailers once they are set, and calls back whatever waits
 * for them. SetMainVehicle stores both, raises OnServiceReady and then runs the queued ready
 * callbacks once. SubscribeVehicleReady runs a callback at once when a main vehicle is already
 * set, and queues it otherwise.
 */
using System;
using TellaDor.Services;
using TellaDor.Vehicles;

namespace VehicleDynamics
{
    /// <summary>
    /// Holds the trainee's vehicle once it is created, and its trailers.
    /// </summary>
    public class VehicleService : IVehicleService
    {
        private Action _onVehicleReady;

        public IUserVehicle MainVehicle { get; private set; }
        public IUserVehicle[] Trailers { get; private set; } = new IUserVehicle[0];
        public bool IsServiceReady => MainVehicle != null;

        public event Action<IService> OnServiceReady;

        public void SetMainVehicle(IUserVehicle vehicle, params IUserVehicle[] trailers)
        {
            MainVehicle = vehicle;
            Trailers = trailers;
            OnServiceReady?.Invoke(this);
            _onVehicleReady?.Invoke();
            // Cleared after the run so that a later SetMainVehicle does not call these subscribers
            // a second time.
            _onVehicleReady = null;
        }

        public void SubscribeVehicleReady(Action onReady)
        {
            if (IsServiceReady)
            {
                onReady();
            }
            else
            {
                _onVehicleReady += onReady;
            }
        }
    }
}

using System;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace VehicleFactory
{
    /// <summary>
    /// Creates the trainee's vehicle of the given model id in the vehicle simulation, its model
    /// tagged as the player, and hands it to the callback.
    /// </summary>
    public class AlgoryxUserVehicleFactory : IFactory<int, Action<IUserVehicle>, IUserVehicle>
    {
        public IUserVehicle Create(int vehicleId, Action<IUserVehicle> onCreated)
        {
            var vehicle = new SimulatedVehicle(new GameObject("UserVehicle_" + vehicleId) { tag = "Player" });
            onCreated(vehicle);
            return vehicle;
        }
    }
}

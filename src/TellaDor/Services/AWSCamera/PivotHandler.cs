using System;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The pivot object the cameras hang from. Once the vehicle service has the trainee's vehicle,
    /// the pivot rides under its model. It is removed when the container is disposed.
    /// </summary>
    public class PivotHandler : IDisposable
    {
        public Transform Pivot { get; } = new GameObject("CameraPivot").transform;

        public PivotHandler(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() => Pivot.SetParent(vehicleService.MainVehicle.Model3D.transform, false));
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(Pivot.gameObject);
        }
    }
}

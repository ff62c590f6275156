// Stand-in for the vehicle simulation: the trainee's vehicle (or a trailer) behind the project's
// vehicle interfaces, with a model game object and interior parts whose readings the host sets.
using System;
using System.Linq;
using Perception;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
    public class SimulatedVehicle : IUserVehicle, IVehicleDynamics
    {
        public SimulatedVehicle(GameObject model, bool parkingSensor = true)
        {
            Model3D = model;
            Perception.IsParkingSensorEnabled = parkingSensor;
        }

        public GameObject Model3D { get; }
        public IVehicleDynamics Dynamics => this;
        public IVehiclePerceptionController PerceptionController => Perception;

        public SimulatedFuelTank FuelTank { get; } = new SimulatedFuelTank();
        public SimulatedInclinometer Inclinometer { get; } = new SimulatedInclinometer();
        public SimulatedOffroad Offroad { get; } = new SimulatedOffroad();
        public SimulatedPerception Perception { get; } = new SimulatedPerception();

        public T GetInteriorComponent<T>() where T : class
        {
            return new object[] { FuelTank, Inclinometer, Offroad }.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInVehicle<T>()
        {
            return Model3D.GetComponentInChildren<T>();
        }
    }

    public class SimulatedFuelTank : IFuelTank
    {
        public float Consumption { get; set; }
        public float MeanConsumption { get; set; }
    }

    public class SimulatedInclinometer : IInclinometer
    {
        public int Slope { get; set; }
    }

    public class SimulatedOffroad : IOffroad
    {
        public event Action<int> OnOffroad;
        public event Action OnOnroad;

        public void LeaveRoad(int wheels) => OnOffroad?.Invoke(wheels);

        public void ReturnToRoad() => OnOnroad?.Invoke();
    }

    public class SimulatedPerception : IVehiclePerceptionController
    {
        public bool IsParkingSensorEnabled { get; set; }
        public bool IsEntityInParkingSensor { get; set; }
        public int ParkingSensorDistanceComparer { get; set; }
        public float DistanceDetectedInParkingSensor { get; set; }

        public event Action<bool> OnParkingSensorActivated;

        public void ActivateParkingSensor(bool active) => OnParkingSensorActivated?.Invoke(active);
    }
}

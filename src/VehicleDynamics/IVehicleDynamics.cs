namespace VehicleDynamics
{
    /// <summary>
    /// The simulated dynamics of a vehicle, holding its interior parts.
    /// </summary>
    public interface IVehicleDynamics
    {
        T GetInteriorComponent<T>() where T : class;
    }
}

namespace VehicleDynamics
{
    /// <summary>
    /// A vehicle's fuel tank: current and mean consumption in litres per 100 km.
    /// </summary>
    public interface IFuelTank
    {
        float Consumption { get; }
        float MeanConsumption { get; }
    }
}

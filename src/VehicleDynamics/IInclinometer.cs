namespace VehicleDynamics
{
    /// <summary>
    /// A vehicle's inclinometer: the road slope in percent, negative downhill.
    /// </summary>
    public interface IInclinometer
    {
        int Slope { get; }
    }
}

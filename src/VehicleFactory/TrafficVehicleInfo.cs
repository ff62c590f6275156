namespace VehicleFactory
{
    /// <summary>
    /// What identifies a traffic vehicle.
    /// </summary>
    public class TrafficVehicleInfo
    {
        public enum Id
        {
            Automobile,
            Bicycle,
            BicycleExclusive,
            Pedestrian,
            AutomobileDumper,
            Mixta3Cx
        }
    }
}

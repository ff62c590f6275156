using System;

namespace VehicleDynamics
{
    /// <summary>
    /// Tells when a vehicle's wheels leave the road, with how many are off it, and when it is
    /// back on the road.
    /// </summary>
    public interface IOffroad
    {
        event Action<int> OnOffroad;
        event Action OnOnroad;
    }
}

using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// The traffic vehicles the simulator can spawn.
    /// </summary>
    [Serializable]
    public class TrafficVehicleFactoryService
    {
        public List<TrafficVehiclePieceCollection> trafficVehicles = new List<TrafficVehiclePieceCollection>();
    }
}

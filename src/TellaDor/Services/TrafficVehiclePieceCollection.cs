using System;
using VehicleFactory;

namespace TellaDor.Services
{
    /// <summary>
    /// A traffic vehicle: its id and the bundle asset of its 3D model.
    /// </summary>
    [Serializable]
    public class TrafficVehiclePieceCollection
    {
        public TrafficVehicleInfo.Id Id;
        public BundleAsset Model3DPrefab;

        /// <summary>
        /// An asset inside an asset bundle.
        /// </summary>
        [Serializable]
        public class BundleAsset
        {
            public string assetNameInBundle;
        }
    }
}

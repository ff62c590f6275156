using System.Collections.Generic;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Editor object of an exercise asset.
    /// </summary>
    public class AssetController : ItemController
    {
        public TrainingManager.TMAsset Asset;

        protected override List<TrainingManager.TMScript> Scripts => Asset.Scripts;
    }
}

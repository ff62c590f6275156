using System.Collections.Generic;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Editor object of an exercise spawn point.
    /// </summary>
    public class SpawnPointController : ItemController
    {
        public TrainingManager.TMSpawnPoint SpawnPoint;

        protected override List<TrainingManager.TMScript> Scripts => SpawnPoint.Scripts;
    }
}

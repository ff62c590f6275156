using System.Collections.Generic;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Editor object of an exercise trigger.
    /// </summary>
    public class TriggerController : ItemController
    {
        public TrainingManager.TMTrigger Trigger;

        protected override List<TrainingManager.TMScript> Scripts => Trigger.Scripts;
    }
}

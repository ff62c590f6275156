using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// The targets the trainee should keep the pedals and gauges in.
    /// </summary>
    public class DriverTargetService : IDriverTargetService
    {
        public enum TargetKey
        {
            Accelerator,
            Clutch,
            Brake,
            Speedometer,
            Tachometer
        }

        public Dictionary<TargetKey, RangeTargetValue> Targets { get; } = new Dictionary<TargetKey, RangeTargetValue>();

        public void SetTarget(TargetKey key, RangeTargetValue target)
        {
            Targets[key] = target;
        }
    }
}

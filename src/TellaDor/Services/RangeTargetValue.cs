namespace TellaDor.Services
{
    /// <summary>
    /// A target range for a driver control or gauge.
    /// </summary>
    public class RangeTargetValue
    {
        public float Min { get; }
        public float Max { get; }

        public RangeTargetValue(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}

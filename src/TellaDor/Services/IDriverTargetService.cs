namespace TellaDor.Services
{
    /// <summary>
    /// The targets the trainee should keep the pedals and gauges in.
    /// </summary>
    public interface IDriverTargetService
    {
        void SetTarget(DriverTargetService.TargetKey key, RangeTargetValue target);
    }
}

namespace TellaDor.Services
{
    /// <summary>
    /// The database of the simulator's vehicle models.
    /// </summary>
    public interface IVehicleDatabaseService
    {
    }
}

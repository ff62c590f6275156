namespace TellaDor.Services
{
    /// <summary>
    /// The database of the simulator's vehicle models; the panels ask nothing of it yet.
    /// </summary>
    public class VehicleDatabaseService : IVehicleDatabaseService
    {
    }
}

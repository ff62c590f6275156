namespace TellaDor.Services
{
    /// <summary>
    /// Orchestrates the simulation's plugins.
    /// </summary>
    public interface IOrchestrator
    {
    }
}

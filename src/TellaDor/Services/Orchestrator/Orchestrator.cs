namespace TellaDor.Services.Orchestrator
{
    /// <summary>
    /// Orchestrates the simulation's plugins; the parts bound here ask nothing of it yet.
    /// </summary>
    public class Orchestrator : IOrchestrator
    {
    }
}

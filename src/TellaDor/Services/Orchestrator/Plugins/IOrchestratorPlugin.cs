namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// A plugin of the orchestrator.
    /// </summary>
    public interface IOrchestratorPlugin
    {
    }
}

namespace TellaDor.Services.Orchestrator.Plugins.AlgorixPlugin
{
    /// <summary>
    /// The orchestrator's plugin for the physics engine's simulation; nothing asks anything of it yet.
    /// </summary>
    public class AlgoryxSimulationPlugin : IAlgorixEnablerPlugin, IOrchestratorPlugin
    {
    }
}

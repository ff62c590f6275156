namespace TellaDor.Services.Orchestrator.Plugins.AlgorixPlugin
{
    /// <summary>
    /// Enables the physics engine's simulation.
    /// </summary>
    public interface IAlgorixEnablerPlugin
    {
    }
}

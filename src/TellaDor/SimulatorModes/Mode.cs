namespace TellaDor.SimulatorModes
{
    /// <summary>
    /// What the simulator is running.
    /// </summary>
    public enum Mode
    {
        Simulation
    }
}

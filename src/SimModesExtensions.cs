/// <summary>
/// Questions about the mode the simulator runs in.
/// </summary>
public static class SimModesExtensions
{
    public static bool IsInstructorMode(this SMKMonoInstaller.SimModes mode) => mode == SMKMonoInstaller.SimModes.INSTRUCTOR;

    public static bool IsReplayMode(this SMKMonoInstaller.SimModes mode) => mode == SMKMonoInstaller.SimModes.REPLAY;

    public static bool IsSimulationMode(this SMKMonoInstaller.SimModes mode) => mode == SMKMonoInstaller.SimModes.SIMULATION;
}

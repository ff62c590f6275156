using TellaDor.Configuration;
using Zenject;

/// <summary>
/// Installer base that knows the mode the simulator runs in and its configuration.
/// </summary>
public abstract class SMKMonoInstaller : MonoInstaller
{
    public enum SimModes
    {
        SIMULATION,
        REPLAY,
        INSTRUCTOR,
        TRAINING_MANAGER_EDITOR
    }

    /// <summary>
    /// The mode the simulator runs in, set by the host before the installers run.
    /// </summary>
    public static SimModes SimMode { get; set; }

    [Inject]
    protected IConfiguration Configuration { get; set; }

    public virtual void Start()
    {
    }
}

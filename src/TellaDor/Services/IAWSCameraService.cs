using TellaDor.Services.AWSCamera;

namespace TellaDor.Services
{
    /// <summary>
    /// The simulator's cameras.
    /// </summary>
    public interface IAWSCameraService
    {
        ILogicCamera MainLogicCamera { get; }
    }
}

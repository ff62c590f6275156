namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Holds the main logic camera.
    /// </summary>
    public interface IAWSCameraSystem
    {
        ILogicCamera MainLogicCamera { get; }
    }
}

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The cameras of the debug mode.
    /// </summary>
    public class DebugCameraServiceAGX : AWSCameraService
    {
    }
}

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The cameras of the replay station.
    /// </summary>
    public class AWSReplayCameraService : AWSPIPOCameraService
    {
    }
}

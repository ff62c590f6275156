namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The cameras of the instructor station.
    /// </summary>
    public class AWSPIPOCameraService : AWSCameraService, IAWSPIPOCameraService
    {
    }
}

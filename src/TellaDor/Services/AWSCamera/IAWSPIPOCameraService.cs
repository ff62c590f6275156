namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The cameras of the instructor and replay stations.
    /// </summary>
    public interface IAWSPIPOCameraService
    {
    }
}

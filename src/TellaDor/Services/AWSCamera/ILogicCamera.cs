using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// A logic camera: the object that places the view and the cameras that render it.
    /// </summary>
    public interface ILogicCamera
    {
        GameObject CameraGameObject { get; }
        Camera[] EnvironmentCameras { get; }
    }
}

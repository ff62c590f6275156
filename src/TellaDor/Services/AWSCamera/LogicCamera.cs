using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// A logic camera: the object that places the view and the cameras that render it.
    /// </summary>
    public class LogicCamera : ILogicCamera
    {
        public GameObject CameraGameObject { get; }
        public Camera[] EnvironmentCameras { get; }

        public LogicCamera(GameObject cameraGameObject, Camera[] environmentCameras)
        {
            CameraGameObject = cameraGameObject;
            EnvironmentCameras = environmentCameras;
        }
    }
}

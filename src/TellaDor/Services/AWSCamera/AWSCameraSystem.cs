using Zenject;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Builds the main logic camera from the first camera setting, under the camera pivot.
    /// </summary>
    public class AWSCameraSystem : IAWSCameraSystem
    {
        [Inject]
        private IFactory<LogicCameraSetting, CamParams, ILogicCamera> _logicCameraFactory;

        [Inject]
        private LogicCameraSetting[] _cameraSettings;

        [Inject]
        private PivotHandler _pivotHandler;

        private ILogicCamera _mainLogicCamera;

        public ILogicCamera MainLogicCamera => _mainLogicCamera ?? (_mainLogicCamera = _logicCameraFactory.Create(_cameraSettings[0], new CamParams { Parent = _pivotHandler.Pivot }));
    }
}

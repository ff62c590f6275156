/*
 * Instantiates the logic camera template under the given parent, then names and places it from the
 * setting. It then instantiates the global and environment camera templates as its children and
 * gives both cameras the setting's field of view. The one-argument Create passes an empty
 * CamParams, so Parent is null and the object is created at the scene root.
 */
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Builds a logic camera from its template, with the global and the environment cameras under
    /// it, placed and given the field of view its setting says.
    /// </summary>
    public class LogicCameraFactory : IFactory<LogicCameraSetting, CamParams, ILogicCamera>, IFactory<LogicCameraSetting, ILogicCamera>
    {
        [Inject]
        private GameObject _logicCameraTemplate;

        [Inject(Id = "environmentCameraTemplate")]
        private GameObject _environmentCameraTemplate;

        [Inject(Id = "globalCameraTemplate")]
        private GameObject _globalCameraTemplate;

        public ILogicCamera Create(LogicCameraSetting setting, CamParams camParams)
        {
            var logicCamera = Object.Instantiate(_logicCameraTemplate, camParams.Parent);
            logicCamera.name = setting.Name;
            // Position and rotation are set after parenting, so they are local to Parent, or world
            // values when Parent is null.
            logicCamera.transform.localPosition = setting.Position;
            logicCamera.transform.localEulerAngles = setting.Rotation;
            // The global camera comes first in the array and the environment camera second. Each
            // template needs a Camera component for the loop below to set its field of view.
            var cameras = new[] { _globalCameraTemplate, _environmentCameraTemplate }
                .Select(template => Object.Instantiate(template, logicCamera.transform).GetComponent<Camera>())
                .ToArray();
            foreach (var camera in cameras)
            {
                camera.fieldOfView = setting.FieldOfView;
            }
            return new LogicCamera(logicCamera, cameras);
        }

        public ILogicCamera Create(LogicCameraSetting setting)
        {
            return Create(setting, new CamParams());
        }
    }
}

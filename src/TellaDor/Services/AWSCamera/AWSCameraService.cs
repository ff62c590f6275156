using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The simulator's cameras, from the camera system; disposing it removes its object.
    /// </summary>
    public class AWSCameraService : MonoBehaviour, IAWSCameraService, ISceneService, IDisposable
    {
        [Inject]
        private IAWSCameraSystem _cameraSystem;

        public ILogicCamera MainLogicCamera => _cameraSystem.MainLogicCamera;

        public void Dispose()
        {
            Destroy(gameObject);
        }
    }
}

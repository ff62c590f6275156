using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// A vehicle's camera settings and camera behaviours, set up as an asset.
    /// </summary>
    public class VehicleCameraSettings : ScriptableObject
    {
        public List<LogicCameraSetting> CameraSettings = new List<LogicCameraSetting>();
        public List<AbstractCameraBehaviourData> BehaviourData = new List<AbstractCameraBehaviourData>();
    }
}

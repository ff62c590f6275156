using System;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Where a logic camera sits relative to its parent and its field of view.
    /// </summary>
    [Serializable]
    public class LogicCameraSetting
    {
        public string Name;
        public Vector3 Position;
        public Vector3 Rotation;
        public float FieldOfView = 60f;
    }
}

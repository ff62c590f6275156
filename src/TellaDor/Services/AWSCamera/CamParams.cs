using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// What a logic camera is created under.
    /// </summary>
    public class CamParams
    {
        public Transform Parent;
    }
}

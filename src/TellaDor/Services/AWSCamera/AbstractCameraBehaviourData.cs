using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Data of a camera behaviour, set up as an asset.
    /// </summary>
    public abstract class AbstractCameraBehaviourData : ScriptableObject
    {
    }
}

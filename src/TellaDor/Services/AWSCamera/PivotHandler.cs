using System;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The pivot object the cameras hang from, removed when the container is disposed.
    /// </summary>
    public class PivotHandler : IDisposable
    {
        public Transform Pivot { get; } = new GameObject("CameraPivot").transform;

        public void Dispose()
        {
            UnityEngine.Object.Destroy(Pivot.gameObject);
        }
    }
}

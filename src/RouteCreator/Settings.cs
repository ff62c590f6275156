using System;
using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// The serialized settings of a circuit line node.
    /// </summary>
    [Serializable]
    public class Settings
    {
        public Vector3 nodepos;
        public int id;
        public int belongingLineId;
    }
}

using System;
using UnityEngine;

namespace TellaDor.Graphics
{
    /// <summary>
    /// Holds the entry type of the vehicle descriptors' lists.
    /// </summary>
    public class VehicleTextureDescriptor
    {
        /// <summary>
        /// One entry: a pivot transform.
        /// </summary>
        [Serializable]
        public class MyList
        {
            public Transform TransformPivot;
        }
    }
}

using System;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the HUD descriptors, with the gauge parts they share.
    /// </summary>
    public abstract class AbstractHComponentDescriptor : MonoBehaviour, IHComponentDescriptor
    {
        /// <summary>
        /// A needle turning about the z axis of its pivot, from MinAngle at MinValue to MaxAngle at
        /// MaxValue; a Velocity of 0 uses the panel's.
        /// </summary>
        [Serializable]
        public class Needle
        {
            public Transform Pivot;
            public float MinValue;
            public float MaxValue;
            public float MinAngle;
            public float MaxAngle;
            public float Velocity;
        }

        /// <summary>
        /// A bar of images lit in order as the value goes from MinValue to MaxValue.
        /// </summary>
        [Serializable]
        public class Bar
        {
            public float MinValue;
            public float MaxValue;
            public Image[] BarComponents;
        }
    }
}

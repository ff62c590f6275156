using System;
using UnityEngine;

namespace MojoSharp.SmartObjects
{
    /// <summary>
    /// A smart object with a trigger box: each frame it checks whether the trainee vehicle (the
    /// object tagged "Player") is inside its box collider, and tells when the vehicle enters.
    /// </summary>
    public class SmartTrigger : SmartObject
    {
        private bool _vehicleInside;

        public event Action<SmartTrigger> NavigationSystemGoalTriggerEnter;

        private void Update()
        {
            var vehicle = GameObject.FindWithTag("Player");
            var box = GetComponent<BoxCollider>();
            var local = vehicle == null ? Vector3.one * float.MaxValue : transform.InverseTransformPoint(vehicle.transform.position) - box.center;
            var inside = Mathf.Abs(local.x) <= box.size.x / 2 && Mathf.Abs(local.y) <= box.size.y / 2 && Mathf.Abs(local.z) <= box.size.z / 2;
            if (inside && !_vehicleInside)
            {
                NavigationSystemGoalTriggerEnter?.Invoke(this);
            }
            _vehicleInside = inside;
        }
    }
}

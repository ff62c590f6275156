using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Turns gauge needles: a value maps linearly to an angle between the needle's bounds, and a
    /// registered needle eases toward its value's angle each frame.
    /// </summary>
    public class NeedleHandler
    {
        private readonly IDataBusService _databus;
        private readonly ICoroutineService _coroutineService;

        public float NeedleVelocity { get; set; }

        public NeedleHandler(float needleVelocity, IDataBusService databus, ICoroutineService coroutineService)
        {
            NeedleVelocity = needleVelocity;
            _databus = databus;
            _coroutineService = coroutineService;
        }

        public void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            _coroutineService.StartCoroutine(this, SmoothRotation(needle, needleValue));
        }

        /// <summary>
        /// Like RegisterNeedle, with the value kept between the needle's bounds.
        /// </summary>
        public void RegisterNeedleInBounds(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            _coroutineService.StartCoroutine(this, SmoothRotation(needle, () => CalculateNeedleValue(needle, needleValue)));
        }

        /// <summary>
        /// The bus value of the key as a number, 0 while the key has none.
        /// </summary>
        public float NeedleValueFor(DataBusKey id)
        {
            return _databus.TryRead(id, out var dataBusObject) ? Convert.ToSingle(dataBusObject.Value) : 0f;
        }

        public void SetRotation(Transform pivot, float rotation)
        {
            var angles = pivot.localEulerAngles;
            angles.z = rotation;
            pivot.localEulerAngles = angles;
        }

        public float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
        {
            return needle.MinAngle + (value - needle.MinValue) / (needle.MaxValue - needle.MinValue) * (needle.MaxAngle - needle.MinAngle);
        }

        public float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            return Mathf.Clamp(value(), needle.MinValue, needle.MaxValue);
        }

        /// <summary>
        /// Maps an euler angle of 0..360 degrees to -180..180.
        /// </summary>
        public float KeepAngleInBounds(float currentValue)
        {
            return currentValue > 180f ? currentValue - 360f : currentValue;
        }

        public IEnumerator<float> SmoothRotation(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            while (true)
            {
                var velocity = needle.Velocity != 0f ? needle.Velocity : NeedleVelocity;
                currentValue = Mathf.Lerp(currentValue, CalculateRotation(needle, needleValue()), velocity * Time.deltaTime);
                SetRotation(needle.Pivot, currentValue);
                yield return CoroutineUtils.WaitForTheNextFrame();
            }
        }

        public void Close()
        {
            _coroutineService.StopAllCoroutines(this);
        }
    }
}

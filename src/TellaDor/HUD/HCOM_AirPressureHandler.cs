/*
 * Drives an air pressure gauge made of two needles and two telltales on the panel descriptor.
 * Needle moves run as coroutines that ease each pivot toward a target recomputed every frame from
 * BrakePressure plus a per-needle offset. The handler keeps its own ignition key state, starting
 * at -1, and its own engine flag, both fed by subscriptions it adds to the base ones. Key 0 with
 * the engine off runs a two-second check that shows the telltales and sweeps the needles, a key
 * above 0 shows them, and key -1 returns the needles to zero and hides the telltales.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    class HCOM_AirPressureHandler : GenericPanelHandler
    {
        /// <summary>
        /// Stays -1 until an ignition value is applied, and until then brake pressure changes are
        /// ignored.
        /// </summary>
        private int _keyState = -1;

        private HDES_TP_AirPressure _descAirPressure;
        private bool _isEngineRunning;

        /// <summary>
        /// The descriptor is fetched before base setup, which subscribes the handlers that read it;
        /// InitialState then parks both needles at value 0 and hides the telltales.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descAirPressure = GetComponent<HDES_TP_AirPressure>();
            base.InitializeComponent(screen, descriptor);
            InitialState();
        }

        private void InitialState()
        {
            // Each needle is optional, and a missing pivot skips its coroutine.
            if(_descAirPressure.AirPressureMainNeedle.Pivot.IsNotNull())
                coroutineService.StartCoroutine(this, SimulatedRotation(_descAirPressure.AirPressureMainNeedle, () => 0));
            if(_descAirPressure.AirPressureSecondaryNeedle.Pivot.IsNotNull())
                coroutineService.StartCoroutine(this, SimulatedRotation(_descAirPressure.AirPressureSecondaryNeedle, () => 0));
            ForceDisplayIndicators(false);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            // These run alongside the base handlers for the same keys: the base ones drive the
            // lights background, and these drive the gauge.
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, SimulatedRotation);
            databus.SubscribeOnChangeValue(DataBusKey.BrakePressure, IndicatorsAnimationFloat);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, SimulatedRotation);
            databus.UnsubscribeOnChangeValue(DataBusKey.BrakePressure, IndicatorsAnimationFloat);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        private void IndicatorsAnimationFloat(DataBusObject dataBusObject)
        {
            // Needles move only while the engine runs and an ignition value has been seen; each
            // pressure message starts new coroutines.
            if (_isEngineRunning && _keyState >= 0)
            {
                if(_descAirPressure.AirPressureMainNeedle.Pivot.IsNotNull())
                    coroutineService.StartCoroutine(this, SimulatedRotation(_descAirPressure.AirPressureMainNeedle, () => NeedleValueFor(DataBusKey.BrakePressure) + _descAirPressure.MainNeedleOffset));
                if(_descAirPressure.AirPressureSecondaryNeedle.Pivot.IsNotNull())
                    coroutineService.StartCoroutine(this, SimulatedRotation(_descAirPressure.AirPressureSecondaryNeedle, () => NeedleValueFor(DataBusKey.BrakePressure) + _descAirPressure.SecondaryNeedleOffset));
            }
        }
        
        /// <summary>
        /// On engine start the current key is replayed through IndicatorsAnimation, read from the
        /// bus with 0 when absent, so the needles and telltales match it. Engine stop only records
        /// the flag.
        /// </summary>
        private void SimulatedRotation(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;

            if (_isEngineRunning)
                IndicatorsAnimation(new DataBusObject(DataBusKey.IgnitionKey, GetValue(DataBusKey.IgnitionKey, 0)));
        }

        /// <summary>
        /// Starts from the pivot's current z angle brought into bounds and eases toward the target
        /// with factor velocity × deltaTime, using the needle's own velocity when it is nonzero.
        /// For example, from 0 toward 90 with factor 0.1 the frames give 9, then 17.1. The loop
        /// ends within 0.1 of the target, and if it starts that close the pivot is not touched.
        /// </summary>
        private IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));
            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                // The target is recomputed each frame so the needle follows pressure changes while
                // it moves.
                destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));
                yield return CoroutineUtils.WaitForTheNextFrame();
                var lerpVelocity = needle.Velocity != 0f ? needle.Velocity : NeedleVelocity;
                currentValue = Mathf.Lerp(currentValue, destinationValue, lerpVelocity * Time.deltaTime);
                SetRotation(needle.Pivot, currentValue);
            }
        }

        /// <summary>
        /// Key above 0: needles follow pressure and the telltales show. Key 0 with the engine off:
        /// the two-second check. Key -1: reset. Key 0 with the engine running, or any other value,
        /// leaves the gauge as it is.
        /// </summary>
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState = (int)dataBusObject.Value;
            if (_keyState > 0)
            {
                if(_descAirPressure.AirPressureMainNeedle.Pivot.IsNotNull())
                    coroutineService.StartCoroutine(this, SimulatedRotation(_descAirPressure.AirPressureMainNeedle, () => NeedleValueFor(DataBusKey.BrakePressure) + _descAirPressure.MainNeedleOffset));
                if(_descAirPressure.AirPressureSecondaryNeedle.Pivot.IsNotNull())
                    coroutineService.StartCoroutine(this, SimulatedRotation(_descAirPressure.AirPressureSecondaryNeedle, () => NeedleValueFor(DataBusKey.BrakePressure) + _descAirPressure.SecondaryNeedleOffset));
                ForceDisplayIndicators(true);
            }
            else if (_keyState == 0 && !_isEngineRunning)
                coroutineService.StartCoroutine(this, InitialAnimation(2));
            else if (_keyState == -1)
                InitialState();
        }

        /// <summary>
        /// Unlike ForceDisplayIndicators, this also starts the needles moving toward the pressure
        /// value.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            if (_descAirPressure.MainPressureTelltale.IsNotNull())
                SetActive(_descAirPressure.MainPressureTelltale, state);
            if (_descAirPressure.SecondaryPressureTelltale.IsNotNull())
                SetActive(_descAirPressure.SecondaryPressureTelltale, state);

            if(_descAirPressure.AirPressureMainNeedle.Pivot.IsNotNull())
                coroutineService.StartCoroutine(this, SimulatedRotation(_descAirPressure.AirPressureMainNeedle, () => NeedleValueFor(DataBusKey.BrakePressure) + _descAirPressure.MainNeedleOffset));
            if(_descAirPressure.AirPressureSecondaryNeedle.Pivot.IsNotNull())
                coroutineService.StartCoroutine(this, SimulatedRotation(_descAirPressure.AirPressureSecondaryNeedle, () => NeedleValueFor(DataBusKey.BrakePressure) + _descAirPressure.SecondaryNeedleOffset));
        }

        private void ForceDisplayIndicators(bool state)
        {
	        if(_descAirPressure.MainPressureTelltale.IsNotNull())
                SetActive(_descAirPressure.MainPressureTelltale, state);
            if(_descAirPressure.SecondaryPressureTelltale.IsNotNull())
                SetActive(_descAirPressure.SecondaryPressureTelltale, state);
        }

        /// <summary>
        /// When the wait ends only the telltales are hidden, and the needles keep the motion
        /// DisplayIndicators started.
        /// </summary>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            DisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            ForceDisplayIndicators(false);
        }
    }
}

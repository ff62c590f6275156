/*
 * Shows trip values (odometer, autonomy, trip distance, average speed, current and average fuel
 * use, and travel time) as texts on the panel descriptor. Each bus value is kept in a field and
 * redrawn by a setter that writes it only while the display gate holds: engine running, a forced
 * display, or key 0 with the engine off. Otherwise the text is blanked. Fuel values do not come
 * from the bus; coroutines started and stopped with the speed flags read them once a second from
 * the vehicle's fuel tank. Turning the key to 0 with the engine off shows the brand logo for two
 * seconds before the values are redrawn.
 */
using System.Collections.Generic;
using System.Globalization;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_TP_DriverDisplay : GenericPanelHandler
    {
        [Inject]
        protected IVehicleService _vehicleService;

        private IFuelTank _fuelTank;

        /// <summary>
        /// Handles of the two fuel pollers, kept so ShutOffDisplay can stop the one writing to the
        /// display being blanked.
        /// </summary>
        private IEnumerator<float> _coroutine;
        private IEnumerator<float> _avgCoroutine;

        private HDES_TP_DriverDisplay _desDriverDisplay;

        private float _odometer;
        private float _distanceTraveled;
        private float _averageVelocity;
        private float _autonomy;
        private float _fuelConsumption;
        private float _averageFuelConsumption;
        private float _timeTravel;

        private bool _isEngineRunning;

        private bool _sufficientMeanSpeed;
        private bool _sufficientSpeed;

        /// <summary>
        /// Set by ForceDisplayIndicators(true) when the logo animation starts and cleared by
        /// DisplayIndicators after it; while true it opens the display gate.
        /// </summary>
        private bool _forceDisplay;
        /// <summary>
        /// Starts at 0, not -1, so before any ignition message the key-0 branch of the gate is open
        /// and the distance and time texts are drawn at startup.
        /// </summary>
        private int _keyState;

        /// <summary>
        /// Autonomy above this is shown as "---" instead of a number.
        /// </summary>
        private const float VISUAL_LIMIT_AUTONOMY = 999f;

        /// <summary>
        /// The descriptor is needed before base setup, whose SetInitialValues redraws every text.
        /// The fuel tank can come afterward because at that point the engine and force flags are
        /// both false, so no fuel poller starts and the tank is not read.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _desDriverDisplay = GetComponent<HDES_TP_DriverDisplay>();

            base.InitializeComponent(screen, descriptor);

            _fuelTank = _vehicleService.MainVehicle.Dynamics
                .GetInteriorComponent<IFuelTank>();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Odometer, SetOdometer);
            databus.SubscribeOnChangeValue(DataBusKey.Autonomy, SetAutonomy);
            databus.SubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, SetTimeTravel);
            databus.SubscribeOnChangeValue(DataBusKey.DistanceTraveled, SetDistanceTraveled);
            databus.SubscribeOnChangeValue(DataBusKey.AverageVelocity, SetAverageVelocity);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, IsSufficientMeanSpeed);
            databus.SubscribeOnChangeValue(DataBusKey.SufficientSpeed, IsSufficientSpeed);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Odometer, SetOdometer);
            databus.UnsubscribeOnChangeValue(DataBusKey.Autonomy, SetAutonomy);
            databus.UnsubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, SetTimeTravel);
            databus.UnsubscribeOnChangeValue(DataBusKey.DistanceTraveled, SetDistanceTraveled);
            databus.UnsubscribeOnChangeValue(DataBusKey.AverageVelocity, SetAverageVelocity);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, IsSufficientMeanSpeed);
            databus.UnsubscribeOnChangeValue(DataBusKey.SufficientSpeed, IsSufficientSpeed);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        /// <summary>
        /// With the engine flag false and the key still 0, IsEngineRunning takes the
        /// DisplayIndicators branch, which hides the logo and draws the values; the forced pass
        /// with false that follows redraws them once more.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            ForceDisplayIndicators(false);
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
	        _keyState = (int)dataBusObject.Value;
            // Key 0 with the engine off shows the logo first and the values after two seconds. Key
            // -1 redraws the values with the gate shut, so they blank. Other keys only change the
            // gate for later redraws.
            if (_keyState == 0 && !_isEngineRunning)
            {
	            coroutineService.StartCoroutine(this, InitialAnimation(2));
            }
            else if (_keyState == -1)
            {
	            ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// While the logo is forced, ForceDisplayIndicators returns before redrawing, so the texts
        /// keep their previous content; after the wait, DisplayIndicators hides the logo and
        /// redraws them.
        /// </summary>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            DisplayIndicators(false);
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
	        _isEngineRunning = (bool)dataBusObject.Value;
	        
	        // Engine stop with key -1 takes the forced path with false, which leaves the logo as
	        // it is; every other case hides the logo and redraws.
	        if(_keyState == -1 && !_isEngineRunning)
		        ForceDisplayIndicators(false);
	        else
		        DisplayIndicators(false);
        }
        
        private void DisplayIndicators(bool state)
        {
			_forceDisplay = false;

	        if (_desDriverDisplay.BrandLogo.IsNotNull())
		        SetActive(_desDriverDisplay.BrandLogo, false);

	        // Each field is zeroed first so the bus read falls back to 0 when the key was never
	        // written; for example, with no Odometer value the text shows "000" while the gate is
	        // open.
	        _odometer = 0;
	        SetOdometer(new DataBusObject(DataBusKey.Odometer, GetValue(DataBusKey.Odometer, _odometer)));

	        _autonomy = 0;
	        SetAutonomy(new DataBusObject(DataBusKey.Autonomy, GetValue(DataBusKey.Autonomy, _autonomy)));

	        SetDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled, GetValue(DataBusKey.DistanceTraveled, 0f)));

	        _averageVelocity = 0;
	        SetAverageVelocity(new DataBusObject(DataBusKey.AverageVelocity, GetValue(DataBusKey.AverageVelocity, _averageVelocity)));

	        _fuelConsumption = 0;
	        // Fuel values are not read here; these calls only start or stop the pollers that write
	        // the fuel texts.
	        SetFuelConsumption();

	        _averageFuelConsumption = 0;
	        SetAverageFuelConsumption();

	        _timeTravel = 0;
	        SetTimeTravel(new DataBusObject(DataBusKey.TimeTravelInSeconds, GetValue(DataBusKey.TimeTravelInSeconds, _timeTravel)));
        }

        private void ForceDisplayIndicators(bool state)
        {
	        _forceDisplay = state;

	        // The inner if has no else. With state false, or with no logo, control falls through
	        // to the redraw below; with a logo and state true it shows the logo and returns
	        // without touching the texts.
	        if (_desDriverDisplay.BrandLogo.IsNotNull())
		        if (state)
		        {
			        SetActive(_desDriverDisplay.BrandLogo, state);
			        return;
		        }

	        _odometer = 0;
	        SetOdometer(new DataBusObject(DataBusKey.Odometer, GetValue(DataBusKey.Odometer, _odometer)));

	        _autonomy = 0;
	        SetAutonomy(new DataBusObject(DataBusKey.Autonomy, GetValue(DataBusKey.Autonomy, _autonomy)));

	        SetDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled, GetValue(DataBusKey.DistanceTraveled, 0f)));

	        _averageVelocity = 0;
	        SetAverageVelocity(new DataBusObject(DataBusKey.AverageVelocity, GetValue(DataBusKey.AverageVelocity, _averageVelocity)));

	        _fuelConsumption = 0;
	        SetFuelConsumption();

	        _averageFuelConsumption = 0;
	        SetAverageFuelConsumption();

	        _timeTravel = 0;
	        SetTimeTravel(new DataBusObject(DataBusKey.TimeTravelInSeconds, GetValue(DataBusKey.TimeTravelInSeconds, _timeTravel)));
        }

        private void IsSufficientSpeed(DataBusObject dataBusObject)
        {
	        // A message whose value is not a bool is ignored and leaves the poller as it is.
	        if (!(dataBusObject.Value is bool)) return;
	        _sufficientSpeed = (bool)dataBusObject.Value;
	        SetFuelConsumption();
        }
        
        private void IsSufficientMeanSpeed(DataBusObject dataBusObject)
        {
	        if (!(dataBusObject.Value is bool)) return;
	        _sufficientMeanSpeed = (bool)dataBusObject.Value;
	        SetAverageFuelConsumption();
        }

        private void SetAutonomy(DataBusObject data)
        {
	        if (_desDriverDisplay.AutonomyText.IsNull()) return;
	        // A message under another key keeps the stored value, so the setter can also serve as
	        // a plain redraw.
	        _autonomy = data.Id.Equals(DataBusKey.Autonomy) ? (float)data.Value : _autonomy;
	        // Without sufficient mean speed the value 0 is drawn, still subject to the gate, as
	        // "000".
	        if (_sufficientMeanSpeed)
	        {
		        if (_autonomy > VISUAL_LIMIT_AUTONOMY)
		        {
			        // For example, autonomy 1200 with the engine running shows "---", and with the
			        // gate shut the text is blanked instead.
			        if (_isEngineRunning || _forceDisplay || (_keyState == 0 && !_isEngineRunning))
				        _desDriverDisplay.AutonomyText.text = "---";
			        else
				        ShutOffDisplay(_desDriverDisplay.AutonomyText);
		        }
		        else
		        {
			        SetKilometer(_desDriverDisplay.AutonomyText, _autonomy);
		        }
	        }
	        else
	        {
		        SetKilometer(_desDriverDisplay.AutonomyText, 0f);
	        }
        }

        private void SetDistanceTraveled(DataBusObject data)
        {
	        if (_desDriverDisplay.DistanceTraveledText.IsNull()) return;
	        _distanceTraveled = data.Id.Equals(DataBusKey.DistanceTraveled) ? (float)data.Value : _distanceTraveled;
	        SetKilometer(_desDriverDisplay.DistanceTraveledText, _distanceTraveled);
        }

        private void SetOdometer(DataBusObject data)
        {
	        if (_desDriverDisplay.OdometerText.IsNull()) return;
	        _odometer = data.Id.Equals(DataBusKey.Odometer) ? (float)data.Value : _odometer;
	        SetKilometer(_desDriverDisplay.OdometerText, _odometer);
        }

        private void SetAverageVelocity(DataBusObject data)
        {
	        if (_desDriverDisplay.AverageDistanceText.IsNull()) return;
	        _averageVelocity = data.Id.Equals(DataBusKey.AverageVelocity) ? (float)data.Value : _averageVelocity;
	        SetKilometer(_desDriverDisplay.AverageDistanceText, _averageVelocity);
        }

        private IEnumerator<float> SetFuelCoroutine(float seconds)
        {
            // The loop checks the full gate, including key 0 with the engine off, although
            // SetFuelConsumption starts it only with the engine running or a forced display.
            while (_isEngineRunning || _forceDisplay || (_keyState == 0 && !_isEngineRunning))
            {
                _fuelConsumption = _fuelTank.Consumption;
                // The format "#00.0" keeps at least two integer digits and one decimal, so 7.44
                // gives "07.4".
                _desDriverDisplay.CurrentFuelConsumptionText.text = _fuelConsumption.ToString("#00.0",
	                CultureInfo.InvariantCulture);
                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        private IEnumerator<float> SetAvgFuelCoroutine(float seconds)
        {
            while (_isEngineRunning || _forceDisplay || (_keyState == 0 && !_isEngineRunning))
            {
                _averageFuelConsumption = _fuelTank.MeanConsumption;
                _desDriverDisplay.AverageFuelConsumptionText.text = _averageFuelConsumption.ToString("#00.0",
	                CultureInfo.InvariantCulture);
                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        private void SetFuelConsumption()
        {
            if (_desDriverDisplay.CurrentFuelConsumptionText.IsNull()) return;
            // Current fuel use is shown only with the engine running or a forced display, and only
            // at sufficient speed; otherwise its poller is stopped and the text cleared.
            if (_isEngineRunning || _forceDisplay)
            {
                if(_sufficientSpeed)
	                _coroutine = coroutineService.StartCoroutine(this, SetFuelCoroutine(1f));
                else
	                ShutOffDisplay(_desDriverDisplay.CurrentFuelConsumptionText);
            }
            else
	            ShutOffDisplay(_desDriverDisplay.CurrentFuelConsumptionText);
        }

        private void SetAverageFuelConsumption()
        {
	        if (_desDriverDisplay.AverageFuelConsumptionText.IsNull()) return;

	        // Same rule as for current fuel use, but tied to the mean speed flag and the average
	        // poller.
	        if (_isEngineRunning ||_forceDisplay)
	        {
		        if(_sufficientMeanSpeed)
			        _avgCoroutine = coroutineService.StartCoroutine(this, SetAvgFuelCoroutine(1f));
		        else
			        ShutOffDisplay(_desDriverDisplay.AverageFuelConsumptionText);
	        }
	        else
		        ShutOffDisplay(_desDriverDisplay.AverageFuelConsumptionText);
        }

        private void ShutOffDisplay(Text display)
        {
	        // Only the poller that writes this display is stopped; the other poller and any logo
	        // animation go on.
	        if (display == _desDriverDisplay.CurrentFuelConsumptionText && _coroutine.IsNotNull())
	        {
		        coroutineService.StopCoroutine(_coroutine);
		        _coroutine = null;
	        }
	        else if (display == _desDriverDisplay.AverageFuelConsumptionText && _avgCoroutine.IsNotNull())
	        {
		        coroutineService.StopCoroutine(_avgCoroutine);
		        _avgCoroutine = null;
	        }
	        // The text is cleared for any display passed in, including the kilometer and time-free
	        // texts that have no poller.
	        display.text = string.Empty;
        }

        private void SetKilometer(Text kmText, float kilometer)
        {
	        if (_isEngineRunning || _forceDisplay || (_keyState == 0 && !_isEngineRunning))
		        kmText.text = kilometer.ToString("####000", CultureInfo.InvariantCulture);
	        else
		        ShutOffDisplay(kmText);
        }

        private void SetTimeTravel(DataBusObject data)
        {
	        if (_desDriverDisplay.TimeTravelText.IsNull()) return;
	        _timeTravel = data.Id.Equals(DataBusKey.TimeTravelInSeconds) ? (float)data.Value : _timeTravel;
            SetTimeTravel(_timeTravel);
        }

        private void SetTimeTravel(float timeInSeconds)
        {
            if (_isEngineRunning || _forceDisplay || (_keyState == 0 && !_isEngineRunning))
            {
                // Hours come from TotalHours, so they are not capped at 23: 3725 s gives "01:02"
                // and 90000 s gives "25:00". Seconds are dropped.
                var time = System.TimeSpan.FromSeconds(timeInSeconds);
                _desDriverDisplay.TimeTravelText.text = string.Format("{0:00}:{1:00}", (int) time.TotalHours,
                    time.Minutes);
            }
            else
            {
                _desDriverDisplay.TimeTravelText.text = string.Empty;
            }
        }

        /// <summary>
        /// Stops the fuel pollers and the logo animation, all started through the coroutine service
        /// with this component as owner.
        /// </summary>
        private void OnDestroy()
        {
            coroutineService.StopAllCoroutines(this);
        }
    }
}

/*
 * Shows the road slope as a percentage, with a tilted sign, while the vehicle is on the road on a
 * grade of at least three either way. InitializeComponent hides the elements. It then reads the
 * inclinometer and offroad components from the vehicle dynamics, either at once or when the
 * vehicle service becomes ready. Without an inclinometer the panel destroys itself. Update feeds
 * each frame's slope to UpdateShowSlopePanel. That method averages the slope over a window and
 * hides the panel when the slope drops under the threshold or the vehicle leaves the road.
 */
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_SlopePanel : AbstractHComponent
    {
        protected HDES_IG_SlopePanel slopeDescriptor;
        protected Text infSlopeText;
        protected RectTransform infTransform;
        protected RectTransform signTransform;

        /// <summary>
        /// UPDATE_TIME is counted in frames: the running average restarts after 101 samples.
        /// MIN_SLOPE is the smallest absolute slope that shows the panel.
        /// </summary>
        private const float UPDATE_TIME = 100;
        private const float MIN_SLOPE = 3f;

        [Inject]
        IVehicleService _vehicleService;

        IInclinometer inclinometer;
        IOffroad offroadController;
        bool isInitialized = false;
        /// <summary>
        /// isOnRoad starts false and only OnOnroad sets it true, so the panel stays hidden until
        /// that event fires.
        /// </summary>
        bool isOnRoad = false;
        float counter;
        float sumSlope;

        public override void ShowComponent(object screenData = null)
        {
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            slopeDescriptor = (HDES_IG_SlopePanel)descriptor;
            infSlopeText = slopeDescriptor.INFSlope.GetComponent<Text>();
            infTransform = slopeDescriptor.INFSlope.GetComponent<RectTransform>();
            signTransform = slopeDescriptor.SlopeSign.GetComponent<RectTransform>();
            SetActive(false);

            if (_vehicleService.IsServiceReady)
            {
                inclinometer = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IInclinometer>();
                offroadController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IOffroad>();

                if (ObjectUtil.IsNull(inclinometer))
                {
                    RemoveSlopePanel();
                    return;
                }
                if (ObjectUtil.IsNotNull(offroadController))
                {
                    offroadController.OnOffroad += OnOffroad;
                    offroadController.OnOnroad += OnOnroad;
                }

                isInitialized = true;
            }

            else
            {
                _vehicleService.OnServiceReady += VehicleServiceReady;
            }
            
        }

        private void OnOnroad()
        {
            isOnRoad = true;
        }

        private void OnOffroad(int numWheelsOffroad)
        {
            isOnRoad = false;
        }

        private void RemoveSlopePanel()
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        private void VehicleServiceReady(IService service)
        {
            _vehicleService.OnServiceReady -= VehicleServiceReady;
            inclinometer = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IInclinometer>();
            offroadController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IOffroad>();
            if (ObjectUtil.IsNull(inclinometer))
            {
                RemoveSlopePanel();
                return;
            }
            if (ObjectUtil.IsNotNull(offroadController))
            {
                offroadController.OnOffroad += OnOffroad;
                offroadController.OnOnroad += OnOnroad;
            }
            isInitialized = true;
        }

        protected virtual void SetSlopeText(int s_slope)
        {
            infSlopeText.text = string.Format("{0}%", Mathf.Abs(s_slope));
        }

        protected virtual void UpdateSlopeRotation(bool positive)
        {
            Vector3 rotationVector = infTransform.localEulerAngles;
            // An uphill slope tilts the value by +30 degrees and mirrors the sign about y; a
            // downhill one tilts it by -30 degrees.
            rotationVector.z = positive ? 30 : -30;
            infTransform.localEulerAngles = rotationVector;

            rotationVector = signTransform.localEulerAngles;
            rotationVector.y = positive ? 180 : 0;
            signTransform.localEulerAngles = rotationVector;
        }

        void SetActive(bool active)
        {
            slopeDescriptor.INFSlope.SetActive(active);
            slopeDescriptor.SlopeSign.SetActive(active);
        }

        bool CheckOnSlope(int s_slope)
        {
            if(s_slope <= -MIN_SLOPE || s_slope >= MIN_SLOPE)
            {
                return true;
            }
            return false;
        }

        protected virtual void UpdateShowSlopePanel(int s_slope)
        {
            if (CheckOnSlope(s_slope) && isOnRoad)
            {
                // On the first frame of a window the rotation is set from the slope's sign and
                // kept until the window restarts.
                if (counter == 0)
                {
                    bool positive = s_slope >= MIN_SLOPE;
                    UpdateSlopeRotation(positive);
                    SetActive(true);
                }
                counter++;
                sumSlope += s_slope;
                // Shows the floored average: slopes 4 then 6 give 10 / 2 = 5, shown as 5%; -5 then
                // -4 give floor(-4.5) = -5, shown as 5% because SetSlopeText drops the sign.
                SetSlopeText(Mathf.FloorToInt(sumSlope / counter));
                if (counter > UPDATE_TIME)
                {
                    counter = 0;
                    sumSlope = 0;
                }
            }
            else if (counter > 0)
            {
                SetActive(false);
                counter = 0;
                sumSlope = 0;
            }
        }

        void Update()
        {
            if (isInitialized)
            {
                UpdateShowSlopePanel(inclinometer.Slope);
            }
        }
    }
}

/*
 * Drives the parking-sensor panel: left and right sensor icons plus a units and tenths distance
 * readout. PostInject waits for the vehicle to be ready and loads the HUD sprite atlas.
 * onServiceReady removes the panel when the vehicle has no parking sensor, and otherwise listens
 * for activation. Update calls ShowComponent every frame, which does nothing until
 * InitializeComponent has set the descriptor. While activated, each frame refreshes icons and
 * distance; a change of activation plays the slide-in or slide-out animation once.
 */
using TellaDor.Services.TrainingManager;
using UnityEngine;
using Zenject;
using UnityEngine.U2D;
using System;
using Perception;

namespace TellaDor.HUD {
    public class HCOM_IG_ParkingSensorPanel : AbstractHComponent
    {
        protected HDES_IG_ParkingSensorPanel parkingSensorDescriptor;
        private SpriteAtlas atlas;
        /// <summary>
        /// activated follows the perception event; isDeactivated is true while the panel is hidden
        /// and lets each slide animation play only once per change.
        /// </summary>
        bool activated;
        bool isDeactivated;

        VehicleDynamics.IVehicleService vehicleService;
        IVehiclePerceptionController vehiclePerception;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            atlas = atlasLoader.GetSpriteAtlas("HUD_IG_Atlas.spriteatlas", HandleOnAtlasReady);
        }

        private void onServiceReady()
        {
            // Without a perception controller this returns with vehiclePerception left null, so no
            // activation event arrives and the panel never shows.
            if (vehicleService.MainVehicle.PerceptionController == null)
                return;

            vehiclePerception = vehicleService.MainVehicle.PerceptionController;

            // A vehicle without the parking sensor has no use for the panel, so its GameObject is
            // disabled and destroyed.
            if (!vehiclePerception.IsParkingSensorEnabled)
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
                return;
            }

            vehiclePerception.OnParkingSensorActivated += OnParkingSensorActivate;
        }

        void Start()
        {
            // Starting as hidden means inactive frames before the first activation do not play the
            // slide-out animation.
            activated = false;
            isDeactivated = true;
        }

        void Update()
        {
            ShowComponent();
        }

        public override void ShowComponent(object screenData = null)
        {
            if (ObjectUtil.IsNull(parkingSensorDescriptor))
            {
                return;
            }
            if (activated)
            {
                if (vehiclePerception.IsEntityInParkingSensor)
                {
                    // The comparer picks which side lights up: -1 lights only the left icon, 0
                    // both, 1 only the right, and any other value neither.
                    switch (vehiclePerception.ParkingSensorDistanceComparer)
                    {
                        case (-1):
                            parkingSensorDescriptor.LeftSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOn");
                            parkingSensorDescriptor.RightSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                            break;
                        case 0:
                            parkingSensorDescriptor.LeftSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOn");
                            parkingSensorDescriptor.RightSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOn");
                            break;
                        case 1:
                            parkingSensorDescriptor.LeftSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                            parkingSensorDescriptor.RightSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOn");
                            break;
                        default:
                            parkingSensorDescriptor.LeftSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                            parkingSensorDescriptor.RightSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                            break;
                    }

                    SetDistanceInMeters(vehiclePerception.DistanceDetectedInParkingSensor);
                }
                else
                {
                    // With the sensor active but nothing detected, both icons are off and the
                    // readout shows dashes.
                    parkingSensorDescriptor.LeftSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                    parkingSensorDescriptor.RightSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                    SetDistanceInMeters(-1);
                }
                // isDeactivated is true only on the first active frame after a hide, so the
                // slide-in plays once per activation.
                ShowPanel(isDeactivated);
                isDeactivated = false;
            }
            else if (!isDeactivated)
            {
                // Runs once per deactivation, because HideComponent sets isDeactivated and this
                // branch needs it false.
                HideComponent();
            }
        }

        private void ShowPanel(bool activateAnim)
        {
            if (activateAnim)
            {
                Animation parkingSensorHeader = parkingSensorDescriptor.ParkingSensorHeader.gameObject.GetComponent<Animation>();
                Animation parkingSensorBody = parkingSensorDescriptor.ParkingSensorBody.gameObject.GetComponent<Animation>();
                // The clip plays forward from its start to slide the panel in, while reverse speed
                // in HideComponent plays it from its end back to the start.
                parkingSensorHeader["sliding_parkingSensor"].time = 0f;
                parkingSensorBody["slidingBody_parkingSensor"].time = 0f;
                parkingSensorHeader["sliding_parkingSensor"].speed = 1.0f;
                parkingSensorBody["slidingBody_parkingSensor"].speed = 1.0f;
                parkingSensorHeader.Play();
                parkingSensorBody.Play();
            }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            parkingSensorDescriptor = (HDES_IG_ParkingSensorPanel)descriptor;
        }

        public override void HideComponent()
        {
            Animation parkingSensorHeader = parkingSensorDescriptor.ParkingSensorHeader.gameObject.GetComponent<Animation>();
            Animation parkingSensorBody = parkingSensorDescriptor.ParkingSensorBody.gameObject.GetComponent<Animation>();
            parkingSensorHeader["sliding_parkingSensor"].time = parkingSensorHeader["sliding_parkingSensor"].length;
            parkingSensorBody["slidingBody_parkingSensor"].time = parkingSensorBody["slidingBody_parkingSensor"].length;
            parkingSensorHeader["sliding_parkingSensor"].speed = -1.0f;
            parkingSensorBody["slidingBody_parkingSensor"].speed = -1.0f;
            parkingSensorHeader.Play();
            parkingSensorBody.Play();
            // Setting the flag stops ShowComponent from hiding again each frame and makes the next
            // activation play the slide-in.
            isDeactivated = true;
        }

        private void OnEnable()
        {
            // vehiclePerception is null until onServiceReady has run, so enabling earlier
            // subscribes nothing and onServiceReady makes the subscription.
            if (vehiclePerception != null)
            {
                vehiclePerception.OnParkingSensorActivated += OnParkingSensorActivate;
            }
        }

        private void OnDisable()
        {
            if (vehiclePerception != null)
            {
                vehiclePerception.OnParkingSensorActivated -= OnParkingSensorActivate;
            }
        }

        private void SetDistanceInMeters(float distance)
        {
            if (distance >= 0)
            {
                // The readout has one unit digit and one tenths digit, both truncated: 2.37 gives
                // units 2 and tenths 3, and 12.5 gives units 2 because the modulo drops the tens.
                int units = (int)Math.Abs(distance) % 10;
                int decimals = (int)((distance - (int)distance) * 10);
                parkingSensorDescriptor.UnitDistanceImage.sprite = atlas.GetSprite(string.Concat("TP_", units));
                parkingSensorDescriptor.DecimalDistanceImage.sprite = atlas.GetSprite(string.Concat("TP_", decimals));
            }
            else
            {
                // A negative distance, as passed when nothing is detected, shows a dash on both
                // digits.
                parkingSensorDescriptor.UnitDistanceImage.sprite = atlas.GetSprite("IG_-");
                parkingSensorDescriptor.DecimalDistanceImage.sprite = atlas.GetSprite("IG_-");
            }
        }

        private void OnParkingSensorActivate(bool activate)
        {
            activated = activate;
        }
        private void HandleOnAtlasReady(UnityEngine.Object commonAtlas)
        {
            // The atlas from the callback replaces the one stored from GetSpriteAtlas, then the
            // panel is refreshed and the base show runs.
            atlas = (UnityEngine.U2D.SpriteAtlas)commonAtlas;
            ShowComponent();
            base.ShowComponent();
        }
    }
}

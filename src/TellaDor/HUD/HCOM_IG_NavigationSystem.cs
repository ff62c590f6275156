using MojoSharp.SmartObjects;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD {
    /// <summary>
    /// Shows an arrow pointing toward the navigation goal and the distance to it. The component
    /// stays disabled, with Update off, until the training manager calls setActive.
    /// </summary>
    public class HCOM_IG_NavigationSystem : AbstractHComponent
    {
        [Inject]
        private IAWSCameraService _cameraService;

        [Inject]
        private IVehicleService _vehicleService;

        private HDES_IG_NavigationSystem _descriptor;
        private Transform _target;
        private Transform _origin;
        private Camera _cam;
        private RectTransform _overlayCanvas;
        private RectTransform _arrowSpriteRectTransform;
        private int _textUpdateCounter;
        private SmartTrigger _targetSmartTrigger;

        [Inject] TrainingManagerSceneService _tmSceneService;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descriptor = (HDES_IG_NavigationSystem)descriptor;

            _origin = _cameraService.MainLogicCamera.CameraGameObject.transform;
            var cam_length = _cameraService.MainLogicCamera.EnvironmentCameras.Length;
            _cam = (cam_length > 1) ? _cameraService.MainLogicCamera.EnvironmentCameras[1] : _cameraService.MainLogicCamera.EnvironmentCameras[0];
            _overlayCanvas = _descriptor.overlayCanvas;
            _arrowSpriteRectTransform = _descriptor.arrowSpriteRectTransform;

            //Subscribing to training manager interactuation events.
            _tmSceneService.setNavigationSystemActive = setActive;
            _tmSceneService.stopNavigationSystem = stop;
            _tmSceneService.navSysHudController = this;
            this.enabled = false;
        }

        public void setActive(GameObject target)
        {
            this.enabled = true;
            _arrowSpriteRectTransform.gameObject.SetActive(true);
            _target = target.transform;

            distanceTextUpdate();
            _descriptor.distanceText.gameObject.SetActive(true);

            _targetSmartTrigger = target.GetComponent<SmartTrigger>();

            // A missing SmartTrigger is only logged; the arrow then stays until navigation stops.
            if(ObjectUtil.IsNull(_targetSmartTrigger))
            {
                Debug.LogError("SmartTrigger component not found. Target is not a smart trigger or the component is missing.");
            }
            else
            {
                // Reaching the goal trigger calls stop(SmartTrigger), which only hides the arrow if
                // that trigger is the current goal.
                _targetSmartTrigger.NavigationSystemGoalTriggerEnter += stop;
            }
        }

        public void stop(SmartTrigger st)
        {
            if(st == _targetSmartTrigger)
            {
                _arrowSpriteRectTransform.gameObject.SetActive(false);
                _descriptor.distanceText.gameObject.SetActive(false);
                this.enabled = false;
            }
        }

        public void stop()
        {
            _arrowSpriteRectTransform.gameObject.SetActive(false);
            _descriptor.distanceText.gameObject.SetActive(false);
            this.enabled = false;
        }

        // Every frame, set view to whatever the angle calculated returns.
        void Update()
        {
            _arrowSpriteRectTransform.rotation = Quaternion.Euler(
                0, 
                0, 
                angle());
            
            // The distance text is refreshed once every 9 frames, not every frame.
            if(_textUpdateCounter > 8)
            {
                _textUpdateCounter = 0;
                distanceTextUpdate();
            }
            _textUpdateCounter++;
        }



        /// <summary>
        /// Returns the arrow's screen roll in degrees. The target is projected from a point at the
        /// arrow's screen height onto the camera's facing plane. The angle from local up to that
        /// projection becomes the arrow's z rotation.
        /// </summary>
        float angle()
        {

            Vector3 origin_to_target = _target.position - _origin.transform.position;

            // We'll need to project our direction to target onto the plane directed by the local view axis and passing through our origin
            float origin_to_target_projected_on_view_axis_dist = Vector3.Dot(_origin.transform.forward, origin_to_target);

            // The size of the projection is the distance multiplied TAN of the camera's field of view
            float full_view_height_in_that_point_of_view_axis = 2 * origin_to_target_projected_on_view_axis_dist * Mathf.Tan(_cam.fieldOfView * .5f * Mathf.Deg2Rad);

            // Get my arrow position in scale with the screen
            float arrow_position_in_view = (_overlayCanvas.rect.height / 2f - _arrowSpriteRectTransform.anchoredPosition.y) / _overlayCanvas.rect.height;

            // Now we can get my ARROW position (origin point for the arrow direction ray)
            float component_my_arrow_is_in_my_view_height_from_origin_plane = arrow_position_in_view * full_view_height_in_that_point_of_view_axis;
            Vector3 my_arrow_pos_proj_on_screen = _origin.transform.position - _origin.transform.up * component_my_arrow_is_in_my_view_height_from_origin_plane;

            // Get the direction from our arrow to the target
            Vector3 arrow_to_target = _target.position - my_arrow_pos_proj_on_screen;

            // We now project the arrow_to_target direction onto our local facing plane to get the final projected local dir
            Vector3 dir_to_target_projected_in_my_face_plane = arrow_to_target - _origin.transform.forward * Vector3.Dot(_origin.transform.forward, arrow_to_target);

            // Transform it to localspace...
            Vector3 dir_to_target_projected_local = _origin.transform.InverseTransformDirection(dir_to_target_projected_in_my_face_plane);

            // Finally calculate the rotation relative to artificial horizon.
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, dir_to_target_projected_local);

            return rot.eulerAngles.z;
        }

        void distanceTextUpdate()
        {
            float dist = Vector3.Distance(_vehicleService.MainVehicle.Model3D.transform.position, _target.position);
            // The distance is shown in whole metres, the fraction dropped.
            _descriptor.distanceText.text = ((int)dist).ToString() + " m";
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}

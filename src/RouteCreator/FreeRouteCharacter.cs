/*
 * Drives the visual side of one character placed on a free route: a pedestrian, vehicle, bicycle,
 * ball or logsim vehicle. Its kind comes from the settings entry whose name matches the scene
 * object's name. The constructor resolves that kind. charConstructSettings then gathers the parts
 * each kind needs: animators, wheel pivots, light objects and a material property block. For
 * vehicles, setPivot moves the root's origin onto the rear wheels. After that, callers write speed
 * and call move; move places the root and updates rolling wheels, steering, walk animation or ball
 * spin from the stored speed and the yaw change since the last call. Lights and brake lights are
 * shader floats written through the property block, which only the vehicle setup creates.
 */
using RouteCreator;
using TellaDor;
using TellaDor.Graphics;
using TellaDor.SimulatorModes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using Zenject;
using UnityEngine;

namespace RouteCreator
{
	public partial class FreeRouteCharacter : ITickable,IAttributesExposable
	{
        /// <summary>
        /// Velocity set by callers. Only its magnitude is read here, so the rolling direction of
        /// wheels comes from the isBackwards flag passed to move.
        /// </summary>
        private Vector3 _characterSpeed = Vector3.zero;
        private Vector3 _characterAccel = Vector3.zero;
        private float _wheelRadius;
        private float _ballRadius;

        /// <summary>
        /// Holds four empty slots until setWheelRadius replaces it with the pivots listed by the
        /// WheelsPivotDescriptor. Front wheels among them are recognised by FL or FR in their
        /// names.
        /// </summary>
        Transform[] vehicleWheelTransforms = new Transform[4];

        /// <summary>
        /// World yaw in degrees at the end of the previous wheel update. The difference from the
        /// current yaw drives front-wheel steering.
        /// </summary>
        public float lastYRot;

        Animator _charAnimator;
        float _distanceTraveled;
        Transform _characterTransf;
        public float PivotZTranslation { get; private set; }
        /// <summary>
        /// Keyed by a name that vehicleCharacterId parses as a vehicle id. Item1 is the object name
        /// without "(Clone)" and Item2 is the character kind.
        /// </summary>
        Dictionary<String,Tuple<String,AssetType>> _charOptions;
        GameObject lightsGO;


        FreeRoutesInstaller.FreeRouteSettings _settings;

        bool _isVehicle;
        bool _isBicycle = false;

        MaterialPropertyBlock _block;
        SMKTrafficVehicleGraphicsDescriptor _graphicsDescriptor;

        const string brakesShaderProperty = "_Brakes";
        const string posDipsShaderProperty = "_PositionDips";

        Transform[] logSimVehicleDirectionWheels;
        float logSimDirWheelRadius;
        Transform[] logSimVehicleForwardOnlyWheels;
        float logSimForwardOnlyWheelRadius;
        GameObject[] yawRotHelpers;
        /// <summary>
        /// Cleared when gathering logsim wheels or setting their pivot throws; move then skips
        /// wheel updates for that character.
        /// </summary>
        bool isWheelTransformGetOK = true;

        public Transform transform {
            get { return _characterTransf; }
            set { _characterTransf = value; }
		}

        public GameObject gameObject {
            get { return _characterTransf.gameObject; }
        }

        public Vector3 eulerAngles {
            get { return _characterTransf.eulerAngles; }
            set { _characterTransf.eulerAngles = value; }
        }

        public Vector3 speed 
        {
            get { return _characterSpeed; }
            set { _characterSpeed = value;}
        }

        public Vector3 accel 
        {
            get { return _characterAccel; }
            set { _characterAccel = value;}
        }

        public bool isPedestrian { get { return type == AssetType.pedrestrian; } }
        public bool isVehicle { get { return _isVehicle; } }
        public bool isBall { get { return type == AssetType.ball; } }
        public bool isBicycle { get { return _isBicycle; } }
        public bool isLogsimVehicle { get { return type == AssetType.logsimVehicle; } }

        public Animator animator {
            get {return _charAnimator;} 
            set {_charAnimator = value;}
        }

        /// <summary>
        /// Reading needs lightsGO, which only the vehicle setup assigns. Setting goes through
        /// setLights.
        /// </summary>
        public bool lights{
            get { return lightsGO.activeSelf; }
            set { setLights(value); }
        }

        public float distanceTraveled {
            get { return _distanceTraveled; }
            set { _distanceTraveled = value; }
        }

        public AssetType type { get; }

        public SMKTrafficVehicleGraphicsDescriptor graphicsDescriptor {
            get { return _graphicsDescriptor; }
        }
        public Vector3 meshExtents {
            get { return _meshExtents; }
            set { _meshExtents = value; }
        }

        int _accelSign = 1;
        public int accelSign {
            get { return _accelSign; }
            set { _accelSign = value; }
        }

        public TransformSync transformSync { get; private set; }

        /// <summary>
        /// type is resolved first because every is* property depends on it, and vehicleCharacterId
        /// depends on _charOptions.
        /// </summary>
        public FreeRouteCharacter(Transform characterTransform, FreeRoutesInstaller.FreeRouteSettings settings)
		{
            {
                _characterTransf = characterTransform;
                _charOptions = settings.characterOptions;

                if(ObjectUtil.IsNull(type)){
                    Debug.LogError("character type not found");
                }
                
                string entityName = transform.gameObject.name;
                // Instantiated copies carry a seven-character "(Clone)" suffix, so "Car(Clone)"
                // (ten characters) becomes "Car" before the lookup. When no entry matches,
                // FirstOrDefault yields a pair with a null Value, and reading Item2 throws.
                string correctedRuntimeEntityName = entityName.EndsWith("(Clone)") ? entityName.Substring(0, entityName.Length - 7) : entityName;
                type = _charOptions.FirstOrDefault(character => character.Value.Item1 == correctedRuntimeEntityName).Value.Item2;
                
            }

            _settings = settings;
            // For the vehicle kind exactly one of the two flags ends up true: bicycle when the
            // parsed id is Bicycle, plain vehicle otherwise. Other kinds leave both false.
            if (type == AssetType.vehicle){
                _isVehicle =
                    type == AssetType.vehicle && !(vehicleCharacterId() == VehicleFactory.TrafficVehicleInfo.Id.Bicycle);
                _isBicycle =
                    type == AssetType.vehicle && vehicleCharacterId() == VehicleFactory.TrafficVehicleInfo.Id.Bicycle;
                
            }
            charConstructSettings();
            // A missing component is only logged here, not thrown.
            transformSync = gameObject.GetComponent<TransformSync>();
            if(ObjectUtil.IsNull(transformSync)){
                Debug.LogError("Null transform sync");
            }
		}

        /// <summary>
        /// Parameterless path for injection. It sets nothing, so type keeps its default value and
        /// members that read the transform or options fail while they are unset.
        /// </summary>
        [Inject]
        public FreeRouteCharacter()
        {
            
        }

        /// <summary>
        /// Each block runs only when its flag is true. Given how type and the bicycle check are
        /// set, the flags are mutually exclusive, so at most one block runs.
        /// </summary>
        void charConstructSettings(){
            if (isPedestrian){
                animator = transform.GetComponent<Animator>();
                if (ObjectUtil.IsNull(animator)) {
                    animator = transform.GetComponentInChildren<Animator>();
                    if (ObjectUtil.IsNull(animator))
                    {
                        Debug.LogError("Pedestrian with no animator");
                    }
                }
                if (ObjectUtil.IsNotNull(animator)) {
                    if (!animator.enabled) {
                        animator.enabled = true;
                    }
                    // With root motion off, the animation never moves the transform; position
                    // comes only from move.
                    animator.applyRootMotion = false;
                }
                // The wheelchair is detected by comparing names with the settings' template. Its
                // MaterialDescriptor objects are instantiated in simulation mode, as is done for
                // the ball.
                if(gameObject.name.Replace("(Clone)", "") == _settings.wheelChair.name){
                    MaterialDescriptor[] matDescriptors = gameObject.GetComponentsInChildren<MaterialDescriptor>();
                    foreach(MaterialDescriptor matDescriptor in matDescriptors){
                        
                        CreatorTemplates.Instantiate(matDescriptor.gameObject, Mode.Simulation);
                        
                    }

                }
                // Fixed half-sizes for pedestrians, whereas vehicles take their chassis renderer
                // bounds.
                meshExtents = new Vector3(0.15f, 0.75f, 0.15f);
            }

            

            if (isVehicle){
                setWheelRadius();
                // Seeds the yaw reference so the first wheel update sees only the turn made since
                // construction.
                lastYRot = eulerAngles.y;

                // Light lookup failures are logged and swallowed, leaving lightsGO unset. The
                // property block below is still created, so brake and dip shader values keep
                // working.
                try {
                    _graphicsDescriptor = transform.GetComponent<SMKTrafficVehicleGraphicsDescriptor>();

                    lightsGO = _graphicsDescriptor.DipLightPivot.GetChild(0).gameObject;
                    lightsGO.SetActive(false);
                }catch(Exception e){
                    Debug.LogError(string.Format("Error with the SMKTrafficVehicleGraphicsDescriptor DipLightPivot: \n {0}",e));
                }
                
                _block = new MaterialPropertyBlock();

                Renderer mr = graphicsDescriptor.ChasisRenderer;
                if(ObjectUtil.IsNull(mr)){
                    Debug.LogError("Vehicle mesh filter cannot be null");
                }
                meshExtents = mr.bounds.extents;
                setPivot();

                
            }
            
            if (isBall){
                setBallRadius();
                MaterialDescriptor[] matDescriptors = gameObject.GetComponentsInChildren<MaterialDescriptor>();
                foreach(MaterialDescriptor matDescriptor in matDescriptors){
                    
                    CreatorTemplates.Instantiate(matDescriptor.gameObject, Mode.Simulation);
                    
                }
                meshExtents = new Vector3(0.106f, 0.106f, 0.106f);
            }

            if (isBicycle){
                animator = transform.GetComponentInChildren<Animator>();
                if(ObjectUtil.IsNull(animator)){
                    Debug.LogError("No animator found in bicicle");
                }else{
                    animator.SetBool("StopWalking", true);
                }
               
                meshExtents = new Vector3(0.15f, 0.75f, 0.75f);
            }

            if (isLogsimVehicle)
            {
                try
                {
                    VehicleDynamics.Descriptors.Algoryx.AGXFrontForkPartsDescriptor forkPartsDescriptor = transform.GetComponentInChildren<VehicleDynamics.Descriptors.Algoryx.AGXFrontForkPartsDescriptor>();
                    List<Transform> wheels = forkPartsDescriptor.Wheels;

                    // Wheel order in the descriptor decides roles. With a side fork and three
                    // wheels, index 2 steers; with four wheels, indices 2 and 3 steer; indices 0
                    // and 1 only roll. Any other layout leaves the arrays null, so the radius read
                    // below throws and the catch marks the wheels unusable.
                    if (forkPartsDescriptor is VehicleDynamics.Descriptors.Algoryx.AGXSideForkPartsDescriptor 
                            && wheels.Count == 3)
                    {
                        // we separate the wheels that are directional from the front links ones

                        logSimVehicleDirectionWheels = new Transform[] { wheels[2] };
                        logSimVehicleForwardOnlyWheels = new Transform[] { wheels[0], wheels[1] };
                        
                    }else if(forkPartsDescriptor != null && wheels.Count == 4)
                    {
                        // we separate the wheels that are directional from the front links ones

                        logSimVehicleDirectionWheels = new Transform[] {wheels[2], wheels[3]};
                        logSimVehicleForwardOnlyWheels = new Transform[] {wheels[0] ,wheels[1]};
                    }
                    else
                    {
                        Debug.LogError("New logsim vehicle. Code the new settings to get the wheel transforms for the wheel turn animations");
                    }

                    // Each group uses one radius, taken from its first wheel's renderer
                    // half-height, for all of its wheels.
                    logSimDirWheelRadius = logSimVehicleDirectionWheels[0].GetComponent<MeshRenderer>().bounds.extents.y;
                    logSimForwardOnlyWheelRadius = logSimVehicleForwardOnlyWheels[0].GetComponent<MeshRenderer>().bounds.extents.y;

                    // Each steering wheel is re-parented under a new "YawHelper" object placed at
                    // the wheel's position under its old parent. updateWheelsMovement can then
                    // steer by rotating the helper while rolling the wheel through its own
                    // localRotation, and the two rotations don't overwrite each other.
                    yawRotHelpers = new GameObject[logSimVehicleDirectionWheels.Length];
                    int counter = 0;
                    logSimVehicleDirectionWheels.ToList().ForEach(transf =>
                    {
                        yawRotHelpers[counter] = new GameObject("YawHelper");
                        TransformUtils.AddChild(transf.parent, yawRotHelpers[counter].transform);
                        yawRotHelpers[counter].transform.position = transf.position;
                        transf.SetParent(yawRotHelpers[counter].transform);
                        counter++;
                    });
                    
                    // Inside the try, so a pivot failure also clears isWheelTransformGetOK.
                    setPivot();

                }
                catch (Exception e)
                {
                    isWheelTransformGetOK = false;
                    Debug.LogError(String.Format("error trying to get the logsim vehicle's wheel transforms for the wheel tunrn animation: \n {0}", e));
                }

                
            }
        }

        /// <summary>
        /// Pedestrians get a zero Speed parameter and a disabled animator; bicycles get
        /// StopWalking; other kinds are untouched. A pedestrian animator is re-enabled only by the
        /// constructor setup.
        /// </summary>
        public void stopAnimation(){
            if(isPedestrian){
                animator.SetFloat("Speed", 0);
                animator.enabled = false;    
            }

            if(isBicycle){
                animator.SetBool("StopWalking", true);
                
            }
        }

		/// <summary>
		/// Position is written before any animation, so the root sits at floorPosition. Wheel and
		/// ball spin use the current speed and Time.deltaTime, so each call advances them by one
		/// frame's worth at that speed.
		/// </summary>
		public void move(Vector3 floorPosition, bool isBackwards)
		{
            this.transform.position = floorPosition;
        
            switch (type) 
            {
                case AssetType.vehicle :
                    if(!isBicycle){
                        updateWheelsMovement(isBackwards);
                    }else{
                        // The bicycle's animation playback rate is proportional to speed magnitude
                        // and reaches 1 when the magnitude equals the divisor.
                        animator.speed = _characterSpeed.magnitude / 3.958407f;
                    }
                    break;
                case AssetType.pedrestrian :
                    updatePedestrianAnimation();
                    break;   
                case AssetType.ball :
                    updateBallRot();
                    break;
                case AssetType.logsimVehicle:
                    // Skipped when the logsim setup threw, since the wheel arrays may then be
                    // null.
                    if (isWheelTransformGetOK)
                    {
                        updateWheelsMovement(isBackwards);
                    }
                    break;
                default:
                    break;
            }
		}

        /// <summary>
        /// Same name lookup as the constructor, but it returns the entry's key parsed as a vehicle
        /// id. Enum.Parse throws if the key is not a name in that enum.
        /// </summary>
        VehicleFactory.TrafficVehicleInfo.Id vehicleCharacterId(){

            string entityName = transform.gameObject.name;
            string correctedRuntimeEntityName = entityName.EndsWith("(Clone)") ? entityName.Substring(0, entityName.Length - 7) : entityName;
            
            string vehicleID = _charOptions.FirstOrDefault(opt => opt.Value.Item1 == correctedRuntimeEntityName).Key;

            return (VehicleFactory.TrafficVehicleInfo.Id)Enum.Parse(typeof(VehicleFactory.TrafficVehicleInfo.Id), vehicleID);

        }

        /// <summary>
        /// Bicycles keep a zero radius here because they are animated rather than having their
        /// wheels rolled.
        /// </summary>
        public void setWheelRadius(){
            if(!isBicycle){

                    //To add cars with different wheel transform pivots, such as trucks
                    bool hasGraphicsDescriptor = ObjectUtil.IsNotNull(transform.GetComponent<SMKTrafficVehicleGraphicsDescriptor>() );

                    bool wheelsHaveSameDiameter = true;
                    List<float> wheelRadius = new List<float>();

                    if(hasGraphicsDescriptor){
                        WheelsPivotDescriptor wheelDescriptor = transform.GetComponent<WheelsPivotDescriptor>();
                        List<VehicleTextureDescriptor.MyList> wheelsList = wheelDescriptor.TransformPivots;
                        List<Transform> transfList = new List<Transform>();
                        foreach(var wheel in wheelsList){
                            wheelRadius.Add(wheel.TransformPivot.GetComponentInChildren<MeshRenderer>().bounds.extents.y);
                            transfList.Add(wheel.TransformPivot);
                        }
                        vehicleWheelTransforms = transfList.ToArray();
                        wheelRadius.ForEach(radius => {
                            if(radius != wheelRadius[0])
                            {
                                wheelsHaveSameDiameter = false;
                            }
                        });
                        
                    }

                    // Equal radii use the first value, otherwise the mean; for example, 0.30,
                    // 0.30, 0.35 and 0.35 give 0.325.
                    float avgRadius = wheelsHaveSameDiameter ? wheelRadius[0] : wheelRadius.Sum(radius => radius) / (wheelRadius.Count());

                    _wheelRadius = avgRadius;
            }

        }

        /// <summary>
        /// Angular speed in radians per second from v = ωr; 10 m/s on a 0.5 m wheel gives 20 rad/s.
        /// </summary>
        public float getVehicleWheelAngularSpeed(float vehicleLinearSpeed, float wheelRadius){
            return vehicleLinearSpeed / wheelRadius;
        }

        public void updateWheelsMovement(bool isBackwards){
            if(isVehicle){
                // Degrees to roll this frame. At 10 m/s, a 0.5 m radius and 0.02 s per frame, this
                // is 0.02 × 20 × 57.2958 ≈ 22.9 degrees.
                float wheelRotSpeed = Time.deltaTime * (_characterSpeed.magnitude / _wheelRadius) * Mathf.Rad2Deg;
                // Raw euler angles wrap at 360, so crossing it, e.g. from 359 to 1, gives −358.
                // The 60-degree check below then leaves the steering as it was.
                float yawRot = eulerAngles.y - lastYRot;
                for(int i = 0; i < vehicleWheelTransforms.Length; i++){
                    int backSignFactor = isBackwards ? -1 : 1;
                    // Spin goes on the pivot's first child, which leaves the pivot itself free for
                    // steering.
                    vehicleWheelTransforms[i].GetChild(0).localRotation *= Quaternion.Euler(wheelRotSpeed* backSignFactor, 0,0);
                    if(vehicleWheelTransforms[i].gameObject.name.Contains("FL") || vehicleWheelTransforms[i].gameObject.name.Contains("FR")){
                        // Steering exaggerates the frame's yaw change tenfold and applies it only
                        // while the result stays under 60 degrees, i.e. a turn of less than 6
                        // degrees per frame. Larger jumps keep the previous wheel angle.
                        if(Mathf.Abs(yawRot*10) < 60){
                            vehicleWheelTransforms[i].rotation = transform.rotation * Quaternion.Euler(0,yawRot*10,0);
                        }
                    }
                }
                // Stored so the next call measures its yaw difference from this frame.
                lastYRot = eulerAngles.y;
            }else if(isLogsimVehicle){

                int backSignFactor = isBackwards ? -1 : 1;

                for (int i = 0; i < logSimVehicleForwardOnlyWheels.Length; i++)
                {
                    float wheelRotSpeed = Time.deltaTime * (_characterSpeed.magnitude / logSimForwardOnlyWheelRadius) * Mathf.Rad2Deg;
                    logSimVehicleForwardOnlyWheels[i].localRotation *= Quaternion.Euler(wheelRotSpeed * backSignFactor, 0, 0);
                }

                for (int i = 0; i < logSimVehicleDirectionWheels.Length; i++)
                {
                    float wheelRotSpeed = Time.deltaTime * (_characterSpeed.magnitude / logSimDirWheelRadius) * Mathf.Rad2Deg;
                    float yawRot = eulerAngles.y - lastYRot;
                    logSimVehicleDirectionWheels[i].localRotation *= Quaternion.Euler(wheelRotSpeed * backSignFactor, 0, 0);
                    // Steering rotates the YawHelper parent created during setup. Its yaw sign is
                    // opposite to the plain vehicle branch, and there is no 60-degree limit.
                    logSimVehicleDirectionWheels[i].parent.rotation = transform.rotation * Quaternion.Euler(0, -yawRot*10, 0);
                }
                lastYRot = eulerAngles.y;

            }
        }

        /// <summary>
        /// Only vehicles create _block, so other kinds log and return. The renderer's current block
        /// is read before writing, so values already set on it, such as the brake value, are kept;
        /// the dip value is 8 when on and 0 when off.
        /// </summary>
        public void setLights(bool value){
            if(_block == null){
                Debug.LogError("MaterialPropertyBlock cannot be null");
                return;
            }
            lightsGO?.SetActive(value);
            if (value){
                _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
                _block.SetFloat(posDipsShaderProperty, 8);
                _graphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
                
            }else{
                _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
                _block.SetFloat(posDipsShaderProperty, 0);
                _graphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
                
            }
        }

        /// <summary>
        /// Brake lights use the same read-modify-write on the chassis block. For kinds without a
        /// block, the call does nothing.
        /// </summary>
        public void brakingLightsOn(){
            if (_block != null){
                _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
                _block.SetFloat(brakesShaderProperty, 8);
                _graphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
            }
        }
        public void brakingLightsOff(){
            if (_block != null){
                _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_block);
                _block.SetFloat(brakesShaderProperty, 0f);
                _graphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
            }   
        }

        /// <summary>
        /// Returns speed in km/h rounded to one decimal, but snaps values strictly between the
        /// bounds to the nearer one, with the rounded midpoint itself going to lower. With 5 and 22
        /// the midpoint is 13.5: 3 m/s (10.8 km/h) returns 5, 4 m/s (14.4) returns 22, and 1 m/s
        /// (3.6) is returned unchanged. Decimal arithmetic keeps the comparisons on exact
        /// one-decimal values.
        /// </summary>
        float avoidAnimTransitionSpeed(float lowerValueInKmh, float upperValueInKmh){
            decimal characterSpeedInKmh = decimal.Round((decimal)_characterSpeed.magnitude * 3.6M,1);
            decimal roundedMidSpeed = decimal.Round((decimal)(lowerValueInKmh + upperValueInKmh)/2, 1);
            if(characterSpeedInKmh > (decimal)lowerValueInKmh && characterSpeedInKmh < (decimal)upperValueInKmh){
                return (float) (characterSpeedInKmh >= (decimal)lowerValueInKmh && characterSpeedInKmh <= roundedMidSpeed ? (decimal)lowerValueInKmh : (decimal)upperValueInKmh);
            }
            else{
                return (float)characterSpeedInKmh;
            }  
                
        }

        void updatePedestrianAnimation()
        {
            animator.SetFloat("Speed", avoidAnimTransitionSpeed(5f,22f));

            if(gameObject.name.Replace("(Clone)", "") == _settings.wheelChair.name){
            // The wheelchair's playback rate follows speed in km/h; for example, 1 m/s plays at
            // 3.6 times normal.
            animator.speed = _characterSpeed.magnitude * 3.6f;
            }
        }

        /// <summary>
        /// Rolls the first child about its own right axis, through its renderer's bounds centre, by
        /// dt × v / r in degrees, the same formula the wheels use.
        /// </summary>
        void updateBallRot(){ 
            float ballRotationSpeed = Time.deltaTime * (_characterSpeed.magnitude/_ballRadius) * Mathf.Rad2Deg;
            Transform ball = transform.GetChild(0);
            Vector3 ballCenter = ball.GetComponent<MeshRenderer>().bounds.center;
            ball.RotateAround(ballCenter, ball.right, ballRotationSpeed);
        }
        /// <summary>
        /// The radius is the half-height of the first renderer found under the first child.
        /// </summary>
        void setBallRadius(){
            MeshRenderer ballRenderer = transform.GetChild(0).GetComponentInChildren<MeshRenderer>();
            _ballRadius = ballRenderer.bounds.extents.y;
        }

        /// <summary>
        /// Empty; the per-frame updates in this class run from move, not from Tick.
        /// </summary>
        public void Tick(){

        }

        /// <summary>
        /// Shifts the root's origin by PivotZTranslation along the back-wheel parent's local Z
        /// while its children stay put in world space. The children are detached, the root is
        /// parented to that wheel's parent, shifted, unparented, and the children are reattached.
        /// Later writes in move then place this shifted origin at the floor position.
        /// </summary>
        void setPivot(){
            if(isVehicle){
                WheelsPivotDescriptor wheelDescriptor = transform.GetComponent<WheelsPivotDescriptor>();
                // The back wheel's z within its parent plus that parent's own z; for example, −1.2
                // and 0.1 give −1.1.
                PivotZTranslation = wheelDescriptor.BackWheels[0].localPosition.z + wheelDescriptor.BackWheels[0].parent.localPosition.z;
                Vector3 pivotCorrectionDisplacement = new Vector3(0,0,PivotZTranslation);

                List<Transform> childrenList = new List<Transform>();
                foreach (Transform child in _characterTransf)
                {
                    childrenList.Add(child);
                }

                _characterTransf.DetachChildren();
                _characterTransf.SetParent(wheelDescriptor.BackWheels[0].parent);
                _characterTransf.localPosition += pivotCorrectionDisplacement;
                
                _characterTransf.parent = null;

                foreach (Transform child in childrenList)
                {
                    child.SetParent(_characterTransf);
                }
            }else if(isLogsimVehicle){

                VehicleDynamics.Descriptors.Algoryx.AGXFrontForkPartsDescriptor forkPartsDescriptor = transform.GetComponentInChildren<VehicleDynamics.Descriptors.Algoryx.AGXFrontForkPartsDescriptor>();
                List<Transform> wheels = forkPartsDescriptor.Wheels;

                List<Transform> sortedBackWheels = new List<Transform>();

                
                if (forkPartsDescriptor is VehicleDynamics.Descriptors.Algoryx.AGXSideForkPartsDescriptor
                        && wheels.Count == 3)
                {
                    // The rearmost wheel is the one with the lowest local z. With four wheels the
                    // two lowest are kept, but only the first sets the offset. If neither layout
                    // matches, the list stays empty and indexing it throws, which the setup's
                    // catch records.
                    sortedBackWheels.Add(wheels.OrderBy(wheel => wheel.localPosition.z).FirstOrDefault());
                    PivotZTranslation = sortedBackWheels[0].localPosition.z + sortedBackWheels[0].parent.localPosition.z;

                }else if (forkPartsDescriptor != null && wheels.Count == 4)
                {
                    sortedBackWheels = wheels.OrderBy(wheel => wheel.localPosition.z).Take(2).ToList();
                    PivotZTranslation = sortedBackWheels[0].localPosition.z + sortedBackWheels[0].parent.localPosition.z;
                }

                Vector3 pivotCorrectionDisplacement = new Vector3(0, 0, PivotZTranslation);

                List<Transform> childrenList = new List<Transform>();
                foreach (Transform child in _characterTransf)
                {
                    childrenList.Add(child);
                }

                _characterTransf.DetachChildren();
                _characterTransf.SetParent(sortedBackWheels[0].parent);
                _characterTransf.localPosition += pivotCorrectionDisplacement;

                _characterTransf.parent = null;

                foreach (Transform child in childrenList)
                {
                    child.SetParent(_characterTransf);
                }
            }else{

                Debug.LogError("New logsim vehicle. Code the new settings to get the wheel transforms for the pivot set");
            }

            
            
        }


    }
}

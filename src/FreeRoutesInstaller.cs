/*
 * Builds, at Start, the catalogue of characters that a free route can use, and binds the
 * free-route managers and factories that fit the current simulation mode. The injected
 * FreeRouteSettings carries the prefabs and entity lists. fillRouteCharacterOptions reads them and
 * writes the resulting name-to-asset map back into that same settings object, so any other holder
 * of the instance sees the map once Start has run. InstallBindings picks its bindings by the
 * static SMKMonoInstaller.SimMode and adds the node factory in every mode.
 */
using RouteCreator;
using TellaDor;
using System;
using System.Collections.Generic;
using Zenject;

using TellaDor.Services.TrainingManager;
using TellaDor.Services;
using UnityEngine;

public class FreeRoutesInstaller : SMKMonoInstaller
{
    /// <summary>
    /// Supplied by the container. FreeRoutesSettingsInstaller binds this instance, so its
    /// nodeDefaultSettings and nodeSprites come from the same object.
    /// </summary>
    [Inject]
    FreeRouteSettings _settings;

    /// <summary>
    /// Fills the object of behaviours previously to object instantiation in game
    /// </summary>
    private void fillRouteCharacterOptions()
    {
        if (ObjectUtil.IsNotNull(_settings))
        {
            // Each call replaces any previous dictionary with a new one, so running this again
            // does not make Dictionary.Add throw on keys that already exist.
            _settings.characterOptions = new Dictionary<string, Tuple<string, RouteCreator.AssetType>>();

            foreach (TrafficVehiclePieceCollection trafficVehicle in _settings.vehicleEntities.trafficVehicles)
            {
                // Pedestrian, bicycle and the two vehicle ids tested below are left out of the
                // vehicle options even when their data is complete. Every other traffic vehicle is
                // keyed by the name of its Id.
                bool isPedestrian = (trafficVehicle.Id == VehicleFactory.TrafficVehicleInfo.Id.Pedestrian);
                bool isBike = (trafficVehicle.Id == VehicleFactory.TrafficVehicleInfo.Id.BicycleExclusive);
                bool isTwoPlated = (trafficVehicle.Id == VehicleFactory.TrafficVehicleInfo.Id.AutomobileDumper || trafficVehicle.Id == VehicleFactory.TrafficVehicleInfo.Id.Mixta3Cx);
                // An entry with missing data is logged and skipped, and the loop goes on with the
                // next vehicle.
                if (ObjectUtil.IsNotNull(trafficVehicle.Id) && ObjectUtil.IsNotNull(trafficVehicle.Model3DPrefab.assetNameInBundle))
                {
                    if (!isPedestrian && !isBike && !isTwoPlated)
                        _settings.characterOptions.Add(trafficVehicle.Id.ToString(), new Tuple<string, RouteCreator.AssetType>(trafficVehicle.Model3DPrefab.assetNameInBundle, RouteCreator.AssetType.vehicle));
                }
                else
                {
                    Debug.LogError("Missing info in the TrafficVehicleFactoryService free route settings");
                }
            }

            // Numbers the "PedestrianN" keys. It carries on into the logsim pedestrians below, so
            // their keys stay distinct from these.
            int pedestriansCounter = 0;
            foreach (GameObject pedestrian in _settings.pedestrianEntities)
            {
                if (ObjectUtil.IsNotNull(pedestrian))
                {
                    _settings.characterOptions.Add("Pedestrian" + pedestriansCounter, new Tuple<string, RouteCreator.AssetType>(pedestrian.name, RouteCreator.AssetType.pedrestrian));
                }
                else
                {
                    Debug.LogError("Missing info in the SMKTrafficPedestrianGraphicsDescriptor free route settings");
                }
                // The counter goes up even for null entries, so each key matches its list index.
                // For [a, null, b] the keys are Pedestrian0 and Pedestrian2, and the counter ends
                // at 3.
                pedestriansCounter++;
            }

            if (ObjectUtil.IsNotNull(_settings.ball))
            {
                _settings.characterOptions.Add("Ball", new Tuple<string, RouteCreator.AssetType>(_settings.ball.name, RouteCreator.AssetType.ball));
            }

            // Child and wheelChair are read without a null check, so both must be set in the
            // settings, unlike the optional ball and forklifts.
            _settings.characterOptions.Add("Child", new Tuple<string, RouteCreator.AssetType>(_settings.child.name, RouteCreator.AssetType.pedrestrian));
            _settings.characterOptions.Add("WheelChair", new Tuple<string, RouteCreator.AssetType>(_settings.wheelChair.name, RouteCreator.AssetType.pedrestrian));

            if (ObjectUtil.IsNotNull(_settings.forkliftToyota))
                _settings.characterOptions.Add("Toyota8FG", new Tuple<string, RouteCreator.AssetType>(_settings.forkliftToyota.name, RouteCreator.AssetType.logsimVehicle));

            if (ObjectUtil.IsNotNull(_settings.forkLiftStill))
                _settings.characterOptions.Add("StillFMX20", new Tuple<string, RouteCreator.AssetType>(_settings.forkLiftStill.name, RouteCreator.AssetType.logsimVehicle));

            if(_settings.logsimPedestrian1 != null)
            {
                // Continues the earlier numbering. With three pedestrianEntities this key becomes
                // Pedestrian3, and the second logsim pedestrian becomes Pedestrian4.
                _settings.characterOptions.Add("Pedestrian" + pedestriansCounter, new Tuple<string, AssetType>(_settings.logsimPedestrian1.name, AssetType.pedrestrian));
                pedestriansCounter++;
            }

            if (_settings.logsimPedestrian2 != null)
            {
                _settings.characterOptions.Add("Pedestrian" + pedestriansCounter, new Tuple<string, AssetType>(_settings.logsimPedestrian2.name, AssetType.pedrestrian));
                pedestriansCounter++;
            }
        }
        else
        {
            Debug.LogError("Installers settings cannot be null. Check for previous errors in the installer chain that can lead to this error.");
        }
    }

    public override void Start()
    {
        base.Start();
        // Runs after base.Start, once _settings has been injected. Code that reads
        // characterOptions before this point sees the field's previous value.
        fillRouteCharacterOptions();
    }

    /// <summary>
    /// Injects objects and instances
    /// </summary>
    public override void InstallBindings()
    {
        // Selects which free-route objects exist. The template editor gets the editing manager and
        // its factories, instructor mode gets no bindings of its own, and every other mode gets
        // the runtime manager.
        switch (SMKMonoInstaller.SimMode)
        {
            case SMKMonoInstaller.SimModes.TRAINING_MANAGER_EDITOR:
                // A single instance, loaded from the Resources prefab and bound to the class and
                // all its interfaces, so callers can ask for any of them.
                Container.BindAllInterfacesAndSelf<TrainingManagerEditorFreeRouteManager>().To<TrainingManagerEditorFreeRouteManager>().FromPrefabResource("Prefabs/tm_freeRouteManager").AsSingle();
                Container.BindFactory<FreeRouteLineRenderer, FreeRouteLineRenderer.FreeRouteLineRendererFactory>().FromPrefab(_settings.freeRouteLineRenderer).UnderTransformGroup("FreeRouteLineRenderers");
                Container.BindFactory<Vector3, FreeRouteController, FreeRouteController.FreeRouteFactory>();
                Container.BindFactory<EditFreeRoutesCanvas, EditFreeRoutesCanvas.EditFreeRouteCanvasFactory>().FromPrefab(_settings.editFreeRoutesCanvas);
                // Registers FreeRouteCharacter as an ITickable. With no scope call, Zenject
                // creates a new instance each time this binding is resolved.
                Container.Bind<ITickable>().To<FreeRouteCharacter>();
                break;
            case SMKMonoInstaller.SimModes.INSTRUCTOR:
                break;

            default:
                Container.Bind<FreeRouteRuntimeManager>().FromPrefab(_settings.freeRoutesRuntimeManager).AsSingle();
                break;
        }

        // Bound in every mode, including instructor. Each node is built from a position and two
        // int arguments and is parented under a "FreeRouteNodes" group.
        Container.BindFactory<Vector3, int, int, FreeRouteNode, FreeRouteNode.NodeFactory>().FromPrefab(_settings.freeRouteNodePrefab).UnderTransformGroup("FreeRouteNodes");

    }


    /// <summary>
    /// Serialised configuration that is edited in the inspector. FreeRoutesSettingsInstaller holds
    /// one instance of it and binds it.
    /// </summary>
    [Serializable]
    public class FreeRouteSettings
    {
        [Header("Prefabs")]
        public GameObject freeRouteLineRenderer;
        public GameObject freeRouteNodePrefab;
        public GameObject freeRoutesRuntimeManager;
        public GameObject editFreeRoutesCanvas;

        [Header("Entities")]
        public TrafficVehicleFactoryService vehicleEntities;
        public List<GameObject> pedestrianEntities;
        public GameObject ball;
        public GameObject child;
        public GameObject wheelChair;

        [Header("LogSimEntities")]
        public GameObject forkliftToyota;
        public GameObject forkLiftStill;
        public GameObject logsimPedestrian1;
        public GameObject logsimPedestrian2;

        [Header("Route default settings on node creation")]
        public RouteDefaultSettings routeDefaultSettings;

        [Header("Node default settings on node creation")]
        public NodeDefaultSettings nodeDefaultSettings;

        [Header("Node sprites")]
        public NodeSprites nodeSprites;

        /// <summary>
        /// Filled at runtime rather than in the inspector. The key is the option name (a vehicle
        /// Id, PedestrianN, Ball, Child and so on), and the value is the asset name paired with its
        /// AssetType.
        /// </summary>
        [HideInInspector]
        public Dictionary<string, Tuple<string, RouteCreator.AssetType>> characterOptions;

    }
}

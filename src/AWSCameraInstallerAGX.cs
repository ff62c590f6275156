/*
 * Registers camera bindings in the Zenject container: a logic-camera factory, three camera
 * template prefabs, a camera service chosen by simulation mode, a pivot handler and the camera
 * system. The camera settings arrays come from the inspector-assigned asset, or from a Resources
 * asset when the product model names one. The whole installer does nothing when the product key is
 * "TM".
 */
using System;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using Zenject;

public class AWSCameraInstallerAGX : JALTALORMonoInstaller
{
    [Serializable]
    public class InstallSettings
    {
        public enum InstallMode
        {
            Standard = 0,
            Debug = 1,
        }

        public InstallMode mode;
        public GameObject debugCameraService;
    }

    public InstallSettings installSettings;
    public VehicleCameraSettings cameraSettings;
    public GameObject cameraService;
    public GameObject piCameraService;
    public GameObject replayCameraService;

    [Space]
    public GameObject logicCameraTemplate;
    public GameObject environmentCameraTemplate;
    public GameObject globalCameraTemplate;

    [Space]
    public Shader FogShader;

    public override void InstallBindings()
    {

        if(Configuration.ProductModel.ProductKey == "TM")
        {
            return;
        }

        Container.BindIFactory<LogicCameraSetting, CamParams, ILogicCamera>().FromFactory<LogicCameraFactory>();

        // The logic template has no id and is injected only into IFactory<LogicCameraSetting,
        // ILogicCamera>. The other two templates are told apart by id strings, which consumers
        // must match exactly.
        Container.BindInstance<GameObject>(logicCameraTemplate).WhenInjectedInto<IFactory<LogicCameraSetting, ILogicCamera>>();
        Container.BindInstance<GameObject>(environmentCameraTemplate).WithId("environmentCameraTemplate");
        Container.BindInstance<GameObject>(globalCameraTemplate).WithId("globalCameraTemplate");

        InstallCameraService();
        // AsSingle on the same concrete type gives both bindings one shared PivotHandler, so the
        // container can dispose it.
        Container.Bind<PivotHandler>().AsSingle();
        Container.Bind<IDisposable>().To<PivotHandler>().AsSingle();

        
        Container.Bind<IAWSCameraSystem>().To<AWSCameraSystem>().AsSingle();

        var cameraSettingsLoad = Configuration.ProductModel.CameraSettings;

        // The early return keeps the settings arrays from being bound a second time below.
        if (string.IsNullOrEmpty(cameraSettingsLoad))
        {
            Container.BindInstance<LogicCameraSetting[]>(cameraSettings.CameraSettings.ToArray());
            Container.BindInstance<AbstractCameraBehaviourData[]>(cameraSettings.BehaviourData.ToArray());
            return;
        }

        // Resources.Load gives null when nothing is at the path, and the as cast gives null for
        // another asset type; either way the next line throws.
        var vehicleCameraSettingsLoaded = Resources.Load<ScriptableObject>(cameraSettingsLoad) as VehicleCameraSettings;

        Container.BindInstance<LogicCameraSetting[]>(vehicleCameraSettingsLoaded.CameraSettings.ToArray());
        Container.BindInstance<AbstractCameraBehaviourData[]>(vehicleCameraSettingsLoaded.BehaviourData.ToArray());

    }

    private void InstallCameraService()
    {
        // Instructor mode takes precedence over replay mode, which takes precedence over
        // installSettings.mode, because each branch returns after binding. Within a branch, one
        // prefab instance serves every interface.
        if (SimMode.IsInstructorMode())
        {
            Container.Bind<IAWSCameraService>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
            Container.Bind<IAWSPIPOCameraService>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
            Container.Bind<ISceneService>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
            Container.Bind<IDisposable>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();

            return;
        }

        if (SimMode.IsReplayMode())
        {
            Container.Bind<IAWSCameraService>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
            Container.Bind<IAWSPIPOCameraService>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
            Container.Bind<ISceneService>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
            Container.Bind<IDisposable>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();

            return;
        }

        if (installSettings.mode == InstallSettings.InstallMode.Standard)
        {
            Container.BindAllInterfaces<AWSCameraService>().To<AWSCameraService>().FromPrefab(cameraService).AsSingle();
            return;
        }

        // Debug mode binds only IAWSCameraService and ISceneService.
        Container.Bind<IAWSCameraService>().To<DebugCameraServiceAGX>().FromPrefab(installSettings.debugCameraService).AsSingle();
        Container.Bind<ISceneService>().To<DebugCameraServiceAGX>().FromPrefab(installSettings.debugCameraService).AsSingle();

    }
}

/*
 * Builds dependency-injection containers the way the product and camera installers expect, checks
 * which services they bind for each product name and simulation mode, then drives the navigation
 * panel through a scripted Simulation. Container resets the engine loop and writes the static
 * SimMode before anything is installed, so each installer in a test reads the mode chosen for it.
 * ProductBindings and Navigation set SimMode back to SIMULATION themselves. Install puts the
 * installer on a fresh GameObject, lets the caller fill its fields, then injects it and installs
 * its bindings, always in that order.
 */
using System;
using System.Linq;
using MojoSharp.SmartObjects;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Algoryx;
using TellaDor.Services.Algoryx.Plugins;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Orchestrator.Plugins.AlgorixPlugin;
using TellaDor.Services.TrainingManager;
using TellaDor.Vehicles;
using Tellador.DynamicObject.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Xunit;
using Zenject;
using Modes = SMKMonoInstaller.SimModes;

namespace TellaDor.Tests
{
    public class ProductsAndNavigationTests
    {
        /// <summary>
        /// Resetting first clears objects left by an earlier container. The product name is the
        /// configuration value the tests vary, while Country stays "ES".
        /// </summary>
        private static DiContainer Container(string product, Modes mode)
        {
            EngineLoop.Reset();
            SMKMonoInstaller.SimMode = mode;
            var container = new DiContainer();
            container.BindInstance<IConfiguration>(new ConfigurationFromFile { Product = product, Country = "ES" });
            container.Bind<IVehicleService>().To<VehicleService>().AsSingle();
            return container;
        }

        /// <summary>
        /// setUp runs before Inject and InstallBindings, so any fields it assigns are already in
        /// place when the installer is injected and installs. With a null setUp the installer keeps
        /// its defaults.
        /// </summary>
        private static T Install<T>(DiContainer container, Action<T> setUp = null) where T : MonoInstaller
        {
            var installer = new GameObject(typeof(T).Name).AddComponent<T>();
            setUp?.Invoke(installer);
            container.Inject(installer);
            installer.InstallBindings();
            return installer;
        }

        /// <summary>
        /// Fills each prefab and template field of the camera installer with bare GameObjects. mode
        /// defaults to the enum's zero value. The single "Cabin" setting with a field of view of 70
        /// is what the standard-mode assertions expect back.
        /// </summary>
        private static void CameraInstaller(AWSCameraInstallerAGX installer, AWSCameraInstallerAGX.InstallSettings.InstallMode mode = default)
        {
            // Each prefab is an empty GameObject carrying one component of type T, so the
            // installer finds a component of the expected type on it.
            GameObject Prefab<T>(string name) => new GameObject(name, typeof(T));
            installer.installSettings = new AWSCameraInstallerAGX.InstallSettings { mode = mode, debugCameraService = Prefab<DebugCameraServiceAGX>("Debug") };
            installer.cameraService = Prefab<AWSCameraService>("Cameras");
            installer.piCameraService = Prefab<AWSPIPOCameraService>("PIPO");
            installer.replayCameraService = Prefab<AWSReplayCameraService>("Replay");
            installer.logicCameraTemplate = new GameObject("LogicCamera");
            installer.environmentCameraTemplate = Prefab<Camera>("EnvironmentCamera");
            installer.globalCameraTemplate = Prefab<Camera>("GlobalCamera");
            installer.cameraSettings = ScriptableObject.CreateInstance<VehicleCameraSettings>();
            installer.cameraSettings.CameraSettings.Add(new LogicCameraSetting { Name = "Cabin", Position = new Vector3(0, 2, 0), FieldOfView = 70 });
        }

        [Fact]
        public void CameraBindings()
        {
            // With product "TM" the installer binds no camera service, so ResolveAll yields an
            // empty list.
            var tm = Container("TM", Modes.SIMULATION);
            Install<AWSCameraInstallerAGX>(tm, i => CameraInstaller(i));
            Assert.Empty(tm.ResolveAll<IAWSCameraService>());

            // In instructor and replay modes, one instance serves the camera, picture-in-picture
            // and scene interfaces, and it is also registered as disposable.
            foreach (var (mode, type) in new[] { (Modes.INSTRUCTOR, typeof(AWSPIPOCameraService)), (Modes.REPLAY, typeof(AWSReplayCameraService)) })
            {
                var container = Container("LOGSIM", mode);
                Install<AWSCameraInstallerAGX>(container, i => CameraInstaller(i));
                var service = container.Resolve<IAWSCameraService>();
                Assert.IsType(type, service);
                Assert.Same(service, container.Resolve<IAWSPIPOCameraService>());
                Assert.Same(service, container.Resolve<ISceneService>());
                Assert.Contains((IDisposable)service, container.ResolveAll<IDisposable>());
            }

            // The standard service builds its main logic camera from the settings entry: a "Cabin"
            // camera under a "CameraPivot" parent, and clones of the global and environment
            // templates in that order. Every clone gets the entry's field of view of 70.
            var standard = Container("LOGSIM", Modes.SIMULATION);
            Install<AWSCameraInstallerAGX>(standard, i => CameraInstaller(i));
            var cameras = standard.Resolve<IAWSCameraService>();
            Assert.IsType<AWSCameraService>(cameras);
            Assert.Same(cameras, standard.Resolve<ISceneService>());
            var main = cameras.MainLogicCamera;
            Assert.Equal("Cabin", main.CameraGameObject.name);
            Assert.Equal("CameraPivot", main.CameraGameObject.transform.parent.name);
            Assert.Equal(new[] { "GlobalCamera(Clone)", "EnvironmentCamera(Clone)" }, main.EnvironmentCameras.Select(c => c.name));
            Assert.All(main.EnvironmentCameras, c => Assert.Equal(70f, c.fieldOfView));

            // In debug mode, product TRUCK loads its settings from the resource registered at
            // "Cameras/TruckCameraSettings". The main camera is therefore named after its "Mirror"
            // entry instead of the installer's "Cabin" one. The debug service is the scene
            // service, and a PivotHandler is the one disposable.
            var debug = Container("TRUCK", Modes.SIMULATION);
            var loaded = ScriptableObject.CreateInstance<VehicleCameraSettings>();
            loaded.CameraSettings.Add(new LogicCameraSetting { Name = "Mirror" });
            Resources.Add("Cameras/TruckCameraSettings", loaded);
            Install<AWSCameraInstallerAGX>(debug, i => CameraInstaller(i, AWSCameraInstallerAGX.InstallSettings.InstallMode.Debug));
            Assert.IsType<DebugCameraServiceAGX>(debug.Resolve<ISceneService>());
            Assert.Equal("Mirror", debug.Resolve<IAWSCameraService>().MainLogicCamera.CameraGameObject.name);
            Assert.IsType<PivotHandler>(Assert.Single(debug.ResolveAll<IDisposable>()));
        }

        [Fact]
        public void ProductBindings()
        {
            // LOGSIM in simulation mode binds two scene services, so resolving a single one throws
            // a ZenjectException instead of picking one.
            var logsim = Container("LOGSIM", Modes.SIMULATION);
            Install<LogSimProductInstaller>(logsim);
            Assert.Equal(2, logsim.ResolveAll<ISceneService>().Count);
            Assert.Throws<ZenjectException>(() => logsim.Resolve<ISceneService>());
            // The dynamic objects manager is a named component. It also appears among the scene
            // object managers, next to a static objects manager.
            var dynamicObjects = logsim.Resolve<IDynamicObjectsManager>();
            Assert.Equal("AGXDynamicObjectsManager", ((AGXDynamicObjectsManager)dynamicObjects).name);
            Assert.Contains(dynamicObjects, logsim.ResolveAll<ISceneObjectsManager>().Cast<object>());
            Assert.Contains(logsim.ResolveAll<ISceneObjectsManager>(), m => m is AGXStaticObjectsManager);
            // Both cargo modules sit under a "CargoModules" parent, and the second is the
            // distance-checking translation check. The collision plugin and the enabler plugin are
            // each one instance bound under two interfaces.
            var modules = logsim.ResolveAll<ICargoModule>();
            Assert.Equal(2, modules.Count);
            Assert.All(modules, m => Assert.Equal("CargoModules", ((Component)m).transform.parent.name));
            Assert.Same(logsim.Resolve<CargoIsTranslatedCheckingDistance>(), modules[1]);
            Assert.Same(logsim.Resolve<ICargoCollisionPlugin>(), logsim.Resolve<IAlgoryxCollisionPlugin>());
            Assert.Same(logsim.Resolve<IOrchestratorPlugin>(), logsim.Resolve<IAlgorixEnablerPlugin>());

            // Nothing calls Initialize on a bare container, so each initializable is run by hand.
            // Only after that is the physics manager's Simulation set.
            foreach (var initializable in logsim.ResolveAll<IInitializable>())
                initializable.Initialize();
            Assert.NotNull(logsim.Resolve<AlgoryxNetworkPhysicsManager>().Simulation);

            IUserVehicle created = null;
            // The factory takes an id and a callback. For id 3, the callback receives the same
            // vehicle the factory returns, and its model is named "UserVehicle_3".
            var vehicle = logsim.Resolve<IFactory<int, Action<IUserVehicle>, IUserVehicle>>().Create(3, v => created = v);
            Assert.Same(vehicle, created);
            Assert.Equal("UserVehicle_3", vehicle.Model3D.name);

            // In training-manager editor mode, LOGSIM binds no orchestrator plugin. TM binds
            // exactly one simulation plugin and one collisions scene service.
            var editor = Container("LOGSIM", Modes.TRAINING_MANAGER_EDITOR);
            Install<LogSimProductInstaller>(editor);
            Assert.Empty(editor.ResolveAll<IOrchestratorPlugin>());
            var tm = Container("TM", Modes.TRAINING_MANAGER_EDITOR);
            Install<TrainingManagerProductInstaller>(tm);
            Assert.IsType<AlgoryxSimulationPlugin>(tm.Resolve<IOrchestratorPlugin>());
            Assert.IsType<AlgoryxCollisionsService>(tm.Resolve<ISceneService>());
            // SimMode is static, so it is restored here for tests that run afterwards.
            SMKMonoInstaller.SimMode = Modes.SIMULATION;
        }

        [Fact]
        public void Navigation()
        {
            // Set before the Simulation is built, so its installers see simulation mode.
            SMKMonoInstaller.SimMode = Modes.SIMULATION;
            using var sim = new Simulation();
            ((ConfigurationFromFile)sim.Resolve<IConfiguration>()).Product = "LOGSIM";
            Install<AWSCameraInstallerAGX>(sim.Container, i => CameraInstaller(i));
            // The Player-tagged truck becomes the main vehicle, and moving it changes what the
            // navigation shows.
            var vehicle = new SimulatedVehicle(new GameObject("Truck") { tag = "Player" });
            sim.Resolve<VehicleService>().SetMainVehicle(vehicle);
            // The goal is a 4 m cube trigger centred at (10, 0, 20). It is registered with the
            // scene service so a script can name it "Goal".
            var goal = new GameObject("Goal", typeof(SmartTrigger), typeof(BoxCollider));
            goal.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
            goal.transform.position = new Vector3(10, 0, 20);
            sim.Resolve<TrainingManagerSceneService>().AddSmartObject(goal.GetComponent<SmartTrigger>());

            // The panel's display parts are assigned by hand: a 1920 by 1080 overlay, the arrow
            // and the distance text. The HUD screen that parents the panel is then injected from
            // the simulation's container.
            var panel = new GameObject("Navigation", typeof(HCOM_IG_NavigationSystem), typeof(HDES_IG_NavigationSystem));
            var parts = panel.GetComponent<HDES_IG_NavigationSystem>();
            parts.overlayCanvas = new GameObject("Overlay", typeof(RectTransform)).GetComponent<RectTransform>();
            parts.overlayCanvas.rect = new Rect(0, 0, 1920, 1080);
            parts.arrowSpriteRectTransform = new GameObject("Arrow", typeof(RectTransform)).GetComponent<RectTransform>();
            parts.distanceText = new GameObject("Distance", typeof(Text)).GetComponent<Text>();
            var hud = new GameObject("HUD", typeof(HUDScreen));
            panel.transform.SetParent(hud.transform);
            sim.Container.Inject(hud.GetComponent<HUDScreen>());
            var navigation = panel.GetComponent<HCOM_IG_NavigationSystem>();
            // The component stays disabled until a script starts navigation.
            Assert.False(navigation.enabled);

            sim.RunScript("Navigation.Start(\"Goal\");");
            sim.Frame();
            Assert.True(navigation.enabled && parts.arrowSpriteRectTransform.gameObject.activeSelf);
            // With the truck at the origin, the distance to the goal's centre is sqrt(10² + 20²) ≈
            // 22.36, shown in whole metres as "22 m".
            Assert.Equal("22 m", parts.distanceText.text);
            Assert.InRange(parts.arrowSpriteRectTransform.eulerAngles.z, 180f, 350f);

            // (9, 0, 19) lies inside the cube, which spans 8 to 12 on x and 18 to 22 on z.
            // Reaching the trigger switches the component off and hides both the arrow and the
            // distance.
            vehicle.Model3D.transform.position = new Vector3(9, 0, 19);
            sim.Frame();
            Assert.False(navigation.enabled || parts.arrowSpriteRectTransform.gameObject.activeSelf || parts.distanceText.gameObject.activeSelf);

            // The cameras ride with the vehicle: a goal straight ahead of it points the arrow up.
            vehicle.Model3D.transform.position = new Vector3(10, 0, -30);
            sim.RunScript("Navigation.Start(\"Goal\");");
            sim.Frame();
            // Adding 180, taking the remainder and subtracting 180 maps the angle into -180..180,
            // so 359° becomes -1°. The result must equal 0 to one decimal place.
            Assert.Equal(0f, (parts.arrowSpriteRectTransform.eulerAngles.z + 180f) % 360f - 180f, 1);
            Assert.True(navigation.enabled);
            // Stop takes effect within the script run, with no extra frame needed.
            sim.RunScript("Navigation.Stop();");
            Assert.False(navigation.enabled || parts.arrowSpriteRectTransform.gameObject.activeSelf);

            // A goal without a smart trigger is reported, and the arrow still leads to it.
            sim.Resolve<TrainingManagerSceneService>().AddSmartObject(new GameObject("Depot", typeof(SmartObject)).GetComponent<SmartObject>());
            // The error arrives through the Simulation's log handler, which files Error messages
            // apart from ordinary logs.
            sim.RunScript("Navigation.Start(\"Depot\");");
            sim.Frame();
            Assert.True(navigation.enabled);
            Assert.Contains(sim.Errors, e => e.Contains("SmartTrigger component not found"));
        }
    }
}

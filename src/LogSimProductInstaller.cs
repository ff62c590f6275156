/*
 * Binds the AGX simulation plugin, the collision service with its cargo collision plugin, the
 * dynamic and static scene-object managers, two cargo modules, a network physics manager and a
 * user-vehicle factory. Concrete types bound to several interfaces with AsSingle share one
 * instance per type. FromGameObject bindings put their component on a new GameObject, some named
 * and grouped under a "CargoModules" transform.
 */
using TellaDor.Services;
using TellaDor.Services.Algoryx;
using TellaDor.Services.Algoryx.Plugins;
using TellaDor.Services.Orchestrator;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Orchestrator.Plugins.AlgorixPlugin;
using TellaDor.Vehicles;
using Tellador.DynamicObject.Services;
using Zenject;

public class LogSimProductInstaller : ProductInstaller
{
    public override void InstallBindings()
    {
        InstallPlugins();
        InstallAlgoryxService();
        InstallDynamicObjectsService();
        InstallNetworkPhysicsManager();
        // The factory takes an int and a callback that receives the created vehicle.
        Container.BindIFactory<int, System.Action<IUserVehicle>, IUserVehicle>().FromFactory<VehicleFactory.AlgoryxUserVehicleFactory>();
    }

    private void InstallNetworkPhysicsManager()
    {
        Container.Bind<AlgoryxNetworkPhysicsManager>()
                    .To<AlgoryxNetworkPhysicsManager>().FromGameObject().AsSingle();
        // The IInitializable binding lets Zenject call Initialize once the container is built.
        Container.Bind<IInitializable>().To<AlgoryxNetworkPhysicsManager>().FromGameObject().AsSingle();
    }


    private void InstallAlgoryxService()
    {
        Container.Bind<IAlgoryxCollisionsService>()
            .To<AlgoryxCollisionsService>().AsSingle();
        Container.Bind<ISceneService>().To<AlgoryxCollisionsService>().AsSingle();

        Container.Bind<IAlgoryxCollisionPlugin>().To<CargoCollisionPlugin>().AsSingle();
        Container.Bind<ICargoCollisionPlugin>().To<CargoCollisionPlugin>().AsSingle();
    }

    private void InstallDynamicObjectsService()
    {
        Container.Bind<ISceneObjectsService>().To<SceneObjectsService>().AsSingle();
        Container.Bind<ISceneService>().To<SceneObjectsService>().AsSingle();

        // Both manager bindings use this name, so the one shared instance sits on a GameObject of
        // that name.
        var dynamicObjectsManagerGameObjectName = "AGXDynamicObjectsManager";
        Container.Bind<IDynamicObjectsManager>()
            .To<AGXDynamicObjectsManager>()
            .FromGameObject()
            .WithGameObjectName(dynamicObjectsManagerGameObjectName)
            .AsSingle();


        // A second ISceneObjectsManager binding follows for the static manager, so a single-value
        // injection of this interface is ambiguous; a list receives both managers.
        Container.Bind<ISceneObjectsManager>()
            .To<AGXDynamicObjectsManager>()
            .FromGameObject()
            .WithGameObjectName(dynamicObjectsManagerGameObjectName)
            .AsSingle();

        //Static scene objects
        Container.Bind<ISceneObjectsManager>().To<AGXStaticObjectsManager>().AsSingle();

              Container.Bind<CargoIsTranslatedBetweenZonesModule>()
               .FromGameObject()
               .WithGameObjectName("CargoIsTranslatedModule").UnderTransformGroup("CargoModules").AsSingle();

        Container.Bind<ICargoModule>()
               .To<CargoIsTranslatedBetweenZonesModule>().FromGameObject()
               .WithGameObjectName("CargoIsTranslatedModule").UnderTransformGroup("CargoModules").AsSingle();

        //alternativ tyngdpunkt:
        Container.Bind<CargoIsTranslatedCheckingDistance>()
                .FromGameObject()
                .WithGameObjectName("CargoIsTranslatedCheckingDistance").UnderTransformGroup("CargoModules").AsSingle();

        // Both cargo modules are bound as ICargoModule, so consumers get them as a collection.
        Container.Bind<ICargoModule>()
               .To<CargoIsTranslatedCheckingDistance>().FromGameObject()
               .WithGameObjectName("CargoIsTranslatedCheckingDistance").UnderTransformGroup("CargoModules").AsSingle();
    }

    private void InstallPlugins()
    {
        // The same plugin pair is bound in instructor, replay and simulation mode; in any other
        // mode no orchestrator plugin is bound.
        if (SimMode.IsInstructorMode())
        {
            Container.Bind<IAlgorixEnablerPlugin>().To<AlgoryxSimulationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<AlgoryxSimulationPlugin>().AsSingle();
        }

        if (SimMode.IsReplayMode())
        {
            Container.Bind<IAlgorixEnablerPlugin>().To<AlgoryxSimulationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<AlgoryxSimulationPlugin>().AsSingle();
        }

        if (SimMode.IsSimulationMode())
        {
            Container.Bind<IAlgorixEnablerPlugin>().To<AlgoryxSimulationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<AlgoryxSimulationPlugin>().AsSingle();
        }
    }
}

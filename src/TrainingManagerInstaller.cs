/*
 * Registers the training manager's services in the Zenject container, each bound AsSingle so one
 * instance serves every request for its contract.
 */
using MojoSharp.Context;
using MojoSharp.Machine;
using RouteCreator;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Locutions;
using TellaDor.Services.Orchestrator;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using VehicleDynamics;
using Zenject;

/// <summary>
/// Binds the training manager's services: settings, exercise context, script machine parts,
/// environment, screens, GUI, infractions, input, locutions, the exercise clock, the vehicle, the
/// data bus, coroutines, and the scene service that runs the exercise with its steps.
/// </summary>
public class TrainingManagerInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        // The configuration is loaded once, while bindings are installed, and bound as a ready
        // instance.
        Container.BindInstance<IConfiguration>(ConfigurationFromFile.Load(ConfigurationFromFile.DefaultPath));
        Container.Bind<IContextService>().To<ContextService>().AsSingle();
        Container.Bind<Context>().AsSingle();
        Container.Bind<MainThreadHelper>().AsSingle();

        // BindAllInterfaces exposes a service under all its interfaces but not its concrete type;
        // BindAllInterfacesAndSelf also binds the concrete type.
        Container.BindAllInterfaces<TMEnvironmentService>().To<TMEnvironmentService>().AsSingle();
        Container.Bind<ISpecialScreenService>().To<SpecialScreenService>().AsSingle();
        Container.Bind<IDriverTargetService>().To<DriverTargetService>().AsSingle();
        Container.Bind<IGUIService>().To<GUIService>().AsSingle();
        Container.Bind<IInfractionService>().To<InfractionService>().AsSingle();
        // Being bound as ITickable is what makes Zenject call InputService.Tick each frame.
        Container.BindAllInterfaces<InputService>().To<InputService>().AsSingle();
        // FromGameObject creates a new GameObject and adds the service to it as a component, as a
        // MonoBehaviour needs.
        Container.Bind<IGlobalLocutionService>().To<GlobalLocutionService>().FromGameObject().AsSingle();
        Container.BindAllInterfacesAndSelf<VehicleService>().To<VehicleService>().AsSingle();
        Container.Bind<IVehicleDatabaseService>().To<VehicleDatabaseService>().AsSingle();
        Container.Bind<IDataBusService>().To<DataBusService>().AsSingle();
        Container.Bind<IOrchestrator>().To<Orchestrator>().AsSingle();
        Container.BindAllInterfaces<CoroutineService>().To<CoroutineService>().AsSingle();

        // One clock under both names.
        Container.Bind<SMKTimeManager>().To<JALTALORTimeManager>().AsSingle();
        Container.Bind<JALTALORTimeManager>().AsSingle();
        // The ITickable binding lets Zenject tick the clock every frame.
        Container.Bind<ITickable>().To<JALTALORTimeManager>().AsSingle();

        Container.Bind<IExerciseConfiguration>().To<ExerciseConfiguration>().AsSingle();
        Container.Bind<IGameObjectCreationService>().To<GameObjectCreationService>().AsSingle();
        // Its interfaces include IInitializable, ITickable and IDisposable, so Zenject calls its
        // Initialize, Tick and Dispose.
        Container.BindAllInterfacesAndSelf<TrainingManagerSceneService>().To<TrainingManagerSceneService>().AsSingle();
        // Steps share the BaseTrainingManagerStep contract so ResolveAll finds them all; GetOrder,
        // not binding order, sets their run order.
        Container.Bind<BaseTrainingManagerStep>().To<AssetTMStep>().AsSingle();
        Container.Bind<BaseTrainingManagerStep>().To<CircuitLineTMStep>().AsSingle();
        Container.BindFactory<Vector3, int, int, TmCircuitLineNode, TmCircuitLineNode.Factory>().FromGameObject();
    }
}

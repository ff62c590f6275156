/*
 * Binds the AGX simulation plugin, the collision service and the cargo collision plugin whatever
 * SimMode reports, a smaller set than LogSimProductInstaller.
 */
using TellaDor.Services;
using TellaDor.Services.Algoryx;
using TellaDor.Services.Algoryx.Plugins;
using TellaDor.Services.Orchestrator;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Orchestrator.Plugins.AlgorixPlugin;

public class TrainingManagerProductInstaller : ProductInstaller
{
    public override void InstallBindings()
    {
        InstallPlugins();
        InstallAlgoryxService();
    }

    private void InstallAlgoryxService()
    {
        Container.Bind<IAlgoryxCollisionsService>()
            .To<AlgoryxCollisionsService>().AsSingle();
        // AsSingle on the same concrete type makes this ISceneService binding share the collision
        // service instance.
        Container.Bind<ISceneService>().To<AlgoryxCollisionsService>().AsSingle();

        Container.Bind<IAlgoryxCollisionPlugin>().To<CargoCollisionPlugin>().AsSingle();
        Container.Bind<ICargoCollisionPlugin>().To<CargoCollisionPlugin>().AsSingle();

    }

    private void InstallPlugins()
    {
        Container.Bind<IAlgorixEnablerPlugin>().To<AlgoryxSimulationPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<AlgoryxSimulationPlugin>().AsSingle();
    }
}

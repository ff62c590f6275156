/*
 * Puts the free-route settings asset and its node defaults into the container, so
 * FreeRoutesInstaller and other injectees receive them.
 */
using UnityEngine;
using Zenject;
using TellaDor;
using RouteCreator;

[CreateAssetMenu(fileName = "FreeRoutesSettingsInstaller", menuName = "ScriptableObjects/FreeRoutesSettingsInstaller", order = 1)]
public class FreeRoutesSettingsInstaller : ScriptableObjectInstaller<FreeRoutesSettingsInstaller>
{
    /// <summary>
    /// FreeRoutes installer used in LogSim
    /// </summary>
    public FreeRoutesInstaller.FreeRouteSettings FreeRoutesInstaller;

    public override void InstallBindings()
    {
        Container.BindInstance(FreeRoutesInstaller);
        Container.BindInstance(FreeRoutesInstaller.nodeDefaultSettings);
        // The sprites are bound only for FreeRouteNode, so other classes that ask for NodeSprites
        // do not get this instance.
        Container.BindInstance(FreeRoutesInstaller.nodeSprites).WhenInjectedInto<FreeRouteNode>();
    }
}

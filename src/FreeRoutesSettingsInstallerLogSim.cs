using UnityEngine;
using Zenject;
using System;
using RouteCreator;
using TellaDor;

/// <summary>
/// Default node settings on node instantiation
/// </summary>
[Serializable]
public class NodeDefaultSettings
{
    private const string lightsTltip = "Vehicle lights enabled";
    private const string backwardsTltip = "Vehicle orientation backwards";
    /// <summary>
    /// Verbatim strings keep their line breaks and leading spaces, so the tooltip shows them as
    /// written.
    /// </summary>
    private const string fvsTooltip = @"If vehicle speed is forced, 
        the forced speed value rules over all 
        the speeds or accelerations set in the node paramenters";
    private const string fsTltip = "Force speed value in km/h";
    private const string maxSpeedTltip = @"Max speed until the next node. 
        If an acceleration speed, 
        the max speed achived will be this one";
    private const string accTltip = "Acceleration value in m/s2";
    private const string brakeIntTltip = @"Brake intensisty from 0 to 10. 
        0 = no brake, 10 = maximum brake intensity. 
        This will determine the brake distance";
    /// <summary>
    /// A passive node only shapes the path and reuses the previous node's settings, so its own
    /// speed and light values take no effect.
    /// </summary>
    private const string isPassTltip = @"Passive nodes are only for route's trayectory.
        This take the configuration of the previus node, so that the route settings 
        are not changed for the passive node";

    [Tooltip(lightsTltip)]
    public bool lights;

    [Tooltip(backwardsTltip)]
    public bool backwards;

    [Tooltip(fvsTooltip)]
    public bool forceVehicleSpeed;

    [Tooltip(fsTltip)]
    public float forcedSpeedinKmh;

    [Tooltip(maxSpeedTltip)]
    public float maxSpeedInKmh;

    [Tooltip(accTltip)]
    public float accelerationInms2;

    /// <summary>
    /// The Range attribute only limits the Inspector slider; values set from code are not clamped
    /// to 0..10.
    /// </summary>
    [Tooltip(brakeIntTltip)]
    [Range(0f, 10f)]
    public int brakeIntensity;

    [Tooltip(isPassTltip)]
    public bool isPasiveNode;
}

/// <summary>
/// Default route settings on route instantiation in editor and runtime
/// </summary>
[Serializable]
public class RouteDefaultSettings
{
    private const string baseNameTlTip = "Base name used for the default route name creation";
    private const string initSpeedTltip = "Entity speed in the first node when the route starts";
    private const string loopTltip = "Start the route once again when the route finishes";
    /// <summary>
    /// Chooses which asset type a newly created route starts with.
    /// </summary>
    private const string frEntotyTypetlTip = "From the types available, choose the one desired as default on the route creation";

    [Tooltip(baseNameTlTip)]
    public string baseName;

    [Tooltip(frEntotyTypetlTip)]
    public AssetType FreeRouteEntityType;

    [Tooltip(initSpeedTltip)]
    public float initialSpeedInKmh;

    [Tooltip(loopTltip)]
    public bool loop;
}

/// <summary>
/// Sprites used by the free route nodes
/// </summary>
[Serializable]
public class NodeSprites
{
    [Header("Initial node sprites")]
    public Sprite initialNormal;
    public Sprite initialHover;
    public Sprite initialPressed;

    [Header("Middle node sprites")]
    public Sprite middleNormal;
    public Sprite middleHover;
    public Sprite middlePressed;

    [Header("Final node sprites")]
    public Sprite finalNormal;
    public Sprite finalHover;
    public Sprite finalPressed;

    [Header("Neutral creation meanwhile node sprite")]
    public Sprite onNodeCreation;
}

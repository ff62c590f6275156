/*
 * Plain serialisable data classes that are nested in FreeRouteSettings and edited in the
 * inspector. They hold the defaults for each new node, the defaults for each new route, and the
 * sprite sets for node roles and states. They contain no logic, and the tooltip constants only
 * label fields in the inspector.
 */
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
    private const string lightsTooltip = "Vehicle lights enabled";
    private const string backwardsTooltip = "Vehicle orientation backwards";
    /// <summary>
    /// Verbatim strings keep their line breaks and leading spaces, so the tooltip shows this text
    /// across several indented lines.
    /// </summary>
    private const string forceVehicleSpeedTooltip = @"If vehicle speed is forced, 
        the forced speed value rules over all 
        the speeds or accelerations set in the node paramenters";
    /// <summary>
    /// Units differ between fields: speeds are in km/h and acceleration is in m/s2, so values must
    /// be converted before they are combined.
    /// </summary>
    private const string forcedSpeedTooltip = "Force speed value in km/h";
    private const string maxSpeedTooltip = @"Max speed until the next node. 
        If an acceleration speed, 
        the max speed achived will be this one";
    private const string accelerationTooltip = "Acceleration value in m/s2";
    private const string brakeIntensityTooltip = @"Brake intensisty from 0 to 10. 
        0 = no brake, 10 = maximum brake intensity. 
        This will determine the brake distance";
    private const string passiveNodeTooltip = @"Passive nodes are only for route's trayectory.
        This take the configuration of the previus node, so that the route settings 
        are not changed for the passive node";

    [Tooltip(lightsTooltip)]
    public bool lights;

    [Tooltip(backwardsTooltip)]
    public bool backwards;

    [Tooltip(forceVehicleSpeedTooltip)]
    public bool forceVehicleSpeed;

    [Tooltip(forcedSpeedTooltip)]
    public float forcedSpeedinKmh;

    [Tooltip(maxSpeedTooltip)]
    public float maxSpeedInKmh;

    [Tooltip(accelerationTooltip)]
    public float accelerationInms2;

    /// <summary>
    /// Range gives an int slider from 0 to 10 in the inspector only. Values set from code are not
    /// clamped.
    /// </summary>
    [Tooltip(brakeIntensityTooltip)]
    [Range(0f, 10f)]
    public int brakeIntensity;

    /// <summary>
    /// Only a default. Whether a passive node takes the previous node's settings is decided by
    /// whoever reads this flag.
    /// </summary>
    [Tooltip(passiveNodeTooltip)]
    public bool isPasiveNode;
}

/// <summary>
/// Default route settings on route instantiation in editor and runtime
/// </summary>
[Serializable]
public class RouteDefaultSettings
{
    private const string baseNameTooltip = "Base name used for the default route name creation";
    private const string initialSpeedTooltip = "Entity speed in the first node when the route starts";
    private const string loopTooltip = "Start the route once again when the route finishes";
    private const string entityTypeTooltip = "From the types available, choose the one desired as default on the route creation";

    [Tooltip(baseNameTooltip)]
    public string baseName;

    [Tooltip(entityTypeTooltip)]
    public AssetType FreeRouteEntityType;

    [Tooltip(initialSpeedTooltip)]
    public float initialSpeedInKmh;

    [Tooltip(loopTooltip)]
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

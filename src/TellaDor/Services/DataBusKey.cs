/*
 * Keys of the data bus; each names one slot that holds the last value written under it, and
 * handlers subscribe per key.
 */
namespace TellaDor.Services
{
    /// <summary>
    /// The values the data bus carries.
    /// </summary>
    public enum DataBusKey
    {
        BeamLights,
        FullBeamLights,
        PositionLights,
        FrontFogLights,
        RearFogLights,
        IgnitionKey,
        EngineRunning,
        BrakePressure,
        Infraction,
        Odometer,
        Autonomy,
        TimeTravelInSeconds,
        DistanceTraveled,
        AverageVelocity,
        SufficientMeanSpeed,
        SufficientSpeed,
        Velocity,
        MassLoaded,
        Gear,
        Lift,
        Tilt
    }
}

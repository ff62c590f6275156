using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The scene's weather, time of day, wind and road surface.
    /// </summary>
    public interface IEnvironmentConfiguration
    {
        EnvironmentParams.TWeather CurrentWeather { get; }
        EnvironmentParams.TDaytime CurrentDaytime { get; }
        EnvironmentParams.TIntensity CurrentIntensity { get; }
        EnvironmentParams.TIntensity CurrentIntensityWind { get; }
        EnvironmentParams.TDirection CurrentDirectionWind { get; }
        IReadOnlyCollection<EnvironmentParams.TModifier> CurrentModifiers { get; }
    }
}

/*
 * Writable settings behind the read-only IEnvironmentConfiguration; EnvironmentService writes them
 * and its subscribers read them.
 */
using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The scene's weather, time of day, wind and road surface.
    /// </summary>
    public class EnvironmentConfiguration : IEnvironmentConfiguration
    {
        public EnvironmentParams.TWeather CurrentWeather { get; set; }
        public EnvironmentParams.TDaytime CurrentDaytime { get; set; }
        public EnvironmentParams.TIntensity CurrentIntensity { get; set; }
        public EnvironmentParams.TIntensity CurrentIntensityWind { get; set; }
        public EnvironmentParams.TDirection CurrentDirectionWind { get; set; }
        /// <summary>
        /// A set, so adding the same modifier twice keeps one entry.
        /// </summary>
        public HashSet<EnvironmentParams.TModifier> Modifiers { get; } = new HashSet<EnvironmentParams.TModifier>();

        /// <summary>
        /// Exposes the same set rather than a copy, so later additions show through it.
        /// </summary>
        public IReadOnlyCollection<EnvironmentParams.TModifier> CurrentModifiers => Modifiers;
    }
}

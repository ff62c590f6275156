/*
 * Contract of the environment service: a readable configuration, an event carrying it after each
 * change, and one setter per environment value.
 */
using System;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Holds the environment configuration and tells of each change.
    /// </summary>
    public interface IEnvironmentService
    {
        IEnvironmentConfiguration EnvironmentConfig { get; }

        event Action<IEnvironmentConfiguration> OnEnvConfiguration;

        void SetModifier(EnvironmentParams.TWeather weather);
        void SetModifier(EnvironmentParams.TDaytime daytime);
        /// <summary>
        /// In EnvironmentService this adds to a set of modifiers, while the other setters replace a
        /// single value.
        /// </summary>
        void SetModifier(EnvironmentParams.TModifier modifier);
        void SetIntensity(EnvironmentParams.TIntensity intensity);
        void SetWindDirection(EnvironmentParams.TDirection direction);
        void SetWindIntensity(EnvironmentParams.TIntensity intensity);
    }
}

/*
 * Initialize reads the context parameters into the override configuration, makes it the current
 * one and raises OnEnvConfiguration once. Each setter afterwards changes one field of that current
 * configuration and raises the event again with the same object.
 */
using System;
using System.Collections.Generic;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Starts from the environment the exercise's context asks for (its WEATHER, DAYTIME,
    /// INTENSITY, WIND_INTENSITY and WIND_DIRECTION parameters) and applies each change.
    /// </summary>
    public class EnvironmentService : IEnvironmentService, IInitializable
    {
        [Inject]
        private IContextService _contextService;

        /// <summary>
        /// The configuration the context asks for; SetContextVariables fills it.
        /// </summary>
        protected EnvironmentConfiguration _environmentConfigurationOverride = new EnvironmentConfiguration();

        /// <summary>
        /// Initialize replaces this with the override, so from then on both fields refer to one
        /// object and the setters change the override too.
        /// </summary>
        private EnvironmentConfiguration _environmentConfiguration = new EnvironmentConfiguration();

        /// <summary>
        /// Returns the live object, so a holder of it sees later changes even without handling the
        /// event.
        /// </summary>
        public IEnvironmentConfiguration EnvironmentConfig => _environmentConfiguration;

        public event Action<IEnvironmentConfiguration> OnEnvConfiguration;

        public void Initialize()
        {
            SetContextVariables();
            // The override must be filled before it becomes current, and the event is raised last,
            // so the first receivers see the context values.
            _environmentConfiguration = _environmentConfigurationOverride;
            Notify();
        }

        /// <summary>
        /// Virtual so a subclass can fill the override another way. A parameter missing from the
        /// context keeps the default given here; for example, no WEATHER entry gives SUNNY.
        /// Modifiers are not read from the context.
        /// </summary>
        protected virtual void SetContextVariables()
        {
            var parameters = _contextService.OriginalExerciseParameters;
            _environmentConfigurationOverride.CurrentWeather = Read(parameters, "WEATHER", EnvironmentParams.TWeather.SUNNY);
            _environmentConfigurationOverride.CurrentDaytime = Read(parameters, "DAYTIME", EnvironmentParams.TDaytime.DAY);
            _environmentConfigurationOverride.CurrentIntensity = Read(parameters, "INTENSITY", EnvironmentParams.TIntensity.NONE);
            _environmentConfigurationOverride.CurrentIntensityWind = Read(parameters, "WIND_INTENSITY", EnvironmentParams.TIntensity.NONE);
            _environmentConfigurationOverride.CurrentDirectionWind = Read(parameters, "WIND_DIRECTION", EnvironmentParams.TDirection.NORTH);
        }

        private static T Read<T>(Dictionary<string, string> parameters, string key, T defaultValue) where T : struct
        {
            // Parsing ignores case, so "rainy" gives RAINY. A value that names no member makes
            // Enum.Parse throw, which stops Initialize before the event is raised.
            return parameters.TryGetValue(key, out var value) ? (T)Enum.Parse(typeof(T), value, true) : defaultValue;
        }

        public void SetModifier(EnvironmentParams.TWeather weather)
        {
            _environmentConfiguration.CurrentWeather = weather;
            Notify();
        }

        public void SetModifier(EnvironmentParams.TDaytime daytime)
        {
            _environmentConfiguration.CurrentDaytime = daytime;
            Notify();
        }

        /// <summary>
        /// Modifiers are only ever added; none of these setters removes one.
        /// </summary>
        public void SetModifier(EnvironmentParams.TModifier modifier)
        {
            _environmentConfiguration.Modifiers.Add(modifier);
            Notify();
        }

        public void SetIntensity(EnvironmentParams.TIntensity intensity)
        {
            _environmentConfiguration.CurrentIntensity = intensity;
            Notify();
        }

        public void SetWindDirection(EnvironmentParams.TDirection direction)
        {
            _environmentConfiguration.CurrentDirectionWind = direction;
            Notify();
        }

        public void SetWindIntensity(EnvironmentParams.TIntensity intensity)
        {
            _environmentConfiguration.CurrentIntensityWind = intensity;
            Notify();
        }

        private void Notify()
        {
            // Raised on every call, even when the new value equals the old one.
            OnEnvConfiguration?.Invoke(_environmentConfiguration);
        }
    }
}

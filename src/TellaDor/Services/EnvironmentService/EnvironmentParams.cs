/*
 * Enumerations of the environment values. EnvironmentService parses exercise parameters into them
 * by name, ignoring case, so each member name is also the text a parameter file may use.
 */
namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The values an environment can take.
    /// </summary>
    public static class EnvironmentParams
    {
        public enum TWeather
        {
            SUNNY,
            CLOUDY,
            RAINY,
            ICY,
            HAIL,
            SNOW
        }

        public enum TDaytime
        {
            DAY,
            DUSK,
            NIGHT,
            DAWN
        }

        /// <summary>
        /// Shared by precipitation and wind intensity; NONE is the default for both.
        /// </summary>
        public enum TIntensity
        {
            NONE,
            LOW,
            MODERATE,
            HIGH
        }

        public enum TModifier
        {
            AQUAPLANING,
            OIL,
            DEGRADEDASPHALT,
            ICYADHERENCE,
            FOG
        }

        public enum TDirection
        {
            NORTH,
            SOUTH,
            EAST,
            WEST
        }
    }
}

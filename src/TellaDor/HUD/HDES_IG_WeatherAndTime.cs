using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The weather and time-of-day icons.
    /// </summary>
    public class HDES_IG_WeatherAndTime : AbstractHComponentDescriptor
    {
        public Image weatherIcon;
        public Image timeIcon;
    }
}

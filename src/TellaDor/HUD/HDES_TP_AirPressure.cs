using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The parts of the air pressure gauge.
    /// </summary>
    public class HDES_TP_AirPressure : AbstractHComponentDescriptor
    {
        public Needle AirPressureMainNeedle;
        public Needle AirPressureSecondaryNeedle;
        public float MainNeedleOffset;
        public float SecondaryNeedleOffset;
        public Image MainPressureTelltale;
        public Image SecondaryPressureTelltale;
    }
}

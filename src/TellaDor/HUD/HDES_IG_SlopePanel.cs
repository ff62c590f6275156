using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The parts of the slope panel: the percent text and the slope sign.
    /// </summary>
    public class HDES_IG_SlopePanel : AbstractHComponentDescriptor
    {
        public GameObject INFSlope;
        public GameObject SlopeSign;
    }
}

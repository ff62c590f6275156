using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The parts of the parking sensor panel.
    /// </summary>
    public class HDES_IG_ParkingSensorPanel : AbstractHComponentDescriptor
    {
        public Image LeftSensorImage;
        public Image RightSensorImage;
        public Image UnitDistanceImage;
        public Image DecimalDistanceImage;
        public RectTransform ParkingSensorHeader;
        public RectTransform ParkingSensorBody;
    }
}

/*
 * Unity UI references assigned in the prefab: the brand logo image and the text fields that a HUD
 * component fills after receiving this descriptor.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The readouts of the trip computer.
    /// </summary>
    public class HDES_TP_DriverDisplay : AbstractHComponentDescriptor
    {
        public Image BrandLogo;
        public Text OdometerText;
        public Text AutonomyText;
        public Text DistanceTraveledText;
        public Text AverageDistanceText;
        public Text CurrentFuelConsumptionText;
        public Text AverageFuelConsumptionText;
        public Text TimeTravelText;
    }
}

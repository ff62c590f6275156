using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The parts of one infraction message.
    /// </summary>
    public class HDES_IG_MessagePanelPrefab : AbstractHComponentDescriptor
    {
        public Text message;
        public Image icon;
    }
}

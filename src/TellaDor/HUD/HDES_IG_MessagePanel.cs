using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The parts of the infraction message panel: the layout the messages stack in and the message prefab.
    /// </summary>
    public class HDES_IG_MessagePanel : AbstractHComponentDescriptor
    {
        public RectTransform verticalLayout;
        public GameObject messagePanelPrefab;
    }
}

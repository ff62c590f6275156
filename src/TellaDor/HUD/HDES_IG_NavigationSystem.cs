using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The parts of the navigation arrow: the overlay canvas, the arrow and the distance text.
    /// </summary>
    public class HDES_IG_NavigationSystem : AbstractHComponentDescriptor
    {
        public RectTransform overlayCanvas;
        public RectTransform arrowSpriteRectTransform;
        public Text distanceText;
    }
}

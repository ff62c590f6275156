using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// A HUD component that shows the GUI service's messages.
    /// </summary>
    public abstract class AbstractHComponentWithMessagingSupport : AbstractHComponent
    {
        /// <summary>
        /// Colour of the icon of the next message shown.
        /// </summary>
        protected Color iconColor;

        public abstract void ShowMessage(IHUDMessage message);
    }
}

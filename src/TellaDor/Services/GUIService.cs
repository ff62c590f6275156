using System.Collections.Generic;
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Passes HUD messages to the HUD components that show messages, keeping those on show, and
    /// keeps the text of the indications window, localized from the message id.
    /// </summary>
    public class GUIService : IGUIService
    {
        private readonly List<IHUDMessage> _shownMessages = new List<IHUDMessage>();

        public IReadOnlyList<IHUDMessage> ShownMessages => _shownMessages;

        public string IndicationText { get; private set; }

        public void ShowMessage(IHUDMessage message)
        {
            _shownMessages.Add(message);
            foreach (var component in Object.FindObjectsOfType<AbstractHComponentWithMessagingSupport>())
            {
                component.ShowMessage(message);
            }
        }

        public void HideMessage(IHUDMessage message)
        {
            _shownMessages.RemoveAll(shown => shown.GetType() == message.GetType());
        }

        public void ShowMessage(string messageId)
        {
            IndicationText = Localization.Get(messageId);
        }

        public void HideMessage()
        {
            IndicationText = null;
        }
    }
}

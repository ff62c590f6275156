/*
 * Actions are named by string but subscribed to by the integer id that GetActionId returns for the
 * name.
 */
using System;

namespace TellaDor.Services
{
    /// <summary>
    /// The trainee's input actions.
    /// </summary>
    public interface IInputService
    {
        int GetActionId(string actionName);
        void SubscribeButtonPressed(Action<InputEventData> handler, int actionId);
        void UnsubscribeButtonPressed(Action<InputEventData> handler, int actionId);
    }
}

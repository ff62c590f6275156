/*
 * Polls each action in Tick and, on the frame its button goes down, calls each handler subscribed
 * to that action's index; ids are array positions, so "Continue" is 0 and an unknown name gets -1,
 * which matches no press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Reads the input device's buttons each frame and tells the subscribers of each pressed
    /// action; an action's id is its index in the action list.
    /// </summary>
    public class InputService : IInputService, ITickable
    {
        private static readonly string[] Actions = { "Continue" };

        /// <summary>
        /// Pairs, not a set: subscribing the same handler and id twice runs it twice per press.
        /// </summary>
        private readonly List<KeyValuePair<Action<InputEventData>, int>> _subscribers = new List<KeyValuePair<Action<InputEventData>, int>>();

        public int GetActionId(string actionName)
        {
            return Array.IndexOf(Actions, actionName);
        }

        public void SubscribeButtonPressed(Action<InputEventData> handler, int actionId)
        {
            lock (_subscribers)
                _subscribers.Add(new KeyValuePair<Action<InputEventData>, int>(handler, actionId));
        }

        public void UnsubscribeButtonPressed(Action<InputEventData> handler, int actionId)
        {
            // Removes only the first equal pair; an absent pair is ignored.
            lock (_subscribers)
                _subscribers.Remove(new KeyValuePair<Action<InputEventData>, int>(handler, actionId));
        }

        public void Tick()
        {
            for (var actionId = 0; actionId < Actions.Length; actionId++)
            {
                if (!UnityEngine.Input.GetButtonDown(Actions[actionId]))
                    continue;
                List<KeyValuePair<Action<InputEventData>, int>> pressed;
                // Handlers are copied under the lock and called outside it, so they may subscribe
                // or unsubscribe without disturbing this loop.
                lock (_subscribers)
                    pressed = _subscribers.Where(s => s.Value == actionId).ToList();
                foreach (var subscriber in pressed)
                    subscriber.Key(new InputEventData(actionId));
            }
        }
    }
}

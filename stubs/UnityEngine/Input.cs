// Stand-in for the Unity engine (UnityEngine): the input device. The host presses a named button
// with PressButton; GetButtonDown reports it during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<string, int> Pressed = new Dictionary<string, int>();

        public static void PressButton(string buttonName)
        {
            lock (Pressed)
                Pressed[buttonName] = Time.frameCount + 1;
        }

        internal static void Clear()
        {
            lock (Pressed)
                Pressed.Clear();
        }

        public static bool GetButtonDown(string buttonName)
        {
            lock (Pressed)
                return Pressed.TryGetValue(buttonName, out var frame) && frame == Time.frameCount;
        }
    }
}

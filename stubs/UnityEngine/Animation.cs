// Stand-in for the Unity engine (UnityEngine): legacy animations as plain state. Missing art, so
// a state asked for by name is a blank clip of no length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        public float time { get; set; }
        public float length { get; internal set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public bool isPlaying { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                if (!_states.TryGetValue(name, out var state))
                    _states[name] = state = new AnimationState();
                return state;
            }
        }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): the animator as plain state; the parameters set
// read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        public bool applyRootMotion { get; set; }

        public void SetFloat(string name, float value) => _parameters[name] = value;

        public float GetFloat(string name) => _parameters.TryGetValue(name, out var value) ? (float)value : 0f;

        public void SetBool(string name, bool value) => _parameters[name] = value;
    }
}

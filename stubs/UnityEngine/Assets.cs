// Stand-in for the Unity engine (UnityEngine): assets. Resources.Load gives the assets that the
// host registered under a path with Resources.Add.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        public static void Add(string path, Object asset)
        {
            Assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Assets.TryGetValue(path, out var asset) ? asset as T : null;
        }
    }
}

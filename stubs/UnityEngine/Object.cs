// Stand-in for the Unity engine (UnityEngine): scene objects, components and behaviours.
// Game objects live in one scene list that the engine loop (EngineLoop) walks each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal bool destroyed;

        public static void Destroy(Object obj)
        {
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null || obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                go.SetActive(false);
                foreach (var child in go.transform.Cast<Transform>().ToList())
                    DestroyImmediate(child.gameObject);
                foreach (var component in go.components.Where(c => !(c is Transform)).ToList())
                    DestroyImmediate(component);
                go.transform.SetParent(null, false);
                go.destroyed = true;
                EngineLoop.Remove(go);
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                EngineLoop.SendMessage(component, "OnDestroy");
                component.gameObject.components.Remove(component);
            }
        }

        /// <summary>
        /// Deep copy of a game object with its components and children; references between the
        /// copied objects point at the copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyHierarchy(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                RemapFields(pair.Value, map);
            copy.name = source.name + "(Clone)";
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copy = Instantiate(original);
            (copy is Component c ? c.gameObject : (GameObject)(Object)copy).transform.SetParent(parent, false);
            return copy;
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag;
            map[source] = copy;
            foreach (var component in source.components)
            {
                Component clone = component is Transform ? copy.transform : (Component)component.MemberwiseClone();
                if (component is Transform t)
                    t.CopyLocalTo(copy.transform);
                else
                {
                    clone.gameObject = copy;
                    if (clone is MonoBehaviour behaviour)
                        behaviour.started = false;
                    copy.components.Add(clone);
                }
                map[component] = clone;
            }
            copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform)
                CopyHierarchy(child.gameObject, copy.transform, map);
            copy.active = source.active;
            return copy;
        }

        private static void RemapFields(Object target, Dictionary<Object, Object> map)
        {
            if (target is Transform)
                return;
            for (var type = target.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(target);
                    if (value is Object obj && map.TryGetValue(obj, out var mapped))
                        field.SetValue(target, mapped);
                    else if (value is IList list && !(value is Array && value.GetType().GetElementType().IsValueType))
                    {
                        var copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
                        for (var i = 0; i < copy.Count; i++)
                            if (copy[i] is Object item && map.TryGetValue(item, out var mappedItem))
                                copy[i] = mappedItem;
                        field.SetValue(target, copy);
                    }
                }
            }
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            var transformType = componentTypes.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transform = (Transform)Activator.CreateInstance(transformType, true);
            transform.gameObject = this;
            components.Add(transform);
            foreach (var type in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
            EngineLoop.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            var wasActive = activeInHierarchy;
            active = value;
            if (wasActive && !value)
                foreach (var behaviour in GetComponentsInChildren<Behaviour>().Where(b => b.enabled))
                    EngineLoop.SendMessage(behaviour, "OnDisable");
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>(components.OfType<T>());
            foreach (Transform child in transform)
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.gameObject.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public bool CompareTag(string value) => gameObject.CompareTag(value);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled && !value && gameObject.activeInHierarchy)
                    EngineLoop.SendMessage(this, "OnDisable");
                _enabled = value;
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, new[] { value }));
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this);
        }
    }
}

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

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            // Unity defers Destroy to the end of the current frame, but this stub destroys the
            // object at once, so it compares equal to null right after the call.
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
                // A component destroyed on its own gets only OnDestroy here, whereas Unity first
                // sends OnDisable when the behaviour is enabled on an active game object.
                EngineLoop.SendMessage(component, "OnDestroy");
                component.gameObject.components.Remove(component);
            }
        }

        /// <summary>
        /// Copy of a game object with its components and children, as Unity makes it: each
        /// component is new, with its serialized fields (public or [SerializeField]) copied deep;
        /// references to objects of the copied hierarchy point at their copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only game objects and components can be copied here: any other Object, such as a
            // Material, fails this cast, whereas Unity copies those as well.
            var source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyHierarchy(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in SerializedFields(type))
                        field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));
            copy.name = source.name + "(Clone)";
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copy = Instantiate(original);
            (copy is Component c ? c.gameObject : (GameObject)(Object)copy).transform.SetParent(parent, false);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.Snapshot().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            source.transform.CopyLocalTo(copy.transform);
            foreach (var component in source.components.Where(c => !(c is Transform)))
                map[component] = copy.AddComponent(component.GetType());
            copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform)
                CopyHierarchy(child.gameObject, copy.transform, map);
            copy.active = source.active;
            return copy;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField))));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case IList list when value is Array || value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType());
                    for (var i = 0; i < list.Count; i++)
                    {
                        if (value is Array)
                            copy[i] = CopyValue(list[i], map);
                        else
                            copy.Add(CopyValue(list[i], map));
                    }
                    return copy;
            }
            var type = value.GetType();
            // A field whose class lacks [Serializable] keeps the same reference in the copy,
            // whereas Unity does not serialize such a field, so Unity's copy keeps whatever value
            // its own initializer gave.
            if (type.IsValueType || type == typeof(string) || (type.Attributes & TypeAttributes.Serializable) == 0)
                return value;
            var clone = Activator.CreateInstance(type, true);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var field in SerializedFields(t))
                    field.SetValue(clone, CopyValue(field.GetValue(value), map));
            return clone;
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

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when a tag that is not defined in the
        /// project's tag list is assigned.
        /// </summary>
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
            else if (!wasActive && activeInHierarchy)
                foreach (var behaviour in GetComponentsInChildren<Behaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy))
                    EngineLoop.SendMessage(behaviour, "OnEnable");
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public static GameObject FindWithTag(string tag)
        {
            return EngineLoop.Snapshot().FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // No Awake or OnEnable is sent on adding, whereas Unity calls them at once when the
            // game object is active.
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

        /// <summary>
        /// Components on inactive game objects are collected too, whereas Unity's overload without
        /// includeInactive skips them.
        /// </summary>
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
        [SerializeField]
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled && !value && gameObject.activeInHierarchy)
                    EngineLoop.SendMessage(this, "OnDisable");
                var enabling = !_enabled && value;
                _enabled = value;
                if (enabling && gameObject.activeInHierarchy)
                    EngineLoop.SendMessage(this, "OnEnable");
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

// Stand-in for the Unity engine (UnityEngine): the player loop. The host calls RunFrame to advance
// time, start and update the enabled behaviours of active objects and step their coroutines;
// Unity's messages (Start, Update, OnEnable, OnDisable, OnDestroy) are called by name, private
// ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Func<bool> ready = () => true;
        internal bool finished;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class EngineLoop
    {
        private static readonly object Sync = new object();
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void RunFrame(float deltaTime = 0.02f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Real time advances by the frame length here, not by the wall clock as in Unity, so
            // WaitForSecondsRealtime waits on these frames.
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;

            var behaviours = Snapshot().Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                behaviour.started = true;
                SendMessage(behaviour, "Start");
            }
            // No FixedUpdate or LateUpdate pass follows, unlike Unity's loop.
            foreach (var behaviour in behaviours.Where(b => b.started && !b.destroyed && b.isActiveAndEnabled))
                SendMessage(behaviour, "Update");

            List<Coroutine> coroutines;
            lock (Sync)
                coroutines = Coroutines.ToList();
            foreach (var coroutine in coroutines)
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                    coroutine.finished = true;
                else if (coroutine.ready())
                    Step(coroutine);
            }
            lock (Sync)
                Coroutines.RemoveAll(c => c.finished);
        }

        /// <summary>Empties the scene, restarts the clock and releases the buttons.</summary>
        public static void Reset()
        {
            lock (Sync)
            {
                Objects.Clear();
                Coroutines.Clear();
            }
            Time.deltaTime = 0f;
            Time.time = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Input.Clear();
        }

        /// <summary>The scene's game object of that name, if any.</summary>
        public static GameObject Find(string name)
        {
            return Snapshot().FirstOrDefault(o => o.name == name);
        }

        internal static List<GameObject> Snapshot()
        {
            lock (Sync)
                return Objects.ToList();
        }

        internal static void Add(GameObject gameObject)
        {
            lock (Sync)
                Objects.Add(gameObject);
        }

        internal static void Remove(GameObject gameObject)
        {
            lock (Sync)
                Objects.Remove(gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            Step(coroutine);
            if (!coroutine.finished)
                lock (Sync)
                    Coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            lock (Sync)
            {
                foreach (var coroutine in Coroutines.Where(c => c.owner == owner))
                    coroutine.finished = true;
            }
        }

        private static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.finished = true;
                    return;
                }
            }
            catch (Exception e)
            {
                coroutine.finished = true;
                Debug.LogError(e);
                return;
            }
            switch (coroutine.routine.Current)
            {
                case WaitForSeconds wait:
                    var until = Time.time + wait.seconds;
                    coroutine.ready = () => Time.time >= until - 1e-4f;
                    break;
                case WaitForSecondsRealtime wait:
                    var untilReal = Time.realtimeSinceStartup + wait.seconds;
                    coroutine.ready = () => Time.realtimeSinceStartup >= untilReal - 1e-4f;
                    break;
                case AsyncOperation operation:
                    coroutine.ready = () => operation.isDone;
                    break;
                // Any other yielded value, a nested coroutine or enumerator included, resumes on
                // the next frame here, while Unity waits for a yielded Coroutine or IEnumerator to
                // finish.
                default:
                    coroutine.ready = () => true;
                    break;
            }
        }

        internal static void SendMessage(Component component, string message)
        {
            for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
                return;
            }
        }
    }
}

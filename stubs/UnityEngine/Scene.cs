// Stand-in for the Unity engine: the loaded scene and Unity's life cycle (Awake, Start, Update,
// Invoke, end-of-frame Destroy), and the main-thread queue that async continuations run on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Holds one static scene and runs its frames in a fixed order: async results and posted
    /// continuations, Start, then Update over a snapshot of active scripts, due Invoke calls,
    /// posted work again, then detaching of destroyed objects. Unlike Unity, a frame here calls no
    /// OnEnable or LateUpdate, and a script's exception is also kept in Errors.
    /// </summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<GameObject> DestroyQueue = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> Invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Exception> Errors = new List<Exception>();
        internal static readonly MainThreadContext Context = new MainThreadContext();
        internal static bool Loaded;

        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            Roots.Clear();
            DestroyQueue.Clear();
            Invokes.Clear();
            Errors.Clear();
            Resources.Assets.Clear();
            AsyncOperation.Pending.Clear();
            Context.Clear();
            Loaded = false;
            Time.time = 0;
        }

        /// <summary>
        /// A "name[index]" form that picks a sibling by position is accepted only in this stub;
        /// Unity's lookups match the plain name alone.
        /// </summary>
        internal static bool NameMatches(Transform transform, string name)
        {
            return name == transform.name || name == transform.name + "[" + transform.GetSiblingIndex() + "]";
        }

        /// <summary>
        /// Active objects of the scene, depth first, as they stand now.
        /// </summary>
        internal static List<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            foreach (var root in Roots.ToArray())
            {
                AddActive(root, list);
            }
            return list;
        }

        private static void AddActive(GameObject go, List<GameObject> list)
        {
            if (go.activeSelf)
            {
                list.Add(go);
                foreach (var child in go.transform.Children)
                {
                    AddActive(child.gameObject, list);
                }
            }
        }

        /// <summary>
        /// Runs Awake on the scripts below go that are active and have not woken yet.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            var objects = new List<GameObject>();
            AddActive(go, objects);
            foreach (var obj in objects)
            {
                foreach (var component in obj.Components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && !behaviour.Awoken && ActiveUpTo(obj.transform, go.transform))
                    {
                        behaviour.Awoken = true;
                        Call(behaviour, "Awake");
                    }
                }
            }
        }

        private static bool ActiveUpTo(Transform transform, Transform top)
        {
            return transform.gameObject.activeSelf && (transform == top || ActiveUpTo(transform.parent, top));
        }

        internal static void Call(MonoBehaviour behaviour, string name)
        {
            var key = (behaviour.GetType(), name);
            if (!Methods.TryGetValue(key, out var method))
            {
                method = behaviour.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes);
                Methods[key] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, null));
            }
        }

        /// <summary>
        /// Runs script code as on Unity's main thread: its async continuations come back to the
        /// frame loop, and an exception is logged while the frame goes on.
        /// </summary>
        internal static void Guard(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            try
            {
                action();
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Errors.Add(error);
                Console.WriteLine("Exception: " + error);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        internal static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            AsyncOperation.CompleteReady();
            Context.Drain();

            var behaviours = new List<MonoBehaviour>();
            foreach (var go in ActiveObjects())
            {
                foreach (var component in go.Components)
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.Started)
                {
                    behaviour.Started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && behaviour.Started)
                {
                    Call(behaviour, "Update");
                }
            }

            foreach (var invoke in Invokes.ToArray())
            {
                if (invoke.time <= Time.time)
                {
                    Invokes.Remove(invoke);
                    Call(invoke.target, invoke.method);
                }
            }
            Context.Drain();

            foreach (var go in DestroyQueue)
            {
                // A destroyed object is only detached and dropped from the roots here, where Unity
                // also sends OnDestroy to its scripts.
                go.transform.SetParent(null, false);
                Roots.Remove(go);
            }
            DestroyQueue.Clear();
        }
    }

    internal class MainThreadContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state)
        {
            _queue.Enqueue((d, state));
        }

        internal void Clear()
        {
            _queue.Clear();
        }

        internal void Drain()
        {
            while (_queue.TryDequeue(out var item))
            {
                Scene.Guard(() => item.callback(item.state));
            }
        }
    }
}

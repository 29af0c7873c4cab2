// Not a Unity API: the stand-in's own player loop, called by the host and the tests.
// It loads a built scene, steps frames and sends the messages Unity sends, found by name.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Pointer = UnityEngine.InputSystem.Pointer;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly ConcurrentQueue<(int scene, Action raise)> posted = new ConcurrentQueue<(int, Action)>();
        static readonly List<Task> closing = new List<Task>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        static int scene;
        static bool loaded;
        static double time;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
            public bool done;
        }

        public static IReadOnlyList<GameObject> Roots => roots;

        /// <summary>Unloads the scene: its objects get OnDestroy and count as destroyed, time restarts,
        /// and the events of its sockets are dropped. A new scene is then built with new GameObjects.</summary>
        public static void Clear()
        {
            // Unloading here sends only OnDestroy, with no OnDisable first, unlike Unity, which
            // sends OnDisable to each enabled behaviour before its OnDestroy when a scene unloads.
            foreach (GameObject root in roots.ToList()) Ending(root);
            foreach (GameObject root in roots) MarkDestroyed(root);
            roots.Clear();
            doomed.Clear();
            routines.Clear();
            scene++;
            loaded = false;
            time = 0;
            Time.time = Time.deltaTime = 0;
            Pointer.current = new Pointer();
        }

        /// <summary>Awake then OnEnable of each component on an active object, in
        /// [DefaultExecutionOrder] order.</summary>
        public static void Load()
        {
            loaded = true;
            Wake(Ordered(SceneBehaviours()));
        }

        /// <summary>Keeps an object out of the scene, as an asset (a prefab) is.</summary>
        public static void MakeAsset(GameObject go)
        {
            roots.Remove(go);
            go.asset = true;
        }

        /// <summary>One frame: time, socket events, Start and Update, coroutines, destruction.</summary>
        public static void Step(float deltaTime)
        {
            time += deltaTime;
            Time.time = (float)time;
            Time.deltaTime = deltaTime;
            while (posted.TryDequeue(out var p))
                if (p.scene == scene) p.raise();
            List<MonoBehaviour> active = Ordered(SceneBehaviours());
            foreach (MonoBehaviour mb in active)
                if (mb.enabledState && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (MonoBehaviour mb in active)
                if (mb.enabledState) Send(mb, "Update");
            foreach (Routine r in routines.ToArray())
                if (!r.done && time >= r.resumeAt) Advance(r);
            routines.RemoveAll(r => r.done);
            // Only the GameObjects in this list are destroyed, so a component passed to Destroy
            // stays on its object, unlike Unity, which removes that component at the end of the
            // frame.
            foreach (Object obj in doomed.ToArray())
                if (obj is GameObject go && !go.destroyed)
                {
                    MarkDestroyed(go);
                    Sleep(go);
                    Ending(go);
                    Detach(go);
                }
            doomed.Clear();
            Pointer.current.delta = Vector2.zero;
        }

        /// <summary>OnApplicationQuit to every component, then a bounded wait for closing sockets.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in SceneBehaviours())
                Send(mb, "OnApplicationQuit");
            Task.WaitAll(closing.ToArray(), TimeSpan.FromSeconds(2));
        }

        /// <summary>The object at a path of names such as "Canvas/Red/Choice/Rock", active or not.</summary>
        public static GameObject Find(string path)
        {
            Transform found = null;
            foreach (string part in path.Split('/'))
            {
                IEnumerable<Transform> level = found is null ? roots.Select(r => r.transform) : found.children;
                found = level.FirstOrDefault(t => t.gameObject.name == part);
                if (found is null) return null;
            }
            return found.gameObject;
        }

        // Socket events are queued here from other threads and raised on the frame loop, for the
        // scene that was loaded when the socket was made.
        internal static Action<Action> Poster()
        {
            int owner = scene;
            return raise => posted.Enqueue((owner, raise));
        }

        internal static void AwaitOnQuit(Task task) => closing.Add(task);

        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (!loaded) return;
            bool now = go.activeInHierarchy;
            if (!was && now) Wake(Behaviours(go).ToList());
            else if (was && !now) Sleep(go);
        }

        internal static void Added(Component c)
        {
            if (loaded && c is MonoBehaviour mb) Wake(new List<MonoBehaviour> { mb });
        }

        internal static void Reparent(GameObject go, Transform parent)
        {
            bool was = go.activeInHierarchy;
            Detach(go);
            go.transform.parentTransform = parent;
            if (parent is null) roots.Add(go);
            else parent.children.Add(go.transform);
            ActivityChanged(go, was);
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = Copy(original, original.name + "(Clone)");
            copy.transform.parent = parent;
            copy.asset = false;
            if (parent is null) ActivityChanged(copy, false);
            return copy;
        }

        static GameObject Copy(GameObject original, string name)
        {
            GameObject copy = new GameObject(name);
            MakeAsset(copy);
            copy.SetActive(original.activeSelf);
            foreach (Component c in original.components.Skip(1))
            {
                Component clone = c.CloneFor(copy);
                if (clone is MonoBehaviour mb) mb.awoken = mb.started = mb.enabledState = false;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = Copy(child.gameObject, child.gameObject.name);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            foreach (Routine r in routines)
                if (r.owner == owner && r.body == body) r.done = true;
        }

        /// <summary>
        /// Yielding the Coroutine returned by StartCoroutine only waits one frame here, unlike
        /// Unity, which resumes the outer coroutine only when the inner one has finished.
        /// </summary>
        static void Advance(Routine r)
        {
            if (!r.body.MoveNext())
            {
                r.done = true;
                return;
            }
            // A WaitForSeconds counts game time; anything else waits for the next frame.
            r.resumeAt = r.body.Current is WaitForSeconds wait ? time + wait.seconds : time + 1e-9;
        }

        static void Wake(List<MonoBehaviour> list)
        {
            foreach (MonoBehaviour mb in list)
            {
                if (mb.destroyed || mb.enabledState || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if (mb.enabledState || !mb.gameObject.activeInHierarchy) continue;
                mb.enabledState = true;
                Send(mb, "OnEnable");
            }
        }

        // OnDisable down the hierarchy, parents first; the coroutines of a disabled object stop.
        static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour mb in Behaviours(go, true).ToList())
            {
                if (!mb.enabledState || mb.gameObject.activeInHierarchy) continue;
                mb.enabledState = false;
                foreach (Routine r in routines)
                    if (r.owner == mb) r.done = true;
                Send(mb, "OnDisable");
            }
        }

        // OnDestroy to each behaviour that had its Awake.
        static void Ending(GameObject go)
        {
            foreach (MonoBehaviour mb in Behaviours(go, true).ToList())
                if (mb.awoken) Send(mb, "OnDestroy");
        }

        // Callers take the whole list before sending any message, since messages change the hierarchy.
        static IEnumerable<MonoBehaviour> Behaviours(GameObject go, bool inactiveToo = false)
        {
            if (!inactiveToo && !go.activeInHierarchy) yield break;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>())
                yield return mb;
            foreach (Transform child in go.transform.children)
                foreach (MonoBehaviour mb in Behaviours(child.gameObject, inactiveToo))
                    yield return mb;
        }

        static List<MonoBehaviour> SceneBehaviours() => roots.SelectMany(r => Behaviours(r)).ToList();

        static List<MonoBehaviour> Ordered(List<MonoBehaviour> list) => list.OrderBy(mb =>
        {
            Type type = mb.GetType();
            if (!orders.TryGetValue(type, out int order))
                orders[type] = order = type.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
            return order;
        }).ToList();

        static void Send(MonoBehaviour mb, string message)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                messages[(type, message)] = method;
            }
            // A message method that returns IEnumerator, such as a coroutine Start, is only called
            // and its result dropped, unlike Unity, which runs it as a coroutine.
            method?.Invoke(mb, null);
        }

        static void Detach(GameObject go)
        {
            Transform parent = go.transform.parentTransform;
            if (parent is null) roots.Remove(go);
            else parent.children.Remove(go.transform);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }
    }
}

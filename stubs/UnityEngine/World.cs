// Stand-in for the game engine's player loop: the one static world of scene objects, the order of
// messages (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnGUI), timers for Invoke and
// animation events, destroys and scene loads. Written for this project; not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static bool loading;
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int loadedLevel;
        internal static int? pendingLoad;
        internal static readonly List<string> errors = new List<string>();

        internal sealed class Timer
        {
            public Component owner;
            public string method;
            public float at;
        }

        internal static void Register(GameObject go) => Objects.Add(go);

        internal static IEnumerable<Behaviour> Behaviours(GameObject go) => go.components.OfType<Behaviour>();

        // Enabled behaviours on active objects, in the order they were created.
        static List<Behaviour> liveList = new List<Behaviour>();
        static bool liveDirty;

        static void SetLive(Behaviour b, bool live)
        {
            b.live = live;
            if (live) liveList.Add(b);
            liveDirty = true;
        }

        /// <summary>
        /// The creation order is this stub's own, whereas Unity promises no order between objects
        /// unless script execution order sets one.
        /// </summary>
        internal static Behaviour[] LiveBehaviours()
        {
            if (liveDirty)
            {
                liveList = liveList.Where(b => b.live && !b.destroyed).Distinct().OrderBy(b => b.seq).ToList();
                liveDirty = false;
            }
            return liveList.ToArray();
        }

        internal static void Exception(Exception ex, Component c, string where)
        {
            string text = ex.GetType().Name + ": " + ex.Message + " (" + c.GetType().Name + "." + where + " on " + c.gameObject?.name + ")";
            errors.Add(text + "\n" + ex.StackTrace);
            Debug.LogError(text);
        }

        // Awake (once) and OnEnable for a behaviour that is now enabled on an active object.
        static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
            }
            if (b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                SetLive(b, true);
                Messages.Send(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.live) return;
            SetLive(b, false);
            if (b is MonoBehaviour mb) Scheduler.StopAll(mb);
            Messages.Send(b, "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (!loading && c is Behaviour b) Wake(b);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading || !b.awoken) return;
            if (b.enabled) Wake(b);
            else if (b.live)
            {
                SetLive(b, false);
                Messages.Send(b, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (loading || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == was) return;
            foreach (var o in go.transform.Walk().ToArray())
                foreach (var b in Behaviours(o).ToArray())
                {
                    if (now) Wake(b);
                    else if (!o.activeInHierarchy) Sleep(b);
                }
        }

        // After a scene is built: Awake and OnEnable for every active object, before any Start.
        internal static void AwakeAll()
        {
            foreach (var go in Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var b in Behaviours(go).ToArray())
                        Wake(b);
        }

        internal static void RunStarts()
        {
            foreach (var b in LiveBehaviours())
                if (!b.started && b.live)
                {
                    b.started = true;
                    Messages.Send(b, "Start");
                }
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var b in LiveBehaviours())
                if (b.started && b.live && !b.destroyed && Messages.Has(b, message))
                    Messages.Send(b, message, args);
        }

        internal static void AddTimer(Component owner, string method, float delay) =>
            timers.Add(new Timer { owner = owner, method = method, at = Time.time + delay });

        internal static void RunTimers()
        {
            foreach (var t in timers.Where(t => t.at <= Time.time + 1e-6f).ToArray())
            {
                timers.Remove(t);
                if (t.owner.destroyed) continue;
                if (t.owner is Animator a)
                {
                    foreach (var b in Behaviours(a.gameObject).ToArray())
                        Messages.Send(b, t.method);
                }
                else Messages.Send(t.owner, t.method);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            destroys.Add((obj, Time.time + t));
        }

        internal static void RunDestroys()
        {
            foreach (var d in destroys.Where(d => d.at <= Time.time + 1e-6f).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.obj, true);
            }
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var o in go.transform.Walk().Reverse().ToArray())
                {
                    foreach (var c in o.components.ToArray()) DestroyNow(c, messages);
                    o.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
                Objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (messages) Sleep(b);
                    else SetLive(b, false);
                    if (messages && b.awoken) Messages.Send(b, "OnDestroy");
                }
                if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void Clear()
        {
            // Destroying without messages means the old scene's objects get no OnDisable or
            // OnDestroy, whereas Unity sends both when it unloads a scene; every object is
            // removed.
            foreach (var go in Objects.ToArray()) DestroyNow(go, false);
            Objects.Clear();
            liveList.Clear();
            timers.Clear();
            destroys.Clear();
            Scheduler.Clear();
            Physics.Clear();
        }

        internal static void LoadNow(int index)
        {
            Clear();
            loadedLevel = index;
            if (!scenes.TryGetValue(index, out var build))
                throw new InvalidOperationException("No scene registered for level " + index);
            loading = true;
            try { build(); }
            finally { loading = false; }
            AwakeAll();
        }
    }
}

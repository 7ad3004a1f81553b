// Stand-in for the host side of the game engine: what a phone's player does around the scripts.
// The start program (example/) and the tests drive it: register and load a scene, run frames of
// 1/60 s, feed keys, taps and swipes, pause, resume and quit. Written for this project; not the
// engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        static float fixedAccum;
        static readonly Queue<Action> inputQueue = new Queue<Action>();
        static readonly List<string> pendingKeys = new List<string>();
        internal static readonly List<Action> later = new List<Action>();

        // Messages the scripts logged, oldest first (also printed when Echo is set).
        public static readonly List<string> Log = new List<string>();
        public static bool Echo = true;
        public static IReadOnlyList<string> Errors => World.errors;

        // A fresh world: data kept under dataPath, the random numbers seeded.
        public static void Reset(string dataPath, int seed)
        {
            World.Clear();
            World.errors.Clear();
            World.pendingLoad = null;
            Physics.ignored.Clear();
            inputQueue.Clear();
            pendingKeys.Clear();
            later.Clear();
            Log.Clear();
            Input.Clear();
            Time.Reset();
            fixedAccum = 0;
            Random.InitState(seed);
            Application.persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            PlayerPrefs.Load();
        }

        public static void RegisterScene(int index, Action build) => World.scenes[index] = build;

        public static void LoadScene(int index) => World.LoadNow(index);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        // One frame: input, Start, fixed steps with physics, Update, Invoke and coroutines, then
        // the end of the frame (OnGUI, destroys, a scene load).
        public static void Frame()
        {
            Time.frameCount++;
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.time += Time.frameDelta;
            bool stepComing = Time.timeScale == 0 || fixedAccum + Time.frameDelta >= Time.fixedDeltaTime - 1e-7f;
            if (stepComing && pendingKeys.Count > 0)
            {
                foreach (var k in pendingKeys) Input.keys.Add(k);
                pendingKeys.Clear();
            }
            if (inputQueue.Count > 0) inputQueue.Dequeue()();
            foreach (var a in later.ToArray()) { later.Remove(a); a(); }

            World.RunStarts();
            fixedAccum += Time.frameDelta;
            int steps = 0;
            while (Time.fixedDeltaTime > 0 && fixedAccum >= Time.fixedDeltaTime - 1e-7f && steps++ < 8)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Scheduler.fixedSteps++;
                Time.inFixed = true;
                World.RunStarts();
                World.Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Scheduler.AfterFixedStep();
                Time.inFixed = false;
            }
            if (steps > 8) fixedAccum = 0;
            World.Broadcast("Update");
            World.RunTimers();
            Scheduler.AfterUpdate();
            Scheduler.EndOfFrame();
            GUI.labels.Clear();
            World.Broadcast("OnGUI");
            World.RunDestroys();
            Input.Clear();
            if (World.pendingLoad is int level)
            {
                World.pendingLoad = null;
                World.LoadNow(level);
            }
        }

        // A key press, seen by GetKeyDown in the first frame that runs a fixed step.
        public static void PressKey(string name) => pendingKeys.Add(name.ToLowerInvariant());

        // A touch (and Fire1) in the middle of the screen.
        public static void Tap()
        {
            var p = new Vector2(Screen.width / 2f, Screen.height / 2f);
            inputQueue.Enqueue(() => { Input.fire1 = true; Input.touches.Add(new Touch { position = p, phase = TouchPhase.Began }); });
            inputQueue.Enqueue(() => Input.touches.Add(new Touch { position = p, phase = TouchPhase.Ended }));
        }

        // A finger dragged across the screen, to the left or to the right.
        public static void Swipe(bool toLeft)
        {
            float y = Screen.height / 2f, a = Screen.width * 0.75f, b = Screen.width * 0.25f;
            if (!toLeft) (a, b) = (b, a);
            inputQueue.Enqueue(() => Input.touches.Add(new Touch { position = new Vector2(a, y), phase = TouchPhase.Began }));
            inputQueue.Enqueue(() => Input.touches.Add(new Touch { position = new Vector2((a + b) / 2, y), phase = TouchPhase.Moved }));
            inputQueue.Enqueue(() => Input.touches.Add(new Touch { position = new Vector2(b, y), phase = TouchPhase.Ended }));
        }

        // The app goes to the background (true) or comes back (false).
        public static void Pause(bool paused) => World.Broadcast("OnApplicationPause", paused);

        public static void Quit()
        {
            World.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // The scene's live components of a type, active objects first.
        public static IEnumerable<T> FindAll<T>() where T : Component => FindAll(typeof(T)).Cast<T>();

        public static T Find<T>() where T : Component => FindAll<T>().FirstOrDefault();

        public static IEnumerable<Component> FindAll(Type type) =>
            World.Objects.Where(o => !o.destroyed).OrderBy(o => o.activeInHierarchy ? 0 : 1)
                .SelectMany(o => o.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed);

        public static IEnumerable<GameObject> Objects => World.Objects.Where(o => !o.destroyed);

        public static IEnumerable<string> GuiLabels => GUI.labels;

        internal static void Print(string text)
        {
            Log.Add(text);
            if (Log.Count > 5000) Log.RemoveRange(0, 1000);
            if (Echo) Console.WriteLine(text);
        }
    }

    public static class Time
    {
        internal static float frameDelta = Host.FrameTime;
        internal static bool inFixed;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeScale = 1f; fixedDeltaTime = 0.02f; frameDelta = Host.FrameTime;
            time = 0; frameCount = 0; inFixed = false;
        }
    }

    public enum KeyCode { None = 0, Escape = 27, A = 97, B = 98, D = 100, N = 110 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<string> keys = new HashSet<string>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static bool fire1;

        public static bool GetKeyDown(string name) => keys.Contains(name.ToLowerInvariant());
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key.ToString().ToLowerInvariant());
        public static bool GetButtonDown(string button) => button == "Fire1" && fire1;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void Clear()
        {
            keys.Clear();
            touches.Clear();
            fire1 = false;
        }
    }
}

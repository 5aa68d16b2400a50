// Stand-in for the Unity player loop: the scene's objects, their messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnGUI, OnDisable...), coroutines, physics triggers and time, plus the hooks
// that the start program and the tests use to step frames, give input and reset the world.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame advances time by exactly this amount, so a run repeats frame for frame,
        /// whereas Unity's frame time follows the real clock.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> _objects = new List<GameObject>();
        static List<Action> _later = new List<Action>(), _pointer = new List<Action>();
        static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        static int _loading;

        public static TextWriter Out = Console.Out;
        public static readonly List<string> Lines = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> GuiLabels = new List<string>();
        public static bool QuitRequested { get; private set; }
        public static event Action OnReset;

        public static IEnumerable<GameObject> Objects { get { return _objects.Where(g => !g.destroyed && !g.asset).ToList(); } }
        internal static bool Loading { get { return _loading > 0; } }

        public static void Print(string line)
        {
            Lines.Add(line);
            Out.WriteLine(line);
        }

        public static void Later(Action action) { _later.Add(action); }

        // ---------- scene load ----------
        public static void BeginLoad() { _loading++; }

        public static void EndLoad()
        {
            _loading--;
            if (_loading > 0) return;
            foreach (GameObject g in Objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.Components.ToList()) Awaken(c);
        }

        public static void Asset(GameObject root)
        {
            foreach (GameObject g in root.Tree()) g.asset = true;
        }

        internal static void Register(GameObject g) { _objects.Add(g); }

        internal static void Suspend(bool on) { _loading += on ? 1 : -1; }

        internal static void Arrive(GameObject clone)
        {
            if (!Loading && clone.activeInHierarchy) Activate(clone);
        }

        // Awake and OnEnable of a component that appears on an active object.
        internal static void Awaken(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.awake || c.destroyed) return;
            b.awake = true;
            Send(b, "Awake");
            if (b.enabled && c.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject g in root.Tree().Where(x => x.activeInHierarchy).ToList())
                foreach (Component c in g.Components.ToList())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null) continue;
                    if (!b.awake) Awaken(b);
                    else if (b.enabled) Send(b, "OnEnable");
                }
        }

        // OnDisable and the end of coroutines for what was active under root.
        internal static void Deactivate(GameObject root)
        {
            foreach (Component c in root.Components.ToList())
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null) m.StopAllCoroutines();
                Behaviour b = c as Behaviour;
                if (b != null && b.awake && b.enabled) Send(b, "OnDisable");
            }
            foreach (Transform child in root.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        // ---------- messages ----------
        static MethodInfo Find(Type type, string name)
        {
            MethodInfo m;
            if (_messages.TryGetValue((type, name), out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            _messages[(type, name)] = m;
            return m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour) || c.destroyed) return;
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return;
            object[] a = m.GetParameters().Length == args.Length ? args : m.GetParameters().Length == 0 ? new object[0] : null;
            if (a == null) return;
            try { m.Invoke(c, a); }
            catch (TargetInvocationException e) { Error(c, e.InnerException); }
        }

        internal static void Error(Component c, Exception e)
        {
            string where = c == null ? "a callback" : c.GetType().Name + " (" + c.name + ")";
            string line = "Exception in " + where + ": " + e.GetType().Name + ": " + e.Message;
            Errors.Add(line + Environment.NewLine + e.StackTrace);
            Print(line);
        }

        static List<Behaviour> Live()
        {
            var list = new List<Behaviour>();
            foreach (GameObject g in _objects.ToList())
                if (!g.destroyed && !g.asset && g.activeInHierarchy)
                    foreach (Component c in g.Components)
                    {
                        Behaviour b = c as Behaviour;
                        if (b != null && b.awake && b.enabled) list.Add(b);
                    }
            return list;
        }

        static void Each(string message)
        {
            foreach (Behaviour b in Live())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, message);
        }

        // ---------- the frame ----------
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Run(float seconds) { Step((int)Math.Round(seconds / FrameTime)); }

        static void Frame()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            List<Action> due = _later;
            _later = new List<Action>();
            foreach (Behaviour b in Live())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }

            due.AddRange(_pointer);
            _pointer.Clear();
            foreach (Action a in due)
            {
                try { a(); }
                catch (Exception e) { Error(null, e); }
            }

            Triggers();
            Each("Update");
            Coroutines(false);
            foreach (GameObject g in _objects.ToList())
                if (!g.destroyed && !g.asset && g.activeInHierarchy)
                    foreach (Component c in g.Components.ToList()) c.Tick(Time.deltaTime, FrameTime);
            Each("LateUpdate");
            GuiLabels.Clear();
            Each("OnGUI");
            Coroutines(true);
            Input.EndFrame();
            _objects.RemoveAll(g => g.destroyed);
        }

        static void Coroutines(bool endOfFrame)
        {
            foreach (GameObject g in _objects.ToList())
                if (!g.destroyed && !g.asset && g.activeInHierarchy)
                    foreach (MonoBehaviour m in g.Components.OfType<MonoBehaviour>().ToList())
                        foreach (Coroutine c in m.coroutines.ToList())
                            if (c.Ready(endOfFrame)) c.Resume();
        }

        // A trigger that starts to overlap another collider sends OnTriggerEnter(other) to both objects.
        static void Triggers()
        {
            // No Rigidbody is needed here, and only the first frame of an overlap sends anything;
            // Unity needs a Rigidbody on one side, sends OnTriggerStay on every frame of the
            // overlap and sends OnTriggerExit when it ends.
            List<Collider> all = Objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.Components.OfType<Collider>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (_touching.Contains((a, b))) continue;
                    foreach (MonoBehaviour m in a.gameObject.Components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter", b);
                    foreach (MonoBehaviour m in b.gameObject.Components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter", a);
                }
            _touching.Clear();
            _touching.UnionWith(now);
        }

        // ---------- input and application ----------
        // Pointer events reach the button in the next frame, after the Starts, as Unity's event system does.
        public static void Down(GameObject button)
        {
            _pointer.Add(() => { foreach (IPointerDownHandler h in button.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData()); });
        }

        public static void Up(GameObject button)
        {
            _pointer.Add(() => { foreach (IPointerUpHandler h in button.GetComponents<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData()); });
        }

        public static void KeyUp(KeyCode key) { Input.Release(key); }

        public static void Pause(bool paused)
        {
            foreach (Behaviour b in Live()) Send(b, "OnApplicationPause", paused);
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            foreach (Behaviour b in Live()) Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        // Destroys the whole world and clears what the engine keeps between frames.
        public static void Reset()
        {
            // Objects are only marked destroyed, with no OnDisable or OnDestroy sent, unlike Unity
            // unloading a scene, which sends both.
            foreach (GameObject g in _objects) { g.destroyed = true; foreach (Component c in g.Components) c.destroyed = true; }
            _objects.Clear();
            _later.Clear();
            _pointer.Clear();
            _touching.Clear();
            _loading = 0;
            Lines.Clear();
            Errors.Clear();
            GuiLabels.Clear();
            QuitRequested = false;
            Time.Reset();
            Input.BeginFrame();
            Input.EndFrame();
            PlayerPrefs.Clear();
            AudioListener.pause = false;
            RenderSettings.skybox = null;
            if (OnReset != null) OnReset();
        }
    }
}

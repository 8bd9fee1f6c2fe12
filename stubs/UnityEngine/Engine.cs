// Stand-in for the Unity engine: the frame loop. Not part of Unity's API: the small public entry that
// the example host and the tests drive (step frames, press the mouse, pause, quit, read the screen).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal interface IShown
    {
        string Show();
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static List<Action> posted = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static IEnumerable<Component> AllComponents()
        {
            return objects.ToArray().SelectMany(g => g.components.ToArray()).Where(c => !c.destroyed);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return AllComponents().OfType<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList();
        }

        /// <summary>Runs an action at the start of the next frame (how the Android plugins answer).</summary>
        internal static void Post(Action action) { posted.Add(action); }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            int args = value == null ? 0 : 1;
            if (!methods.TryGetValue((type, name, args), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name).ToList();
                    found = candidates.FirstOrDefault(m => value != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                        ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
                }
                methods[(type, name, args)] = found;
            }
            return found;
        }

        internal static void Send(Component c, string message, object value = null)
        {
            if (!(c is MonoBehaviour))
                return;
            MethodInfo m = FindMethod(c.GetType(), message, value);
            if (m == null)
                return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }

        static void SendAll(string message, object value = null)
        {
            foreach (MonoBehaviour b in Running())
                Send(b, message, value);
        }

        /// <summary>One frame: start, physics, Update, coroutines, OnGUI, end of frame, then the deferred destroys.</summary>
        public static void Step(float dt = FrameTime)
        {
            var actions = posted;
            posted = new List<Action>();
            foreach (Action a in actions)
                a();

            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;

            foreach (MonoBehaviour b in Running())
            {
                if (!b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Physics steps once per frame by the scaled frame time, and no FixedUpdate message is
            // ever sent, unlike Unity, which steps physics on a fixed timestep and calls
            // FixedUpdate at each of those steps.
            Physics.Simulate(Time.deltaTime);
            GUI.drawn.Clear();
            // Only Update is sent here, whereas Unity also sends LateUpdate to each running
            // behaviour after every Update has run.
            foreach (MonoBehaviour b in Running())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                    Send(b, "Update");

            RunCoroutines(false);
            // OnGUI is sent once per frame here, where Unity calls it at least twice a frame, once
            // for the layout event and once for repaint, plus once for each input event.
            foreach (MonoBehaviour b in Running())
                Send(b, "OnGUI");
            RunCoroutines(true);
            Input.pressedThisFrame = false;

            DestroyPending();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                    continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                object w = co.waitingOn;
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : !(w is WaitForEndOfFrame) && (!(w is WaitForSeconds s) || Time.time >= s.until) && (!(w is WWW www) || www.isDone);
                if (ready)
                    co.Resume();
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list)
                {
                    if (o.destroyed)
                        continue;
                    // A Transform passed to Destroy is dropped with no message here, whereas Unity
                    // refuses to destroy a Transform and logs an error.
                    if (o is GameObject go)
                        DestroyTree(go);
                    else if (o is Component c && !(c is Transform))
                        DestroyComponent(c);
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.gameObject.activeInHierarchy && c is Behaviour b && b.awoken)
                Send(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.awoken)
                    Send(c, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            go.transform.SetParentSilently(null);
            objects.Remove(go);
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += FrameTime)
                Step();
        }

        /// <summary>Presses the mouse at a screen point for one frame, then releases it for one more.</summary>
        public static void Tap(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseHeld = Input.pressedThisFrame = true;
            Step();
            Input.mouseHeld = false;
            GUIUtility.hotControl = 0;
            Step();
        }

        /// <summary>The app goes to the background for the given seconds, then comes back.</summary>
        public static void Pause(float seconds)
        {
            SendAll("OnApplicationPause", true);
            Time.realtimeSinceStartup += seconds;
            SendAll("OnApplicationPause", false);
        }

        /// <summary>The screen turned: width and height swap.</summary>
        public static void Turn()
        {
            Screen.SetResolution(Screen.height, Screen.width);
        }

        public static void Quit()
        {
            SendAll("OnApplicationQuit");
        }

        /// <summary>What the screen shows: NGUI labels and sprites, what OnGUI drew, and the visible objects.</summary>
        public static List<string> Describe()
        {
            var lines = AllComponents().Where(c => c.gameObject.activeInHierarchy).OfType<IShown>()
                .Select(s => s.Show()).Where(s => s != null).ToList();
            lines.AddRange(GUI.drawn);
            return lines;
        }
    }
}

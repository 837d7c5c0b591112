// Stand-in for the Unity engine: the engine's part that a host drives. EngineHost runs frames
// (Awake, Start, FixedUpdate, the plain physics step, Update, LateUpdate); Input answers the keys the
// host presses; SceneManager switches scenes. The host builds each scene's objects itself.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> toAwake = new List<Component>();
        static readonly List<Component> toStart = new List<Component>();
        static readonly Dictionary<(System.Type, string), MethodInfo[]> methods = new Dictionary<(System.Type, string), MethodInfo[]>();

        // Clears the world: every object, the active scene, the keys and the time scale.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) go.DestroyTree();
            toAwake.Clear();
            toStart.Clear();
            Input.Clear();
            Time.timeScale = 1f;
            SceneManagement.SceneManager.active = "";
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour) toAwake.Add(c);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Seconds(float seconds) => Frames((int)System.Math.Ceiling(seconds * 60f - 0.001f));

        public static void Frame()
        {
            Input.NextFrame();
            toAwake.RemoveAll(c => c.destroyed);
            toStart.RemoveAll(c => c.destroyed);
            List<Component> awaking = toAwake.Where(c => c.gameObject.activeInHierarchy).ToList();
            toAwake.RemoveAll(awaking.Contains);
            // Awake runs only in the next Frame call here, while Unity calls it inside
            // AddComponent when the object is active.
            foreach (Component c in awaking) if (!c.destroyed) Call(c, "Awake", null);
            toStart.AddRange(awaking);
            List<Component> starting = toStart.Where(Live).ToList();
            toStart.RemoveAll(starting.Contains);
            foreach (Component c in starting) if (Live(c)) Call(c, "Start", null);

            List<Component> running = objects.SelectMany(o => o.components).Where(c => c is MonoBehaviour && !toAwake.Contains(c) && !toStart.Contains(c)).ToList();
            // FixedUpdate and the physics step run once per frame here, whereas Unity runs them on
            // their own fixed timestep, zero or several times in a frame.
            if (Time.timeScale > 0f)
            {
                foreach (Component c in running) if (Live(c)) Call(c, "FixedUpdate", null);
                foreach (Rigidbody body in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Rigidbody>().ToList())
                    body.Step(Time.deltaTime);
            }
            foreach (Component c in running) if (Live(c)) Call(c, "Update", null);
            foreach (Component c in running) if (Live(c)) Call(c, "LateUpdate", null);
        }

        static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && ((Behaviour)c).enabled;

        // The scripts' own methods, private ones too, are called by name as the engine does.
        internal static void Call(Component c, string name, object argument)
        {
            if (!methods.TryGetValue((c.GetType(), name), out MethodInfo[] found))
            {
                found = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                methods[(c.GetType(), name)] = found;
            }
            MethodInfo withArgument = found.FirstOrDefault(m => m.GetParameters().Length == 1 && (argument == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(argument)));
            MethodInfo plain = found.FirstOrDefault(m => m.GetParameters().Length == 0);
            try
            {
                if (withArgument != null) withArgument.Invoke(c, new[] { argument });
                else plain?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void LoadScene(string name)
        {
            // Objects go at once and no new ones are built, whereas Unity finishes the load in the
            // next frame and builds the scene's saved objects.
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) go.DestroyTree();
            SceneManagement.SceneManager.active = name;
        }
    }

    public static class Time
    {
        // One frame is 1/60 s.
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// The value depends on timeScale alone here, while Unity measures the real time each frame
        /// took.
        /// </summary>
        public static float deltaTime => timeScale / 60f;
    }

    public enum KeyCode { Tab, C, Q, X, Z, Alpha1, Alpha2, Alpha3, Alpha4, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        // True only in the first frame after the press.
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static void Press(KeyCode key)
        {
            if (held.Add(key)) pressed.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }

        internal static void Clear()
        {
            held.Clear();
            pressed.Clear();
            down.Clear();
        }
    }

    public static class Application
    {
        /// <summary>
        /// The value is only stored, because frames here run when the host calls them, while Unity
        /// paces its frames by this value.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active = "";

        public static Scene GetActiveScene() => new Scene { name = active };

        // Destroys every object not kept by DontDestroyOnLoad; the host then builds the new scene.
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
    }
}

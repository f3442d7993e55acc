// Stand-in for the engine (UnityEngine): the host's part. It keeps the scene, runs its frames at a
// fixed step, takes the input for the next frame and shows what the last frame put on screen.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameStepS = 1f / 30;

        private static readonly List<Component> scene = new List<Component>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static bool QuitRequested { get; internal set; }

        public static string LastOpenedURL { get; internal set; }

        /// <summary>
        /// Every control that the last frame's OnGUI drew, in drawing order.
        /// </summary>
        public static IList<GUIControl> Controls
        {
            get { return GUI.drawn; }
        }

        /// <summary>
        /// Empties the scene and starts the clock, the input and the device afresh.
        /// </summary>
        public static void Reset(int width, int height, RuntimePlatform platform, string operatingSystem, string prefsPath, float dpi = 96)
        {
            foreach (Component component in scene)
                component.destroyed = true;
            scene.Clear();
            toDestroy.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Resize(width, height);
            Screen.dpi = dpi;
            Screen.fullScreen = false;
            Application.platform = platform;
            Application.targetFrameRate = -1;
            SystemInfo.operatingSystem = operatingSystem;
            PlayerPrefs.path = prefsPath;
            PlayerPrefs.Reload();
            Input.mouseHeld = false;
            Input.mousePosition = Vector3.zero;
            EndInput();
            QuitRequested = false;
            LastOpenedURL = null;
            GUI.BeginFrame();
        }

        public static void Resize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>
        /// An object kept as a prefab: it is not in the scene and none of its scripts run.
        /// </summary>
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, false);
        }

        // Input for the next frame; x and y are pixels from the top left, as GUI rectangles are.
        public static void PointerDown(float x, float y)
        {
            PointerMove(x, y);
            Input.mouseHeld = true;
            Input.mouseDown = true;
        }

        public static void PointerMove(float x, float y)
        {
            Input.mousePosition = new Vector3(x, Screen.height - y, 0);
        }

        public static void PointerUp()
        {
            Input.mouseHeld = false;
            Input.mouseUp = true;
        }

        public static void KeyDown(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        /// <summary>
        /// Audio runs on, then every script not yet started gets Start, then every live script
        /// gets Update and then OnGUI, in the order they were made. Destroyed objects go last.
        /// </summary>
        public static void RunFrame()
        {
            Time.deltaTime = FrameStepS;
            Time.time += FrameStepS;

            foreach (Component source in Live(typeof(AudioSource)))
                ((AudioSource)source).Advance(Time.deltaTime);

            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour script in scripts)
            {
                if (!script.started && !script.destroyed)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (!script.destroyed)
                    Send(script, "Update");
            }

            GUI.BeginFrame();
            foreach (MonoBehaviour script in Scripts())
                Send(script, "OnGUI");
            GUI.EndFrame();

            // OnDestroy may destroy more, such as a script's own materials.
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object obj in batch)
                {
                    if (obj is MonoBehaviour && !obj.destroyed)
                        Send((MonoBehaviour)obj, "OnDestroy");
                    obj.destroyed = true;
                }
            }
            scene.RemoveAll(component => component.destroyed);
            EndInput();
        }

        /// <summary>
        /// Enabled renderers of live objects, in the order they were made.
        /// </summary>
        public static List<Renderer> VisibleRenderers()
        {
            List<Renderer> renderers = new List<Renderer>();
            foreach (Component component in Live(typeof(Renderer)))
            {
                if (((Renderer)component).enabled)
                    renderers.Add((Renderer)component);
            }
            return renderers;
        }

        internal static void Register(Component component)
        {
            scene.Add(component);
        }

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour && component.gameObject.inScene)
                Send((MonoBehaviour)component, "Awake");
        }

        internal static void MarkForDestroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
                toDestroy.AddRange(gameObject.components);
            toDestroy.Add(obj);
        }

        internal static Object FindLive(Type type)
        {
            foreach (Component component in Live(type))
                return component;
            return null;
        }

        internal static IEnumerable<Component> Live(Type type)
        {
            foreach (Component component in scene.ToArray())
            {
                if (!component.destroyed && type.IsInstanceOfType(component))
                    yield return component;
            }
        }

        private static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (Component component in Live(typeof(MonoBehaviour)))
            {
                if (((MonoBehaviour)component).enabled)
                    scripts.Add((MonoBehaviour)component);
            }
            return scripts;
        }

        private static void Send(MonoBehaviour script, string message)
        {
            Type type = script.GetType();
            MethodInfo method;
            if (!messages.TryGetValue((type, message), out method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method != null)
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        private static void EndInput()
        {
            Input.mouseDown = false;
            Input.mouseUp = false;
            Input.keysDown.Clear();
        }
    }
}

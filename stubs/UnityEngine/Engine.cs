// Stand-in for the Unity engine: the host's side of it. The program that does the engine's part registers the scene
// builder, sets the touches and the pressed GUI button for the next frame, and runs frames here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        #region fields

        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<string> Labels = new List<string>();
        public static readonly List<string> Buttons = new List<string>();
        public static string Pressed;
        public static bool Running;

        internal static readonly List<GameObject> Destroyed = new List<GameObject>();
        internal static int? LevelToLoad;
        private static Action<int> sceneBuilder;

        #endregion fields

        #region methods

        // Clears everything, then builds scene 0.
        public static void Start(Action<int> builder)
        {
            Objects.Clear();
            Destroyed.Clear();
            LevelToLoad = null;
            Pressed = null;
            Input.touches = new Touch[0];
            Running = true;
            sceneBuilder = builder;
            sceneBuilder(0);
        }

        public static void Frame()
        {
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }

            Behaviours().Where(b => b.started).ToList().ForEach(b => Call(b, "Update"));
            Labels.Clear();
            Buttons.Clear();
            // OnGUI runs once each frame in this stub, while Unity can call it several times a
            // frame for layout and events.
            Behaviours().Where(b => b.started).ToList().ForEach(b => Call(b, "OnGUI"));

            Pressed = null;
            // Touches last one frame here, unlike Unity, where a held touch stays in Input.touches
            // until it ends.
            Input.touches = new Touch[0];
            EndFrame();
        }

        private static void EndFrame()
        {
            for (var i = 0; i < Destroyed.Count; i++)
            {
                Remove(Destroyed[i]);
            }

            Destroyed.Clear();

            if (LevelToLoad != null)
            {
                var level = LevelToLoad.Value;
                LevelToLoad = null;
                Destroyed.AddRange(Objects.Where(o => !o.kept));
                EndFrame();
                sceneBuilder(level);
            }
        }

        private static void Remove(GameObject gameObject)
        {
            if (!Objects.Remove(gameObject))
            {
                return;
            }

            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.started))
            {
                Call(behaviour, "OnDestroy");
            }

            gameObject.transform.children.ToList().ForEach(c => Remove(c.gameObject));
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            var info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (info != null)
            {
                info.Invoke(behaviour, null);
            }
        }

        #endregion methods
    }

    public static class Application
    {
        #region fields

        public static string persistentDataPath
        {
            // Taken from the PERSISTENT_DATA_PATH environment variable, else the current
            // directory, where Unity gives a per-application folder of the platform.
            get { return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Environment.CurrentDirectory; }
        }

        #endregion fields

        #region methods

        public static void LoadLevel(int index)
        {
            Engine.LevelToLoad = index;
        }

        public static void Quit()
        {
            Engine.Running = false;
        }

        #endregion methods
    }

    public static class Resources
    {
        #region fields

        private static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        #endregion fields

        #region methods

        public static T Load<T>(string path) where T : Object
        {
            return LoadFile(Path.Combine(root, path + (typeof(T) == typeof(Sprite) ? ".png" : ".txt"))) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var files = Directory.GetFiles(Path.Combine(root, path)).OrderBy(f => f, StringComparer.Ordinal);
            return files.Select(LoadFile).OfType<T>().ToArray();
        }

        private static Object LoadFile(string file)
        {
            if (!File.Exists(file))
            {
                return null;
            }

            var name = Path.GetFileNameWithoutExtension(file);

            if (!file.EndsWith(".png"))
            {
                return new TextAsset { name = name, text = File.ReadAllText(file) };
            }

            // A PNG's width and height stand big-endian at bytes 16 and 20.
            var bytes = File.ReadAllBytes(file);
            var width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
            var height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];

            return new Sprite
            {
                name = name,
                rect = new Rect(0, 0, width, height),
                bounds = new Bounds { size = new Vector3(width / 100f, height / 100f, 0) }
            };
        }

        #endregion methods
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds every frame in this stub; in Unity deltaTime is the measured time
        /// since the last frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here, where Unity reports the real screen's size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static ScreenOrientation orientation;
    }

    public enum ScreenOrientation
    {
        LandscapeLeft
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType = DeviceType.Handheld;
    }

    public enum DeviceType
    {
        Handheld,
        Desktop
    }

    public static class Input
    {
        #region fields

        public static Touch[] touches = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        #endregion fields

        #region methods

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        #endregion methods
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }
}

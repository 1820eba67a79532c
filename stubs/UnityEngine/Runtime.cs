// Stand-in for the Unity engine (UnityEngine): time, screen, input set by the host, logging,
// resources, player prefs kept in a file, and quitting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static float _time_since_level_load;

        public static float timeSinceLevelLoad { get { return _time_since_level_load; } }

        internal static void _advance(float real)
        {
            deltaTime = real * timeScale;
            time += deltaTime;
            _time_since_level_load += deltaTime;
        }

        internal static void _reset()
        {
            deltaTime = time = _time_since_level_load = 0;
            timeScale = 1f;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        /// <summary>
        /// The fullscreen flag is ignored and the size changes at once; Unity applies a resolution
        /// change only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Escape,
        Space,
        Delete
    }

    /// <summary>
    /// The host sets the pointer, the button going down, keys and the wheel for one frame.
    /// </summary>
    public static class Input
    {
        static bool _mouse_down;
        static HashSet<KeyCode> _keys_down = new HashSet<KeyCode>();
        static HashSet<KeyCode> _keys_up = new HashSet<KeyCode>();
        static float _wheel;

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can read as down; Unity also reports the right and middle buttons.
            return button == 0 && _mouse_down;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keys_down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _keys_up.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            // Any other axis name reads as 0 here, whereas Unity throws an ArgumentException for
            // an axis that is not set up.
            return axisName == "Mouse ScrollWheel" ? _wheel : 0f;
        }

        public static void PressMouseButton()
        {
            _mouse_down = true;
        }

        public static void PressKey(KeyCode key)
        {
            _keys_down.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            _keys_up.Add(key);
        }

        public static void TurnWheel(float delta)
        {
            _wheel = delta;
        }

        internal static void _endFrame()
        {
            _mouse_down = false;
            _keys_down.Clear();
            _keys_up.Clear();
            _wheel = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR: " + message);
        }

        public static void LogException(Exception exception)
        {
            var where = (exception.StackTrace ?? "").Split('\n').FirstOrDefault();
            LogError(exception.GetType().Name + ": " + exception.Message + " " + (where ?? "").Trim());
        }
    }

    public static class Application
    {
        /// <summary>
        /// Read by the host, which ends its run.
        /// </summary>
        public static bool quitRequested { get; internal set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; private set; }
    }

    /// <summary>
    /// Prefabs registered by the host under their paths; text assets read from Folder (the game's
    /// Resources folder), "Levels/1" being "Levels/1.bytes".
    /// </summary>
    public static class Resources
    {
        static Dictionary<string, Object> _registered = new Dictionary<string, Object>();

        public static string Folder { get; set; }

        public static void Register(string path, Object asset)
        {
            _registered[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static Object Load(string path)
        {
            Object asset;
            if (_registered.TryGetValue(path, out asset))
            {
                return asset;
            }
            var file = Folder == null ? null : Path.Combine(Folder, path + ".bytes");
            if (file != null && File.Exists(file))
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    /// <summary>
    /// Ints kept in Folder/playerprefs.txt, written at each change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> _ints;
        static string _folder = ".";

        public static string Folder
        {
            get { return _folder; }
            set
            {
                _folder = value;
                _ints = null;
            }
        }

        static string _file { get { return Path.Combine(_folder, "playerprefs.txt"); } }

        static Dictionary<string, int> _data()
        {
            if (_ints == null)
            {
                _ints = File.Exists(_file)
                    ? File.ReadAllLines(_file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
            return _ints;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return _data().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _data()[key] = value;
            Directory.CreateDirectory(_folder);
            File.WriteAllLines(_file, _ints.Select(p => p.Key + "=" + p.Value));
        }
    }
}

// Stand-in for the Unity engine: services (Debug, Application, PlayerPrefs, Screen, QualitySettings, Resources, Time, Input).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Log,
        Warning,
        Error,
        Exception
    }

    public static class Debug
    {
        // Raised for every message, so tests can watch for errors.
        public static event Action<LogType, string> Logged;

        public static void Log(object message)
        {
            Write(LogType.Log, "", message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, "[warning] ", message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, "[error] ", message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, "[exception] ", exception);
        }

        private static void Write(LogType type, string mark, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log)
            {
                Console.Out.WriteLine(text);
            }
            else
            {
                Console.Error.WriteLine(mark + text);
            }
            Logged?.Invoke(type, text);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed false here, while Unity reports true when the game runs inside the editor.
        /// </summary>
        public static bool isEditor => false;

        // Read on every access, so an environment variable can move it.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MiniGames");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    // Kept as a JSON file in persistentDataPath.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                string file = FilePath;
                if (_values == null || file != _loadedFrom)
                {
                    _loadedFrom = file;
                    _values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        internal static void Reload()
        {
            _values = null;
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        /// <summary>
        /// Only this call writes the file here, while Unity also saves preferences by itself when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }

        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, while Unity reports the current window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Both the names and level 5 ("Ultra", the last entry) are fixed here, while Unity reads
        /// them from the project's quality settings.
        /// </summary>
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel() => 5;
    }

    // Loads from the Resources folder copied beside the program: .wav as AudioClip, .txt/.json as TextAsset.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (typeof(T).IsAssignableFrom(typeof(AudioClip)) && File.Exists(file + ".wav"))
            {
                return ReadWave(file + ".wav", name) as T;
            }
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in new[] { ".txt", ".json" })
                {
                    if (File.Exists(file + extension))
                    {
                        return new TextAsset(File.ReadAllText(file + extension)) { name = name } as T;
                    }
                }
            }
            return null;
        }

        // Reads only the header: the clip's length is data bytes / (channels * bytes per sample * rate).
        private static AudioClip ReadWave(string file, string name)
        {
            using (var reader = new BinaryReader(File.OpenRead(file)))
            {
                int channels = 1, rate = 44100, bits = 16;
                reader.ReadBytes(12);
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    int size = reader.ReadInt32();
                    if (id == "fmt ")
                    {
                        byte[] fmt = reader.ReadBytes(size);
                        channels = BitConverter.ToInt16(fmt, 2);
                        rate = BitConverter.ToInt32(fmt, 4);
                        bits = BitConverter.ToInt16(fmt, 14);
                    }
                    else if (id == "data")
                    {
                        int frameBytes = Math.Max(1, channels * bits / 8);
                        return AudioClip.Create(name, size / frameBytes, channels, rate, false);
                    }
                    else
                    {
                        reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                    }
                }
            }
            return AudioClip.Create(name, 0, 1, 44100, false);
        }
    }

    // Game time only: advanced by EngineHost.Frame, never read from the wall clock.
    public static class Time
    {
        public static float deltaTime => EngineHost.FrameTime;
        public static float time => (float)Engine.Now;
        public static int frameCount => Engine.FrameCount;
    }

    public enum KeyCode
    {
        UpArrow,
        DownArrow
    }

    // Fed by the host (EngineHost.SetMouse, PressKey); downs and ups last one frame.
    public static class Input
    {
        internal static Vector3 _mousePosition;
        internal static bool _mouseWanted;
        private static bool _mouseHeld;
        private static bool _mouseDown;
        private static bool _mouseUp;
        internal static readonly HashSet<KeyCode> _keysPressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition => _mousePosition;

        /// <summary>
        /// Only button 0 can ever read true here, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && _mouseUp;

        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);

        internal static void BeginFrame()
        {
            _mouseDown = _mouseWanted && !_mouseHeld;
            _mouseUp = !_mouseWanted && _mouseHeld;
            _mouseHeld = _mouseWanted;
            _keysDown.Clear();
            _keysDown.UnionWith(_keysPressed);
            _keysPressed.Clear();
        }

        internal static void Clear()
        {
            _mousePosition = Vector3.zero;
            _mouseWanted = _mouseHeld = _mouseDown = _mouseUp = false;
            _keysDown.Clear();
            _keysPressed.Clear();
        }
    }
}

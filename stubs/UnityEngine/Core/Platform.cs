// Stand-in for the Unity engine (UnityEngine): the device and its services (Debug log, Application, Screen, SystemInfo, Handheld, PlayerPrefs, Android JNI).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    /// <summary>Writes each message to standard output and raises Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", "");

        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", "");

        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", "");

        public static void LogException(Exception exception)
        {
            // The reflection frames of the message call are left out.
            IEnumerable<string> frames = (exception.StackTrace ?? "").Split('\n')
                .Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"));
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, string.Join("\n", frames).TrimEnd());
        }

        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        private static void Write(LogType type, string condition, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            // Messages go to standard output here; in Unity they go to the Console window or the
            // player log.
            Console.WriteLine(prefix + condition + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            Application.RaiseLog(condition, stackTrace, type);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese,
        Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak,
        Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional,
        Hungarian, Unknown
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>
    /// The device is an Android phone. Folders come from Host.Init: persistentDataPath is the data folder,
    /// temporaryCachePath its "Cache" and dataPath its "Data" subfolder. systemLanguage and
    /// internetReachability can be set by the host (defaults: English, Wi-Fi).
    /// </summary>
    public static class Application
    {
        internal static string s_DataFolder;

        public static event LogCallback logMessageReceived;

        internal static void Reset()
        {
            logMessageReceived = null;
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static string persistentDataPath => Folder("");

        public static string temporaryCachePath => Folder("Cache");

        public static string dataPath => Folder("Data");

        /// <summary>
        /// This is a fixed value here, as are identifier and version below; in Unity, productName,
        /// identifier and version come from the build's Player Settings.
        /// </summary>
        public static string productName => "Cubes";

        public static string identifier => "com.example.cubes";

        public static string version => "1.0";

        /// <summary>
        /// This is always Android here; Unity reports the platform the player is actually running
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            // This only logs the URL; Unity opens it in the system's browser or URL handler.
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            // Unity ends the player here, but this only runs Host.Quit (OnApplicationQuit, then
            // PlayerPrefs.Save), and the process and its frame loop keep going.
            Host.Quit();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        private static string Folder(string sub)
        {
            if (s_DataFolder == null)
            {
                Host.Init();
            }
            string path = Path.Combine(s_DataFolder, sub);
            Directory.CreateDirectory(path);
            return path.TrimEnd('/', '\\');
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280x720; Unity reports the current screen or window size.
        /// </summary>
        public static int width => 1280;

        public static int height => 720;
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed values; Unity reports those of the real device.
        /// </summary>
        public static string deviceName => "Headless";

        public static string deviceModel => "Stand-in";

        public static DeviceType deviceType => DeviceType.Handheld;
    }

    public static class Handheld
    {
        /// <summary>Logs the movie; it has played to its end when the call returns.</summary>
        public static bool PlayFullScreenMovie(string path)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
            return true;
        }
    }

    /// <summary>
    /// Kept in memory; read lazily from prefs.json in persistentDataPath ({"ints":{},"strings":{}})
    /// and written there by Save() (and Host.Quit).
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store s_Store;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        private static Store Values
        {
            get
            {
                if (s_Store == null)
                {
                    s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return s_Store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.ints.TryGetValue(key, out int v) ? v : defaultValue;


        public static string GetString(string key, string defaultValue = "") => Values.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Values.ints[key] = value;
        }


        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Values.strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Values.ints.ContainsKey(key) || Values.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.ints.Remove(key);
            Values.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            s_Store = new Store();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>Forgets the values in memory (they are read again from the file when next needed).</summary>
        internal static void Unload()
        {
            s_Store = null;
        }
    }

    /// <summary>The device's Java side: fields and calls answer default values (a Java object for AndroidJavaObject); calls are logged.</summary>
    public class AndroidJavaObject
    {
        /// <summary>
        /// Both arguments are ignored; Unity creates the Java object through JNI.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { }

        public T Get<T>(string fieldName) => Answer<T>(fieldName);

        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);

        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log("Android: " + methodName + "(" + string.Join(", ", args) + ")");
            return Answer<T>(methodName);
        }

        private static T Answer<T>(string name)
        {
            return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

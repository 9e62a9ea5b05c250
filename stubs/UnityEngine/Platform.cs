// Stand-in for the Unity engine: PlayerPrefs (a file), Application, and the Android bridge (a device that logs each call).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data = new Dictionary<string, string>();
        static string file;

        internal static void Load(string dir)
        {
            file = dir == null ? null : Path.Combine(dir, "PlayerPrefs.json");
            data = file != null && File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        static void Set(string key, string value)
        {
            if (data.TryGetValue(key, out string old) && old == value) return;
            data[key] = value;
            // Writes the file on every changed value, while Unity keeps changes in memory until
            // Save or quit.
            Save();
        }
        static string Get(string key, char type) => data.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i" + value.ToString(CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetString(string key, string value) => Set(key, "s" + value);
        public static bool HasKey(string key) => data.ContainsKey(key);

        public static void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(data));
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath => Engine.dataPath;
        public static NetworkReachability internetReachability =>
            Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        /// <summary>
        /// Only logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>
        /// Only logs, while Unity closes the application.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            Debug.Log("Android: new " + className + Args(args));
        }
        internal AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) => Debug.Log("Android: " + className + "." + methodName + Args(args));
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Result<T>(className + "." + methodName, this);
        }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Result<T>(className + "." + methodName, null);
        }
        public T GetStatic<T>(string fieldName) => Result<T>(className + "." + fieldName, null);
        public override string ToString() => className;

        /// <summary>
        /// No Java code runs: a string result is the member's own name, an object result is this
        /// object or a new one named after the member, and any other type gets its default.
        /// </summary>
        static T Result<T>(string name, AndroidJavaObject self)
        {
            if (typeof(T) == typeof(string)) return (T)(object)name;
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)(self ?? new AndroidJavaObject(name));
            return default;
        }
        static string Args(object[] args) => "(" + string.Join(", ", (args ?? new object[0]).Select(a => a ?? "null")) + ")";
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

// Stand-in for Unity's runtime services: Application, Input, Debug, Resources, scenes, PlayerPrefs, JsonUtility, device info.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum KeyCode { None, Escape, Return, Space, Backspace }
    public enum SystemLanguage { English, Turkish }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string persistentDataPath { get { return Engine.dataPath; } }
        public static string loadedLevelName { get { return Engine.sceneName; } }

        public static void OpenURL(string url) { Engine.Out.WriteLine("OpenURL " + url); }
        public static void Quit() { Engine.quitRequested = true; }
        public static void LoadLevel(string name) { Engine.pendingScene = name; }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.pendingScene = name;
            Engine.pendingOperation = new AsyncOperation();
            return Engine.pendingOperation;
        }
    }

    public static class Screen
    {
        public static int sleepTimeout;
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int graphicsShaderLevel { get { return 30; } }
        public static int graphicsMemorySize { get { return 512; } }
        public static int systemMemorySize { get { return 2048; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log.WriteLine(message); }
        public static void LogWarning(object message) { Engine.Log.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Engine.Log.WriteLine("Error: " + message); }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        // A prefab the host registered, else a data file under Resources/ beside the program.
        public static Object Load(string path)
        {
            Object prefab = Engine.Resource(path);
            if (prefab != null) return prefab;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { throw new Exception("AndroidJavaObject " + className + ": not running on Android"); }
        public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException(); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) { throw new NotSupportedException(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw new NotSupportedException(); }
    }

    // Kept as a JSON file in Application.persistentDataPath, written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                : new Dictionary<string, object>();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(values)); }
        static void Set(string key, object value) { values[key] = value; Save(); }

        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) ? Convert.ToString(v) : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, Serializer.Json); }

        public static T FromJson<T>(string json)
        {
            T result = JsonConvert.DeserializeObject<T>(json, Serializer.Json);
            if (result != null) Serializer.FillDefaults(result);
            return result;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
    }
}

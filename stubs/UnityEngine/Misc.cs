// Stands in for the Unity engine's services: Debug, Application, PlayerPrefs, Resources, Screen, Camera, textures, Android and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    // The setters let the host play the Player Settings.
    public static class Application
    {
        static string dataPath;
        public static string companyName { get; set; } = "DefaultCompany";
        public static string productName { get; set; } = "Game";
        public static string bundleIdentifier { get; set; } = "com.DefaultCompany.Game";
        public static string persistentDataPath
        {
            get { return dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName, productName); }
            set { dataPath = value; }
        }
        /// <summary>
        /// Both report false whatever the platform here; in Unity they follow the platform the
        /// player runs on.
        /// </summary>
        public static bool isWebPlayer { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        /// <summary>
        /// Here ExternalEval does nothing and OpenURL only prints; Unity runs the script in the web
        /// page and opens the address in a browser.
        /// </summary>
        public static void ExternalEval(string script) { }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    // Kept as JSON in <persistentDataPath>/playerprefs.json, written on every change.
    public static class PlayerPrefs
    {
        class Data
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static Data data;
        static string file;
        static Data D
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (data == null || f != file) { file = f; data = File.Exists(f) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(f), options) : new Data(); }
                return data;
            }
        }
        static T Get<T>(Dictionary<string, T> d, string key, T defaultValue) { return d.TryGetValue(key, out var v) ? v : defaultValue; }
        static void Set<T>(Dictionary<string, T> d, string key, T value) { DeleteKey(key); d[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { return Get(D.ints, key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(D.floats, key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(D.strings, key, defaultValue); }
        public static void SetInt(string key, int value) { Set(D.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(D.floats, key, value); }
        public static void SetString(string key, string value) { Set(D.strings, key, value); }
        public static bool HasKey(string key) { return D.ints.ContainsKey(key) || D.floats.ContainsKey(key) || D.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { D.ints.Remove(key); D.floats.Remove(key); D.strings.Remove(key); }
        public static void DeleteAll() { data = new Data(); Save(); }
        public static void Save()
        {
            var d = D;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(d, options));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // Reads <AppContext.BaseDirectory>/Resources/<path>.json, else <path> with any extension.
        public static T Load<T>(string path) where T : Object
        {
            string root = Path.Combine(AppContext.BaseDirectory, "Resources"), f = Path.Combine(root, path + ".json");
            string dir = Path.GetDirectoryName(f);
            if (!File.Exists(f)) f = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Any T other than TextAsset or its base types gives null here; Unity also loads
            // textures, audio, prefabs and other assets.
            if (f == null || !typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f) } as T;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable fixed sizes here; in Unity they are read-only and report the real
        /// window.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // Takes the first active, enabled camera with no tag check; Unity's Camera.main
                // returns the first enabled camera tagged MainCamera.
                foreach (var g in Engine.objects.ToArray()) foreach (var c in g.comps) if (c is Camera cam && cam.isActiveAndEnabled) return cam;
                return null;
            }
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// rect and pivot are ignored here, unlike Unity's Sprite.Create.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className) { throw new Exception("AndroidJavaClass " + className + " exists only on Android"); }
        public void CallStatic(string methodName, params object[] args) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene { public int buildIndex { get; internal set; } }

    // Only build index 0 exists; the host builds it through sceneBuilder.
    public static class SceneManager
    {
        public static Action<int> sceneBuilder;
        public static int sceneCountInBuildSettings { get { return 1; } }
        public static void LoadScene(int sceneBuildIndex) { Engine.sceneToLoad = sceneBuildIndex; }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return new AsyncOperation(() => true); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return new Scene { buildIndex = buildIndex }; }
        public static bool SetActiveScene(Scene scene) { return scene.buildIndex == 0; }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) { return buildIndex == 0 ? "Assets/Scene.unity" : ""; }
    }
}

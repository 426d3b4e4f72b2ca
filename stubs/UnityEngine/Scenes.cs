// Stand-in for UnityEngine (Unity's engine): Application (scenes registered by the host, quitting), Resources
// (text files from the data folder, prefabs registered by the host), PlayerPrefs kept in a file, Screen, layers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string dataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn");
        static bool made;

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isPlaying => true;
        /// <summary>
        /// Unity's Application.platform is read-only and reports the running platform; here it can
        /// be set and starts as LinuxPlayer.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Unity's persistentDataPath has no setter; this one can be redirected, and the folder is
        /// created the first time it is read after a change.
        /// </summary>
        public static string persistentDataPath
        {
            get { if (!made) { Directory.CreateDirectory(dataPath); made = true; } return dataPath; }
            set { dataPath = value; made = false; }
        }
        public static void LoadLevel(string name) => EngineLoop.LoadLevel(name, null);
        public static AsyncOperation LoadLevelAsync(string name) => EngineLoop.LoadLevelAsync(name);
        public static void Quit() => EngineLoop.quitRequested = true;
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text { get { using var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true); return r.ReadToEnd(); } }
        public override string ToString() => text;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly string[] extensions = { ".txt", ".json", ".csv", ".bytes" };
        public static string dataFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void RegisterPrefab(string name, GameObject prefab)
        {
            prefab.isPrefab = true;
            prefabs[name] = prefab;
            GameObject.RefreshTree(prefab);
        }

        public static Object Load(string path)
        {
            foreach (string ext in extensions)
            {
                string file = Path.Combine(dataFolder, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return prefabs.TryGetValue(path, out GameObject prefab) && prefab != null ? prefab : null;
        }
    }

    // Values live in "PlayerPrefs.txt" in Application.persistentDataPath, written at each change and read again
    // when that folder changes.
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string folder;

        static Dictionary<string, object> Values
        {
            get
            {
                string dir = Application.persistentDataPath;
                if (values != null && dir == folder) return values;
                folder = dir;
                values = new Dictionary<string, object>();
                string file = Path.Combine(dir, "PlayerPrefs.txt");
                if (!File.Exists(file)) return values;
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[1]), v = Unescape(p[2]);
                    values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
                return values;
            }
        }

        static void Set(string key, object value) { lock (gate) { Values[key] = value; Save(); } }
        static T Get<T>(string key, T defaultValue) { lock (gate) return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);

        public static void Save()
        {
            lock (gate)
            {
                var sb = new StringBuilder();
                foreach (var kv in Values)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
                }
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), sb.ToString());
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The width and height start at fixed values rather than the real window size, and they
        /// change only through SetResolution.
        /// </summary>
        public static int width { get; private set; } = 800;
        public static int height { get; private set; } = 480;
        public static float dpi { get; set; } = 160f;
        /// <summary>
        /// The fullscreen argument is ignored and the new size applies at once, whereas Unity
        /// applies a resolution change only after the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
        public static void RegisterLayer(int layer, string name) => names[layer] = name;
    }
}

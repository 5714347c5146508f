// Stand-in for UnityEngine's Application, Time, Screen, PlayerPrefs, Resources, Debug, Ping and small asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SystemLanguage { English, French, German, Spanish, Italian, Portuguese, Russian, Chinese, Korean, Japanese, Unknown }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "GravityBadgers");
        public static int loadedLevel { get; internal set; }
        public static int levelCount { get { return Host.SceneCount; } }
        public static string persistentDataPath
        {
            get { return dataPath; }
            set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? "en").ToLowerInvariant();
                string[] codes = { "en", "fr", "de", "es", "it", "pt", "ru", "zh", "ko", "ja" };
                int i = Array.FindIndex(codes, c => lang.StartsWith(c));
                // Unity reads the system's language; this reads LANG and picks the enum value by
                // the matching code's position, so codes must keep the enum's order.
                return lang == "c" || lang.StartsWith("c.") || lang.StartsWith("posix") ? SystemLanguage.English : i < 0 ? SystemLanguage.Unknown : (SystemLanguage)i;
            }
        }
        public static void LoadLevel(int index) { Host.RequestLoad(index); }
        public static void LoadLevel(string name) { Host.RequestLoad(Host.SceneIndex(name)); }
        /// <summary>
        /// Logs the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Host.Log("open url: " + url); }
        /// <summary>
        /// Only flags the host and logs; Unity's Quit closes the player.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; Host.Log("quit"); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale = 1;
        internal static void Reset() { time = deltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0; timeScale = 1; }
        internal static void Advance(float step)
        {
            // fixedDeltaTime follows each scaled step and cannot be set, and realtimeSinceStartup
            // adds steps, not wall-clock time, unlike Unity.
            deltaTime = fixedDeltaTime = step * timeScale;
            time += deltaTime; timeSinceLevelLoad += deltaTime; realtimeSinceStartup += step;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 600;
    }

    // Kept in a file in the save folder, so a later run sees what an earlier one saved.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File) ? System.IO.File.ReadAllLines(File).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                        .ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                return values;
            }
        }
        internal static void Reload() { values = null; }
        public static int GetInt(string key, int fallback = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : fallback; }
        public static string GetString(string key, string fallback = "") { return Values.TryGetValue(key, out string v) ? v : fallback; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value); }
        /// <summary>
        /// Writes the file on every set; Unity keeps changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // Finds the asset under the game's Resources folder by its path without extension; null when absent.
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object found)) return found;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            string name = Path.GetFileName(path);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset = ext == ".png" ? Texture2D.FromPng(name, System.IO.File.ReadAllBytes(file))
                : ext == ".wav" || ext == ".ogg" ? new AudioClip { name = name }
                : (Object)new TextAsset(System.IO.File.ReadAllText(file)) { name = name };
            return loaded[path] = asset;
        }
        public static void UnloadUnusedAssets() { }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log("log: " + message); }
        public static void LogWarning(object message) { Host.Log("warning: " + message); }
        public static void LogError(object message) { Host.Log("error: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Handheld { public static void ClearShaderCache() { } }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) { this.text = text; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Gives a shader for any name, unlike Unity, which returns null for one it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    // A real ICMP ping to the address given.
    public sealed class Ping
    {
        readonly System.Threading.Tasks.Task<System.Net.NetworkInformation.PingReply> reply;
        bool reported;
        public readonly string ip;
        public Ping(string address)
        {
            ip = address;
            reply = new System.Net.NetworkInformation.Ping().SendPingAsync(address, 5000);
        }
        public bool isDone
        {
            get
            {
                bool done = reply.IsCompleted && !reply.IsFaulted && reply.Result.Status == System.Net.NetworkInformation.IPStatus.Success;
                if (done && !reported) { reported = true; Host.Log("ping: " + ip + " answered"); }
                return done;
            }
        }
    }
}

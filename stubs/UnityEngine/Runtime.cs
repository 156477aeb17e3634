// Stands in for the Unity engine: time, logging, saved preferences, resources, input, randomness
// and the player's settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
    public static class Time {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad => time - levelStart;
        /// <summary>
        /// Read-only and fixed here; Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        static float levelStart;
        internal static void advance(float step) {
            unscaledDeltaTime = step; unscaledTime += step;
            deltaTime = step * timeScale; time += deltaTime;
        }
        internal static void sceneLoaded() { levelStart = time; }
        internal static void reset() { timeScale = 1; deltaTime = unscaledDeltaTime = time = unscaledTime = levelStart = 0; }
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>A key/value store kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> store {
            get {
                if (values == null || loadedFrom != file) {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }
        static void set(string key, object value) {
            store[key] = JsonSerializer.SerializeToElement(value);
            // Every change is written to the file at once; Unity writes PlayerPrefs to disk only
            // on Save or when the application quits.
            Save();
        }
        public static void Save() {
            File.WriteAllText(file, JsonSerializer.Serialize(store));
        }
        public static bool HasKey(string key) => store.ContainsKey(key);
        public static void DeleteKey(string key) { store.Remove(key); Save(); }
        public static void DeleteAll() { store.Clear(); Save(); }
        public static void SetInt(string key, int value) => set(key, value);
        public static void SetString(string key, string value) => set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) =>
            store.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            store.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
    }

    public class TextAsset : Object {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources {
        /// <summary>Reads Resources/NAME.txt beside the game's assembly.</summary>
        public static T Load<T>(string path) where T : Object {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Only TextAsset loads, and only from .txt files; Unity's Resources.Load returns
            // assets of any type.
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
            return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = path };
        }
    }

    public enum SystemLanguage { Chinese, Danish, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, ChineseSimplified, ChineseTraditional }

    public static class Application {
        /// <summary>The folder named by GAME_DATA_PATH, or one under the user's home.</summary>
        public static string persistentDataPath {
            get {
                var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "train-game");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// Only prints the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        /// <summary>
        /// Only prints the file name; Unity writes the screenshot to that file.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize = 0) => Console.WriteLine("CaptureScreenshot: " + filename);
    }

    public static class SystemInfo {
        /// <summary>
        /// A fixed value here; Unity gives an identifier for the device it runs on.
        /// </summary>
        public static string deviceUniqueIdentifier => "stand-in-device-0001";
    }



    public static class Screen {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum ShadowResolution { Low, High }

    public static class QualitySettings {
        public static int antiAliasing { get; set; } = 2;
        public static float shadowDistance { get; set; } = 40f;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public struct Touch {
        public Vector2 position;
    }

    public static class Input {
        /// <summary>Set by the host: mouse button 0 and the pointer's screen position.</summary>
        public static bool mouseDown;
        public static Vector3 mousePosition { get; set; }
        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static bool backButtonLeavesApp { get; set; }
        public static Touch GetTouch(int index) => throw new ArgumentException("no touches");
        public static bool GetMouseButton(int button) => button == 0 && mouseDown;
        /// <summary>
        /// Always false here; Unity reports the keys pressed in the current frame.
        /// </summary>
        public static bool GetKeyDown(string key) => false;
    }

    public static class Random {
        /// <summary>
        /// Seeded with 1, so each run gives the same numbers unless InitState is called; Unity
        /// starts from a different seed on each run.
        /// </summary>
        static System.Random rng = new System.Random(1);
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        /// <summary>
        /// Three independent Euler angles, which are not uniform over orientations; Unity's
        /// Random.rotation is uniformly distributed.
        /// </summary>
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute {
        internal readonly Type[] types;
        public RequireComponent(Type a, Type b = null, Type c = null) { types = new[] { a, b, c }.Where(t => t != null).ToArray(); }
    }

    public struct LayerMask {
        public int value;
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string name) {
            var i = names.IndexOf(name);
            // An unknown name is added as a new layer and its index returned; Unity's NameToLayer
            // returns -1 for a name with no layer.
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Gizmos {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
    }

    public static class SceneManager {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        public static void LoadScene(string name) => Engine.loadScene(name);
        public static AsyncOperation LoadSceneAsync(string name) {
            var op = new AsyncOperation { scene = name };
            Engine.asyncOps.Add(op);
            return op;
        }
    }
}

namespace UnityEngine.Profiling {
    /// <summary>Only so that the namespace that TutorialController names exists: nothing calls it.</summary>
    public static class Profiler { }
}

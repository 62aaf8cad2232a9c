// Stand-in for the game engine: logging, levels, saved preferences, assets and attributes. Not the engine itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message == null ? "Null" : message.ToString());
        /// <summary>
        /// Prints the same way as Log; Unity marks the message as an error.
        /// </summary>
        public static void LogError(object message) => Log(message);
        /// <summary>
        /// Draws nothing; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only, so no value outlives the process, unlike Unity, which saves to
        /// disk.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
        static int active = -1;
        static int? pending;

        // Host: the builder that creates a level's objects, as its scene file would.
        public static void RegisterLevel(int buildIndex, Action build) => levels[buildIndex] = build;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        // Host: destroys every object and builds the level now.
        public static void LoadLevelNow(int buildIndex)
        {
            pending = null;
            EngineHost.DestroyAll(true);
            Object.pendingDestroys.Clear();
            active = buildIndex;
            // As a scene file: every object is built with its data before any Awake and OnEnable.
            GameObject.loadingLevel = true;
            // An unregistered build index throws here, after every object has already been
            // destroyed; Unity logs an error instead.
            try { levels[buildIndex](); }
            finally { GameObject.loadingLevel = false; }
            foreach (var g in GameObject.all.ToArray()) if (g.transform.parent == null) g.Activate();
            Debug.Log("level loaded: " + buildIndex);
        }

        internal static void LoadPending() { if (pending.HasValue) LoadLevelNow(pending.Value); }
        internal static void Clear() { levels.Clear(); active = -1; pending = null; }
    }
}

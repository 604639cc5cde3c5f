// Stand-in for the Unity engine: scene loading, PlayerPrefs in memory, Debug and Analytics to standard output, Application, attributes, UnityAction.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only int values are kept, and only in memory, so nothing survives the process, unlike
        /// Unity, which saves them to disk.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        public static void Register(int index, Action build) { builders[index] = build; }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Loop.pending.Add((sceneBuildIndex, mode));
            Loop.Drain();
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            // The load goes through the same call as LoadScene instead of running over later
            // frames as in Unity, and the returned operation is a new object that is not tied to
            // that load.
            LoadScene(sceneBuildIndex);
            return new AsyncOperation();
        }

        internal static void Load(int index, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(index, out Action build))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded: no builder registered");
                return;
            }
            if (mode == LoadSceneMode.Single) Loop.Unload();
            Loop.Build(build);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // one line: "Analytics NAME key=value ..."
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var line = new System.Text.StringBuilder("Analytics ").Append(customEventName);
            if (eventData != null)
                foreach (var p in eventData) line.Append(' ').Append(p.Key).Append('=').Append(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            Console.Out.WriteLine(line);
        }
    }
}

// namespaces the scripts name in `using` and call nothing from (the ad service and image effects are not rebuilt)
namespace UnityEngine.Advertisements { static class Placeholder { } }
namespace UnityStandardAssets.ImageEffects { static class Placeholder { } }

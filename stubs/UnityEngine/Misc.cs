// Stand-in for Unity's Debug, Random, Application, Screen, Input, Resources, Gizmos and the script
// attributes (Unity engine, not available here): logs go to stdout, no device input, scenes load
// through the host's Application.sceneBuilder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
            Engine.errors.Add(exception.ToString());
        }
    }

    public static class Random
    {
        /// <summary>
        /// A fixed starting seed makes every run draw the same sequence, while Unity seeds its
        /// generator differently at each launch.
        /// </summary>
        static System.Random rng = new System.Random(12345);
        static int seedValue = 12345;
        public static int seed { get { return seedValue; } set { seedValue = value; rng = new System.Random(value); } }
        public static float value { get { return (float)rng.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = insideUnitSphere;
                    if (v.sqrMagnitude > 1e-4f) return v.normalized;
                }
            }
        }
    }

    public static class Application
    {
        public static Action<string> sceneBuilder;
        public static List<string> levels = new List<string>();
        public static string loadedLevelName = "";
        public static int loadedLevel;
        public static bool isLoadingLevel;
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate = -1;
        public static event Action quitting;
        internal static void Quit() { if (quitting != null) quitting(); }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Input
    {
        public static float GetAxisRaw(string axisName) { return 0f; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
    }

    public static class Resources
    {
        /// <summary>
        /// Every path yields a fresh instance named after the path, whereas Unity's Resources.Load
        /// returns null when no asset exists there.
        /// </summary>
        public static T Load<T>(string path) where T : Object { var o = (T)Activator.CreateInstance(typeof(T), true); o.name = path; return o; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }
}

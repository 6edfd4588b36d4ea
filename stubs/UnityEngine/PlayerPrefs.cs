// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not available here): int/float/string values kept
// in a JSON file named by the environment variable PLAYERPREFS_PATH (default: playerprefs.json beside
// the program), loaded on first use and by Engine.Reset, written on Save and after a frame that changed it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        internal static bool dirty;

        static string FilePath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "playerprefs.json") : p;
            }
        }

        internal static void Load()
        {
            // Values live only in this JSON file and are written by Save or by the engine after a
            // changed frame, unlike Unity, which keeps them in the platform's own store (registry,
            // plist and the like) and also writes them when the application quits.
            store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
            dirty = false;
        }

        static Store S { get { if (store == null) Load(); return store; } }

        static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

        public static int GetInt(string key, int defaultValue = 0) { return S.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return S.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return S.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; dirty = true; }
        public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; dirty = true; }
        public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; dirty = true; }

        public static void Save()
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S));
            dirty = false;
        }
    }
}

// Stand-in for UnityEngine.PlayerPrefs (Unity's engine is not available here): kept in memory, saved to PlayerPrefs.json in Application.persistentDataPath.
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

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Store Prefs
        {
            get
            {
                if (store != null) return store;
                try { if (File.Exists(FilePath)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)); }
                catch (JsonException) { }
                return store ?? (store = new Store());
            }
        }

        public static void SetInt(string key, int value) { DeleteKey(key); Prefs.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Prefs.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Prefs.strings[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Prefs.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Prefs.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Prefs.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void DeleteKey(string key) { Prefs.ints.Remove(key); Prefs.floats.Remove(key); Prefs.strings.Remove(key); }
        public static void DeleteAll() { store = new Store(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }

        internal static void SaveIfLoaded() { if (store != null) Save(); }
    }
}

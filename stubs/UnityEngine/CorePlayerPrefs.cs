// Stand-in for Unity's engine core: UnityEngine.PlayerPrefs, kept as JSON in the file EngineHost.PrefsPath
// (default ~/.zombiegame/prefs.json); every change is written through.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Stores only ints and strings in this stub; Unity's PlayerPrefs also stores floats.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        internal static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zombiegame", "prefs.json");
        static Store store;
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static Store Data { get { if (store == null) Load(); return store; } }

        internal static int loads;    // how many times the prefs were read from disk (each start of the game reads them)

        internal static void Load()
        {
            loads++;
            store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) ?? new Store() : new Store();
        }

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonSerializer.Serialize(Data, options));
        }

        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            Data.ints.Remove(key); Data.strings.Remove(key);
            into[key] = value;
            // Writes the file on every change in this stub, while Unity keeps changes in memory
            // until Save is called or the application quits.
            Save();
        }
        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value);

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
        public static void DeleteAll() { store = new Store(); Save(); }
    }
}

// Stand-in for Unity's PlayerPrefs (UnityEngine): ints and floats kept in memory and
// written as JSON to the file the host names, by Save and by Application.Quit.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        private static Store store = new Store();
        private static string filePath;

        /// <summary>Set by the host; loads what the file holds, or starts empty.</summary>
        internal static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                store = value != null && File.Exists(value) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(value)) : new Store();
            }
        }

        public static bool HasKey(string key) => store.ints.ContainsKey(key) || store.floats.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            store.ints.Remove(key);
            store.floats.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0) => store.ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => store.floats.TryGetValue(key, out float value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            store.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            store.floats[key] = value;
        }

        public static void Save()
        {
            if (filePath != null)
                File.WriteAllText(filePath, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}

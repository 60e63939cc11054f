// Stand-in for UnityEngine (outside code): settings kept in a JSON file in the engine's data
// folder (EngineLoop.DataRoot). Values are kept as text, so a key set from the host's command
// line reads back through GetInt, GetFloat or GetString.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object sync = new object();
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(EngineLoop.DataFolder(""), "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                    loadedFrom = path;
                }
                return values;
            }
        }

        static string Get(string key)
        {
            lock (sync)
            {
                string value;
                return Values.TryGetValue(key, out value) ? value : null;
            }
        }

        static void Set(string key, string value)
        {
            lock (sync)
            {
                Values[key] = value;
                // Each set writes the file at once. Unity keeps changes in memory until Save is
                // called or the application quits.
                Save();
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int result;
            // A key set through another type still reads back here when its text parses.
            // SetFloat(k, 2f) stores "2", so GetInt(k) gives 2, where Unity gives the default.
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            float result;
            return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key) { return Get(key) != null; }

        public static void DeleteKey(string key)
        {
            lock (sync)
            {
                if (Values.Remove(key)) { Save(); }
            }
        }

        public static void DeleteAll()
        {
            lock (sync)
            {
                Values.Clear();
                Save();
            }
        }

        public static void Save()
        {
            lock (sync)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
            }
        }
    }
}

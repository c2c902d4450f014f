// Stand-in for the engine's PlayerPrefs: ints and strings kept in a JSON file, at the path in
// the PLAYERPREFS_PATH environment variable, else playerprefs.json in the working folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;

        static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null) Load();
                return _values;
            }
        }

        internal static void Load()
        {
            _values = File.Exists(Path)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Path))
                : new Dictionary<string, object>();
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = (long)value;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        /// <summary>
        /// Only Save writes the file; the engine also saves on quit.
        /// </summary>
        public static void Save() => File.WriteAllText(Path, JsonConvert.SerializeObject(Values, Formatting.Indented));
    }
}

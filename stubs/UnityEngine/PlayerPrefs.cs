// Plain stand-in for the Unity engine: the preferences live in PlayerPrefs.json in the working
// directory, written on every change, so the record lasts from one run to the next.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FilePath = "PlayerPrefs.json";

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void SetString(string key, string value)
        {
            var values = Read();
            values[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        public static string GetString(string key)
        {
            return Read().TryGetValue(key, out var value) ? value : "";
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }
    }
}

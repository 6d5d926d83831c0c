// Small working replacement of the Fs framework, written from its callers: values kept as JSON in
// PlayerPrefs; a missing key gives the default.
using Newtonsoft.Json;
using UnityEngine;

namespace Fs.Utilities
{
    public static class SaveUtility
    {
        public static void SaveJsonToPrefs<T>(string key, T value)
        {
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
        }

        public static T LoadJsonFromPrefs<T>(string key)
        {
            return PlayerPrefs.HasKey(key) ? JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(key)) : default;
        }
    }
}

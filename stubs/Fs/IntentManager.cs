// Small working replacement of the Fs framework, written from its callers: the values that a
// view reads when it opens; a missing key gives the default.
using System.Collections.Generic;

namespace Fs.Framework.Core
{
    public static class IntentManager
    {
        private static readonly Dictionary<string, int> Ints = new Dictionary<string, int>();
        private static readonly Dictionary<string, string> Strings = new Dictionary<string, string>();

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
        }

        public static int GetInt(string key)
        {
            return Ints.GetValueOrDefault(key);
        }

        public static void SetString(string key, string value)
        {
            Strings[key] = value;
        }

        public static string GetString(string key)
        {
            return Strings.GetValueOrDefault(key);
        }

        public static void ClearIntents()
        {
            Ints.Clear();
            Strings.Clear();
        }
    }
}

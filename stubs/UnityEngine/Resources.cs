// Plain stand-in for the Unity engine: an asset is Resources/<path>.json beside the build output,
// loaded once and handed back as the same instance afterwards.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, object> Loaded = new Dictionary<string, object>();

        public static T Load<T>(string path)
        {
            if (!Loaded.TryGetValue(path, out var asset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                asset = JsonConvert.DeserializeObject<T>(File.ReadAllText(file));
                Loaded[path] = asset;
            }
            return (T) asset;
        }
    }
}

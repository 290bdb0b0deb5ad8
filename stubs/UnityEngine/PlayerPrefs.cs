// Stand-in for Unity's UnityEngine.PlayerPrefs: key/value settings kept in "playerprefs.json" under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Store s_store;

        private sealed class Store
        {
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Store Data
        {
            get
            {
                if (s_store == null)
                {
                    s_store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return s_store;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Data.Strings[key] = value;
            // The whole file is written on every set; Unity keeps changes in memory until Save is
            // called or the application quits.
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));

        // Forgets the cache; the file is read again on next access.
        internal static void Reset() => s_store = null;
    }
}

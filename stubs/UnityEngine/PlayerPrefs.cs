// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json in Application.persistentDataPath.
using System.IO;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Caches string preferences from a JSON file, drops the cache on an engine reset so the next
    /// read reloads it, and rewrites the whole file on every set.
    /// </summary>
    public class PlayerPrefs
    {
        private static string loadedPath;
        private static JsonObject values;

        static PlayerPrefs()
        {
            Engine.Resetting += ResetState;
        }

        private static void ResetState()
        {
            loadedPath = null;
            values = null;
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        // The values of the current persistentDataPath, read again when the path changes.
        private static JsonObject Values
        {
            get
            {
                string path = FilePath;
                if (values == null || path != loadedPath)
                {
                    loadedPath = path;
                    values = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
                }
                return values;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            JsonNode value;
            if (Values.TryGetPropertyValue(key, out value) && value is JsonValue text && text.TryGetValue(out string result))
            {
                return result;
            }
            return defaultValue;
        }

        // Unity writes on Save or quit; here every change is written at once.
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, Values.ToJsonString());
        }
    }
}

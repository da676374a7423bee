// Stand-in for the Unity engine's player settings store, application object and asset loading
// (host program), headless: prefs are a JSON file in persistentDataPath, assets are files in the
// output's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Loaded from the file on first use after start or a change of persistentDataPath.
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (JProperty p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        {
                            JToken v = p.Value;
                            prefs[p.Name] = v.Type == JTokenType.Integer ? (int)v : v.Type == JTokenType.Float ? (float)v : (object)(string)v;
                        }
                    }
                }
                return prefs;
            }
        }

        internal static void Drop()
        {
            prefs = null;
        }

        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteAll()
        {
            prefs = new Dictionary<string, object>();
        }

        /// <summary>
        /// Only this call writes the file, unlike Unity, which also writes preferences on its own
        /// when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }
    }

    public static class Application
    {
        static string dataPath;

        public static string persistentDataPath => dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always 1.0 here, unlike Unity, where it is the version set in the player settings.
        /// </summary>
        public static string version => "1.0";

        // Host: where prefs and files are kept; prefs are read again from there.
        public static void SetPersistentDataPath(string path)
        {
            dataPath = path;
            PlayerPrefs.Drop();
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        // A file under <app base dir>/Resources/ named path plus any extension; text files give a TextAsset.
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                // Only .json, .txt and .bytes files load, as a TextAsset, and anything else gives
                // null, unlike Unity, which also loads textures, prefabs and other assets.
                if (ext == ".json" || ext == ".txt" || ext == ".bytes")
                {
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }
}

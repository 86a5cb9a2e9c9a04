/*
 * Saves, checks, loads and deletes one JSON text file per key in Unity's persistent data folder;
 * Load parses the file with JsonUtility.
 */
using System.IO;
using UnityEngine;

namespace Utils
{
    public static class SaveData
    {
        public static void Save(string json, string key)
        {
            File.WriteAllText(GetPath(key), json);
        }

        public static bool Exists(string key)
        {
            return File.Exists(GetPath(key));
        }

        public static T Load<T>(string key)
        {
            return JsonUtility.FromJson<T>(File.ReadAllText(GetPath(key)));
        }

        public static void Delete(string key)
        {
            File.Delete(GetPath(key));
        }

        /// <summary>
        /// For example, key "save" maps to save.json under Application.persistentDataPath.
        /// </summary>
        private static string GetPath(string key)
        {
            return Path.Combine(Application.persistentDataPath, key + ".json");
        }
    }
}

using System.IO;
using UnityEngine;

namespace Dranonor
{
    /// <summary>
    /// One JSON file per path. persistentFlg true keeps it in Application.persistentDataPath,
    /// false in Application.temporaryCachePath.
    /// </summary>
    public static class N_Save
    {
        /// <summary>
        /// Null when nothing is saved under path.
        /// </summary>
        public static T LoadData<T>(string path, bool persistentFlg) where T : class
        {
            string filePath = FilePath(path, persistentFlg);
            if (!File.Exists(filePath)) return null;

            return JsonUtility.FromJson<T>(File.ReadAllText(filePath));
        }

        public static void SaveData<T>(string path, T data, bool persistentFlg)
        {
            string filePath = FilePath(path, persistentFlg);
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, JsonUtility.ToJson(data));
        }

        private static string FilePath(string path, bool persistentFlg)
        {
            return Path.Combine(persistentFlg ? Application.persistentDataPath : Application.temporaryCachePath, path + ".json");
        }
    }
}

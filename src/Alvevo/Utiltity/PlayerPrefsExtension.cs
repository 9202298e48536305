/*
 * Stores a struct under a PlayerPrefs key as a JSON string through JsonUtility and reads it back,
 * giving the default value when the key is missing.
 */
using UnityEngine;

namespace Alvevo.Utiltity
{
    /// <summary>
    /// Keeps a struct in PlayerPrefs as JSON.
    /// </summary>
    public static class PlayerPrefsExtension
    {
        public static T LoadStruct<T>(string key, T defaultValue) where T : struct
        {
            return PlayerPrefs.HasKey(key) ? JsonUtility.FromJson<T>(PlayerPrefs.GetString(key)) : defaultValue;
        }

        public static void SaveStruct<T>(string key, T value) where T : struct
        {
            PlayerPrefs.SetString(key, JsonUtility.ToJson(value));
        }
    }
}

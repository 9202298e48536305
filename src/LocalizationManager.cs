/*
 * Each LocaleDataContainer asset holds key/text pairs for one language and builds a lookup
 * dictionary on first use. On Awake, LocalizationManager publishes itself as Instance and picks
 * the container whose language matches the system language, falling back to the first one. Its
 * GetText forwards to that container and returns an empty string for unknown keys.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LocaleData
{
    public string key;
    [TextArea(3,10)]
    public string text;
}

[CreateAssetMenu(fileName = "New Locale")]
public class LocaleDataContainer : ScriptableObject
{
    public SystemLanguage language;
    public LocaleData[] entries;

    private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

    public string GetText(string key)
    {
        // The dictionary is rebuilt whenever its size differs from the entry count. Duplicate keys
        // keep the count below entries.Length, so the rebuild then runs on every call, and the
        // last duplicate's text wins.
        if (_texts.Count != entries.Length)
        {
            foreach (var entry in entries)
            {
                _texts[entry.key] = entry.text;
            }
        }

        string result;
        if (_texts.TryGetValue(key, out result))
        {
            return result;
        }

        return string.Empty;
    }
}

public class LocalizationManager : MonoBehaviour
{
    private static LocalizationManager _instance;

    public static LocalizationManager Instance { get { return _instance; } }


    public LocaleDataContainer[] locales;
    private LocaleDataContainer _currentLocale;

    private void Awake()
    {
        _instance = this;

        foreach (var localeDataContainer in locales)
        {
            if (Application.systemLanguage == localeDataContainer.language)
            {
                _currentLocale = localeDataContainer;
                break;
            }
        }

        // Requires locales to hold at least one container.
        if (_currentLocale == null)
        {
            _currentLocale = locales[0];
        }
    }

    public string GetText(string key)
    {
        // Valid only after Awake has chosen a locale.
        return _currentLocale.GetText(key);
    }
}

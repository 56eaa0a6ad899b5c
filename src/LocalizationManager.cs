/*
 * Serves localized strings by key for the selected language. A language's JSON resource is loaded
 * the first time that language is needed and kept afterwards. nextLang and changeLangTo move
 * between the two listed languages, and a switch takes effect on the next lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

[Serializable]
public class LocalizationData
{
    public List<LocalizationItem> items;
}

public class LocalizationManager
{
    private static LocalizationManager sharedManager;
    public static LocalizationManager SharedManager
    {
        get
        {
            if (sharedManager == null)
            {
                sharedManager = new LocalizationManager();
            }
            return sharedManager;
        }
    }

    private static string[] languages = { "en", "ru" };
    public string selectedLanguage = languages[0];

    // Texts by language, loaded once each.
    private Dictionary<string, Dictionary<string, string>> texts = new Dictionary<string, Dictionary<string, string>>();

    public string nextLang()
    {
        int index = Array.IndexOf(languages, selectedLanguage);
        // Moves cyclically through the list, wrapping from the last language to the first. An
        // unknown current language gives index -1 and so also the first.
        return languages[(index + 1) % languages.Length];
    }

    public void changeLangTo(string lang)
    {
        selectedLanguage = lang;
    }

    public string getLocalizeStringByKey(string key)
    {
        if (!texts.ContainsKey(selectedLanguage))
        {
            TextAsset data = Resources.Load<TextAsset>("Localization/" + selectedLanguage);
            Dictionary<string, string> items = new Dictionary<string, string>();
            foreach (LocalizationItem item in JsonUtility.FromJson<LocalizationData>(data.text).items)
            {
                // A repeated key keeps its last value.
                items[item.key] = item.value;
            }
            texts[selectedLanguage] = items;
        }
        // A key missing from the loaded language throws KeyNotFoundException.
        return texts[selectedLanguage][key];
    }
}

/*
 * Loads a key-to-text table from one of two JSON TextAssets and serves lookups through a
 * scene-persistent singleton. Awake picks the table from the system language: any Chinese variant
 * gives CN and every other language gives EN. It also sets the ready flag that StartupManager
 * polls before leaving the first scene.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

public class LanguageTexts
{
    public string Score;
    public string Continue;
    public string Skip;
    public string BestScore;
    public string Level;
    public string Bonus;
}

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    private Dictionary<string, string> localizedText;
    private bool isReady = false;
    private string missingTextString = "Localized text not found";

    public string CurrentLanguage = "CN";

    public TextAsset EN;
    public TextAsset CN;


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional){
			LoadLocalizedText("CN");
		}else{
        	LoadLocalizedText("EN");
		}
    }

    public void LoadLocalizedText(string fileName)
    {
        CurrentLanguage = fileName;

        // Only the exact name CN selects the CN asset; any other name loads EN.
        TextAsset file = CurrentLanguage == "CN" ? CN : EN;

        localizedText = new Dictionary<string, string>();
        LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(file.text);

        for (int i = 0; i < loadedData.items.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so keys within a file must be unique, and
            // such a throw leaves isReady unchanged.
            localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
            
        }
        Debug.Log("Data loaded, dictionary contains: " + localizedText.Count + " entries");

        isReady = true;
    }

    public string GetLocalizedValue(string key)
    {
        // An unknown key returns the placeholder text instead of throwing; a table must have been
        // loaded before this is called.
        string result = missingTextString;
        if (localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }

        return result;
    }

    public bool GetIsReady()
    {
        return isReady;
    }
}

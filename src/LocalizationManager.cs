/*
 * Holds the game's translated strings. The CSV grid is read with a header cell at [column, 0]. The
 * column headed "Key" holds the keys, and each other non-empty header names a language.
 * GetDictionary picks a language in this order: the argument, then the saved configuration, then
 * the system language with Chinese mapped to ChineseSimplified, then English. It fills the
 * key-to-text dictionary, marks itself ready and raises OnLanguageChange so that subscribers
 * refresh. One instance lives across scenes and loads the cached or bundled CSV in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value; 
}
[System.Serializable]
public class LocalizationData
{
    public LocalizationItem [] items;
}

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;
    /// <summary>
    /// GetLocalizedValue returns this for any key that is missing, and for every key before a load.
    /// </summary>
    private string missTextString = "Localized text not found";
    private Dictionary<string, string> localizedText;
    private bool isReady = false;
    public delegate void LanguageChangeHandler();
    public event LanguageChangeHandler OnLanguageChange;
    private string defaultLanguage = "English";
    private string defaultKey = "Key";
    public List<string> supportedList;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            GetDictionary(RemoteFilesData.GetLanguageData());
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != null)
        {
            // Only the first instance survives; later copies are destroyed.
            Destroy(gameObject);
        }
    }
    public string GetLocalizedValue(string key)
    {
        string result = missTextString;
        if (localizedText != null && localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }
        return result;
    }

    public bool GetIsReady()
    {
        return isReady;
    }

    public bool GetDictionary(string csvText, string langID = "")
    {
        string[,] grid = CSVReader.SplitCsvGrid(csvText, true);
        // An empty grid returns false and keeps the previous dictionary and ready flag.
        if (grid.Length > 0)
        {
            if (langID == string.Empty)
                langID = Configuration.GetLanguageID();
            if(langID == string.Empty)
            {
                // Chinese is mapped to the ChineseSimplified header name.
                if (Application.systemLanguage == SystemLanguage.Chinese)
                    langID = SystemLanguage.ChineseSimplified.ToString();
                else
                    langID = Application.systemLanguage.ToString();
            }
            

            localizedText = new Dictionary<string, string>();
            supportedList = new List<string>();
            int langKeyID = 0;
            int langValueID = 0;
            //get supported language
            for (int j = 0; j < grid.GetUpperBound(0); ++j)
            {
                string header = grid[j, 0].Trim();
                if (header != string.Empty)
                {
                    // If no column is headed "Key", langKeyID stays 0 and the first column
                    // supplies the keys.
                    if(header == defaultKey)
                    {
                        langKeyID = j;
                    }
                    // The "Key" header is added to the list as well, so supportedList also serves
                    // as the set of header names.
                    supportedList.Add(header);
                }
            }
            // Example: headers Key, English, (blank), French with langID French. supportedList is
            // [Key, English, French], so IndexOf gives 2, and the loop below turns that into grid
            // column 3.
            langValueID = supportedList.IndexOf(langID);
            if (langValueID < 0)
            {
                // If neither the chosen language nor English is found, the index stays -1. The
                // dictionary is then left empty, yet the method still reports ready and returns
                // true.
                langValueID = supportedList.IndexOf(defaultLanguage);
            }
            // supportedList skips empty headers, so the chosen language's grid row is looked up.
            if (langValueID >= 0)
                for (int j = 0; j < grid.GetUpperBound(0); ++j)
                    if (grid[j, 0].Trim() == supportedList[langValueID]) { langValueID = j; break; }

            if (langKeyID >= 0 && langValueID >= 0)
            for (int i = 0; i < grid.GetUpperBound(1); ++i)
            {
                // Rows with an empty key are skipped. Keys must be unique, because Dictionary.Add
                // throws on a repeated key. Literal \n sequences in the text become real line
                // breaks.
                if (grid[langKeyID, i] != string.Empty)
                    localizedText.Add(grid[langKeyID, i], grid[langValueID, i].Replace("\\n", "\n"));
            }
            isReady = true;
            if (OnLanguageChange != null) OnLanguageChange();
            return true;
        }
        return false;
    }
}

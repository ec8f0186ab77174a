/*
 * Writes the translation for its key into the Text on the same object, and rewrites it each time
 * the localization manager raises OnLanguageChange.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LocalizedText : MonoBehaviour {
    public string key;
    Text text;
    LocalizationManager.LanguageChangeHandler handler;
    void Awake()
    {
        text = GetComponent<Text>();

        // If no manager exists at Awake, nothing subscribes and the text is left as it is until
        // Subscribe is called.
        if (LocalizationManager.instance != null)
        {
            Subscribe(LocalizationManager.instance);
            LanguageHasChanged();
        }
    }

    void LanguageHasChanged()
    {
        text.text = LocalizationManager.instance.GetLocalizedValue(key);
    }

    public void Subscribe(LocalizationManager localizationManager)
    {
        // The delegate is kept in a field so OnDestroy can remove the same one.
        handler = LanguageHasChanged;
        localizationManager.OnLanguageChange += handler;
    }

    void OnDestroy()
    {
        if (LocalizationManager.instance != null)
        {
            LocalizationManager.instance.OnLanguageChange -= handler;
        }
    }
}

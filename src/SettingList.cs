/*
 * Builds the settings panel. It shades the sound and music icons from the saved switches and lays
 * out one cloned language button per supported language in rows of three, highlighting the saved
 * one. Clicks come back through LanguageClick, which saves the language, reloads the dictionary
 * and moves the highlight, while selectedId and langItems track which button is lit. The toggles
 * write Configuration first and then redraw their icon, and the other buttons log analytics and
 * hand off to HomeManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class SettingList : MonoBehaviour
{
    public Image sound;
    public Image music;
    public GameObject langItem;
    GameObject[] langItems;
    /// <summary>
    /// RGB 103, 198, 116 scaled to Unity's 0 to 1 range, used for the text of the selected language
    /// button.
    /// </summary>
    Color selectedColor = new Color(103f / 255f, 198f / 255f, 116f / 255f);
    int selectedId;
    void Start()
    {
        DisplayMusicButton();
        DisplaySoundButton();
        string languageId = Configuration.GetLanguageID();
        // Sized to the whole list so langItems and supportedList share indexes.
        langItems = new GameObject[LocalizationManager.instance.supportedList.Count];
        // Starts one row above, so the first -60 step puts the first row at the template's own
        // height.
        float line = 60;
        for(int i= 1; i<LocalizationManager.instance.supportedList.Count; i++)
        {
            GameObject go = Instantiate(langItem);
            langItems[i] = go;
            go.SetActive(true);
            go.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.instance.supportedList[i];
            if (LocalizationManager.instance.supportedList[i] != languageId)
                DeactiveItem(go);
            else
            {
                ActiveItem(go);
                selectedId = i;
            }
            go.transform.SetParent(langItem.transform.parent,false);
            Vector3 v = go.transform.localPosition;
            // Columns cycle left, middle, right, and a new row begins at i = 1, 4, 7 and so on;
            // for example, i = 4 drops line to -60 and sits at x = -145, 60 units below i = 1.
            if (i % 3 == 1)
            {
                line -= 60;
                v.x = -145;
            }
            else
            if (i % 3 == 2)
            {
                v.x = 0;
            }
            else
            {
                v.x = 145;
            }
            v.y += line;
            go.transform.localPosition = v;
            // A fresh copy per iteration; capturing i itself would give every listener the loop's
            // final value.
            int id = i;
            go.GetComponent<Button>().onClick.AddListener(() => { LanguageClick(id); });
            
        }
    }
    void LanguageClick(int i)
    {
        // Clicking the language that is already selected does nothing, not even the click sound.
        if(selectedId != i)
        {
            SoundManager.instance.PlayGameButton();
            string language = LocalizationManager.instance.supportedList[i];
            Configuration.SetLanguageID(language);
            LocalizationManager.instance.GetDictionary(RemoteFilesData.GetLanguageData(), language);
            // If the saved language matched no button, selectedId is still 0 and langItems[0] is
            // null, so there is no old button to deactivate.
            if (langItems[selectedId] != null) DeactiveItem(langItems[selectedId]);
            ActiveItem(langItems[i]);
            selectedId = i;
            AnalysticHelper.ButtonClick(FIRE_EVENT.Change_Language);
        }
    }
    /// <summary>
    /// Marks a button as selected with green text, its background image on and its child "Image"
    /// hidden; DeactiveItem reverses all three.
    /// </summary>
    void ActiveItem(GameObject item)
    {
        item.transform.Find("Text").GetComponent<Text>().color = selectedColor;
        item.transform.GetComponent<Image>().enabled = true;
        item.transform.Find("Image").gameObject.SetActive(false);
    }
    void DeactiveItem(GameObject item)
    {
        item.transform.Find("Image").gameObject.SetActive(true);
        item.transform.GetComponent<Image>().enabled = false;
        item.transform.Find("Text").GetComponent<Text>().color = Color.white;
    }
    public void SoundToggle()
    {
        SoundManager.instance.PlayGameButton();
        // Configuration is flipped first so DisplaySoundButton reads the new state.
        if (Configuration.instance.SoundIsOn())
        {
            Configuration.instance.SetSoundOff();
        }
        else
        {
            Configuration.instance.SetSoundOn();
        }
        DisplaySoundButton();
    }
    public void MusicToggle()
    {
        SoundManager.instance.PlayGameButton();
        // Also starts or stops the home screen music, so the change is heard at once.
        if (Configuration.instance.MusicIsOn())
        {
            Configuration.instance.SetMusicOff();
            HomeManager.instance.groundMusic.StopMusic();
        }
        else {
            Configuration.instance.SetMusicOn();
            HomeManager.instance.groundMusic.PlayMusic();
        }
        DisplayMusicButton();
    }
    /// <summary>
    /// When the switch is off, the icon shows white at 40 percent opacity; when it is on, the icon
    /// is fully opaque.
    /// </summary>
    public void DisplayMusicButton()
    {
        if (Configuration.instance.MusicIsOn())
        {
            music.color = Color.white;
        }
        else {
            Color color = Color.white;
            color.a = 0.4f;
            music.color = color;
        }
    }
    public void DisplaySoundButton()
    {
        if (Configuration.instance.SoundIsOn())
        {
            sound.color = Color.white;
        }
        else
        {
            Color color = Color.white;
            color.a = 0.4f;
            sound.color = color;
        }
    }
    public void RateUs()
    {
        SoundManager.instance.PlayGameButton();
        // Fills the store page pattern with this app's package identifier.
        string pattern = "http://play.google.com/store/apps/details?id={0}";
        string url = pattern.Replace("{0}", Application.identifier);

        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
        AnalysticHelper.ButtonClick(FIRE_EVENT.Button_Rate_Us);
    }
    public void Close()
    {
        SoundManager.instance.PlayGameButton();
        HomeManager.instance.ShowHome();
        this.gameObject.SetActive(false);
    }
    public void ShowAdsPurchase()
    {
        // The click is logged even when ads are already removed; the purchase panel opens only
        // while isNoAds is 0.
        AnalysticHelper.ButtonClick(FIRE_EVENT.Button_Remove_Ads);
        if (Configuration.instance.isNoAds == 0)
        {
            SoundManager.instance.PlayGameButton();
            HomeManager.instance.adsPurchase.gameObject.SetActive(true);
        }
    }
}

/*
 * Keeps app-wide settings in one object that survives scene loads, backing each value with
 * PlayerPrefs under the string keys below. Awake restores the no-ads, music and sound flags into
 * fields, and each setter writes both the field and the stored key so they stay in step. Update
 * routes the Escape key: on the home screen it closes the first open panel in a fixed order or
 * quits, and in the game scene it returns home or cancels the continue prompt. Static helpers read
 * and write language, intro, daily gift and song unlock state straight from PlayerPrefs.
 */
using UnityEngine;

public class Configuration : MonoBehaviour
{
    #region VARS


    public static Configuration instance;


    public static string stringSound ="sound";
    public static string stringMusic = "music";
    public static string stringNoAds = "noads";
    public static string stringIntro = "intro";
    public static string stringDataVersion = "data_version";
    public static string stringLanguageVersion = "language_version";
    public static string stringLanguageID = "language_id";
    public static string stringDailyGiftDate = "dailygift_date";
    public static string stringDailyGiftNumber = "dailygift_number";

    /// <summary>
    /// Set to 1 after the remove-ads purchase completes, otherwise 0; restored in Awake.
    /// </summary>
    public int isNoAds;

    /// <summary>
    /// Cached copies of the stored flags, which count as on when no key has been saved yet.
    /// </summary>
    bool musicIsOn = true;
    bool soundIsOn = true;

    public bool gameloaded;

    public AnimationCurve defaultCurve;
    #endregion

    #region INITIALIZATIONS

    private void Awake()
    {
        // The first instance persists across scenes and sets the 60 fps target; later copies are
        // destroyed.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            Application.targetFrameRate = 60;
        }
        else if (instance != null)
            Destroy(this.gameObject);


        isNoAds = PlayerPrefs.GetInt(Configuration.stringNoAds, 0);
        musicIsOn = PlayerPrefs.GetInt(Configuration.stringMusic, 1) == 1;
        soundIsOn = PlayerPrefs.GetInt(Configuration.stringSound, 1) == 1;

    }



    #endregion

    #region UPDATES
    private void Update()
    {

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape does nothing while a scene fade is animating.
            if (SceneFader.instance.isAnimated)
                return;

            // A non-null HomeManager marks the home scene. Panels are checked in this order and
            // only the first open one closes, so Escape with nothing open quits.
            if (HomeManager.instance != null)
            {

                if (HomeManager.instance.ballList.gameObject.activeSelf)
                {
                    HomeManager.instance.ballList.Close();
                }
                else if (HomeManager.instance.songList.activeSelf)
                {
                    HomeManager.instance.songList.GetComponent<SongList>().Close();
                }
                else if (HomeManager.instance.tips.gameObject.activeSelf)
                {
                    HomeManager.instance.tips.Close();
                }
                else if (HomeManager.instance.shop.gameObject.activeSelf)
                {
                    HomeManager.instance.shop.Close();
                }
                else if (HomeManager.instance.settings.activeSelf)
                {
                    HomeManager.instance.settings.GetComponent<SettingList>().Close();
                }
                else if (HomeManager.instance.dailyGift.gameObject.activeSelf)
                {
                    HomeManager.instance.dailyGift.GetComponent<DailyGift>().Close();
                }
                else if (HomeManager.instance.styleList.activeSelf)
                {
                    HomeManager.instance.styleList.GetComponent<ThemeList>().Close();
                }
                else if (HomeManager.instance.messagePopup.gameObject.activeSelf)
                {
                    HomeManager.instance.messagePopup.Close();
                }
                else
                    Application.Quit();
            }
            else
            {
                // In the game scene, Escape during play, on the game UI or on game over fades back
                // to Home; with the continue prompt open it cancels the prompt instead.
                if (GameController.controller.game || UIController.ui.gameui.activeSelf || UIController.ui.gameover.activeSelf)
                {
                    SceneFader.instance.FadeTo("Home", null);
                }
                else if (UIController.ui.continueui.activeSelf)
                {
                    UIController.ui.continueui.GetComponent<ContinueUI>().Cancel();
                }
            }
        }
    }
    #endregion



    #region LANGUAGE

    public static string GetLanguageID()
    {
        return PlayerPrefs.GetString(stringLanguageID, "English");
    }

    public static void SetLanguageID(string id)
    {
        PlayerPrefs.SetString(stringLanguageID, id);
    }

    #endregion

    #region NO ADS


    /// <summary>
    /// Persists the purchase at once so it holds across restarts.
    /// </summary>
    public void AddNoAds()
    {
        isNoAds = 1;
        PlayerPrefs.SetInt(stringNoAds, isNoAds);
    }

    #endregion


    #region MUSIC

    public void SetMusic(bool ON)
    {
        if (ON)
            SetMusicOn();
        else
            SetMusicOff();
    }

    public void SetMusicOn()
    {
        PlayerPrefs.SetInt(stringMusic, 1);
        musicIsOn = true;
    }
    public void SetMusicOff()
    {
        PlayerPrefs.SetInt(stringMusic, 0);
        musicIsOn = false;
    }
    public bool MusicIsOn()
    {
        return musicIsOn;
    }

    #endregion

    #region SOUND

    public void SetSound(bool ON)
    {
        if (ON)
            SetSoundOn();
        else
            SetSoundOff();
    }
    public void SetSoundOn()
    {
        PlayerPrefs.SetInt(stringSound, 1);
        soundIsOn = true;
    }
    public void SetSoundOff()
    {
        PlayerPrefs.SetInt(stringSound, 0);
        soundIsOn = false;
    }
    public bool SoundIsOn()
    {
        return soundIsOn;
    }

    #endregion

    #region INTRO

    public static bool IntroIsOn()
    {
        return PlayerPrefs.GetInt(stringIntro, 1) == 1;
    }

    public static void SetIntroOff()
    {
        PlayerPrefs.SetInt(stringIntro, 0);
    }

    #endregion

    #region GIFT

    public static string GetDailyGiftDate()
    {
        // With no stored date the default is yesterday's local time as DateTime.ToString text, so
        // a first launch reads as a day already past.
        return PlayerPrefs.GetString(stringDailyGiftDate, System.DateTime.Now.AddDays(-1).ToString());
    }
    public static int GetDailyGiftNumber()
    {
        // Returns -1 when no gift number has been stored.
        return PlayerPrefs.GetInt(stringDailyGiftNumber, -1);
    }
    public static void SetDailyGift(int number, string date)
    {
        PlayerPrefs.SetInt(stringDailyGiftNumber, number);
        PlayerPrefs.SetString(stringDailyGiftDate, date);
    }
    #endregion


    #region SONG
    /// <summary>
    /// Each song's unlock state is stored under its own id as the SONGTYPE name.
    /// </summary>
    public static void SetOpenSong(string id)
    {
        PlayerPrefs.SetString(id, SONGTYPE.OPEN.ToString());
    }

    public static SONGTYPE GetSongType(string id, string def)
    {
        // When UnlockAllSongs is 1 every song reports OPEN. Otherwise the stored name, or def when
        // none is stored, is parsed back, and Enum.Parse throws if the text matches no member.
        if(RemoteVariables.UnlockAllSongs == 0)
        {
            string str =  PlayerPrefs.GetString(id, def);
            return (SONGTYPE)System.Enum.Parse(typeof(SONGTYPE), str);
        }
        else
        {
            return SONGTYPE.OPEN;
        }
    }

    #endregion


}

using UnityEngine;

/// <summary>
/// Home scene: holds its panels, opens them from the menu buttons and starts the menu music. Not
/// persistent; instance is null outside the Home scene.
/// </summary>
public class HomeManager : MonoBehaviour
{
    public static HomeManager instance;

    public GameObject menu;
    public BallList ballList;
    public GameObject songList;
    public Tips tips;
    public Shop shop;
    public GameObject settings;
    public DailyGift dailyGift;
    public GameObject styleList;
    public MessagePopup messagePopup;
    public GroundMusic groundMusic;
    public GameObject musicEffect;
    public AdsPurchase adsPurchase;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Puts the current song's bundled clip, or starts loading its cached one, into
        // RemoteFilesData.current for the menu music.
        RemoteFilesData.instance.IsNewData(CoreData.instance.GetCurrentSong().path);
        groundMusic.PlayMusic();

        // First Home load of the run: refresh the language file, then the intro on the very first
        // run, otherwise the daily gift when one is due.
        if (!Configuration.instance.gameloaded)
        {
            Configuration.instance.gameloaded = true;
            RemoteFilesData.instance.UpdateLanguage();
            if (Configuration.IntroIsOn())
            {
                menu.SetActive(false);
                tips.SetStyle(0);
                tips.gameObject.SetActive(true);
                Configuration.SetIntroOff();
            }
            else if (DailyGift.IsDue())
            {
                menu.SetActive(false);
                dailyGift.gameObject.SetActive(true);
            }
        }
    }

    public void ShowHome()
    {
        menu.SetActive(true);
    }

    public void OpenSongList()
    {
        Open(songList);
    }

    public void OpenBallList()
    {
        Open(ballList.gameObject);
    }

    public void OpenThemeList()
    {
        Open(styleList);
    }

    /// <summary>
    /// The shop opens over the menu, which stays shown: Shop.Close does not call ShowHome. It hides
    /// the music effect, which Shop.Close shows again.
    /// </summary>
    public void OpenShop()
    {
        SoundManager.instance.PlayGameButton();
        AnalysticHelper.ButtonClick(FIRE_EVENT.Button_Shop);
        musicEffect.SetActive(false);
        shop.gameObject.SetActive(true);
    }

    public void OpenTips()
    {
        AnalysticHelper.ButtonClick(FIRE_EVENT.Button_Tips);
        tips.SetStyle(1);
        Open(tips.gameObject);
    }

    public void OpenSettings()
    {
        AnalysticHelper.ButtonClick(FIRE_EVENT.Button_Settings);
        Open(settings);
    }

    public void OpenDailyGift()
    {
        AnalysticHelper.ButtonClick(FIRE_EVENT.Button_DailyReward);
        Open(dailyGift.gameObject);
    }

    void Open(GameObject panel)
    {
        menu.SetActive(false);
        SoundManager.instance.PlayGameButton();
        panel.SetActive(true);
    }
}

/*
 * Holds persistent player progress in PlayerPrefs: the current song, per-song best score and
 * stars, diamonds, and unlocked and selected balls and themes. Item is a plain record for one
 * entry of the remote song list. CoreData is a single instance that survives scene loads. Per-song
 * keys are built by appending the current song id to a prefix. Unlocked balls and themes are each
 * kept as one string of comma-wrapped ids.
 */
using UnityEngine;

public class Item
{
    public string path;
    public string name;
    public string author;
    public float bmp;
    public float startTime;
    public int diamonds;
    public string leaderBoard;
    public string type;
}

public class CoreData : MonoBehaviour
{
    #region VARS

    public static CoreData instance;

    public string currentSong = string.Empty;

    public Gradient[] ballGradient;

    public static string stringCurrentSong = "current_song";

    public static string stringBestScore = "bestscore";
    public static string stringBestStars = "beststars";

    public static string stringDiamonds = "diamonds";
    int diamonds;

    public static string stringBalls = "balls";
    public static string stringSelectedBall = "selected_ball";

    public static string stringThemes = "themes";
    public static string stringSelectedTheme = "selected_theme";

    #endregion

    #region INTIALIZATION

    private void Awake()
    {

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);

        }
        else if (instance != null)
            Destroy(this.gameObject);

        // Diamonds are cached here at startup; SetDiamonds updates the cache and the stored value
        // together.
        diamonds = PlayerPrefs.GetInt(stringDiamonds);
    }



    #endregion

    #region SONG


    public Item GetCurrentSong()
    {
        string id = PlayerPrefs.GetString(stringCurrentSong, string.Empty);

        // An unknown or empty stored id falls back to the first entry the dictionary enumerates.
        // With an empty list, the lookup below throws KeyNotFoundException.
        if (!RemoteFilesData.instance.songList.ContainsKey(id))
        {
            foreach (Item i in RemoteFilesData.instance.songList.Values) return (i);
        }

        return RemoteFilesData.instance.songList[id];

    }

    public static void SetCurrentSong(string id)
    {
        PlayerPrefs.SetString(stringCurrentSong, id);
    }

    #endregion

    #region SCORE

    /// <summary>
    /// With no id, the stored current song id is used, so the key is "bestscore" plus that id;
    /// songs with no stored score return 0.
    /// </summary>
    public static int GetBestScore(string id = null)
    {
        if (id == null)
            id = PlayerPrefs.GetString(stringCurrentSong, string.Empty);

        return PlayerPrefs.GetInt(stringBestScore + id, 0);
    }

    /// <summary>
    /// Writes to the current song's key without comparing against the old value.
    /// </summary>
    public static void SetBestStars(int stars)
    {
        string key = PlayerPrefs.GetString(stringCurrentSong, string.Empty);
        PlayerPrefs.SetInt(stringBestStars + key, stars);
    }

    public static int GetBestStars(string id = null)
    {
        if (id == null)
            id = PlayerPrefs.GetString(stringCurrentSong, string.Empty);

        return PlayerPrefs.GetInt(stringBestStars + id, 0);
    }

    public static void SetBestScore(int score)
    {
        string key = PlayerPrefs.GetString(stringCurrentSong, string.Empty);
        PlayerPrefs.SetInt(stringBestScore + key, score);
    }


    #endregion

    #region DIAMOND

    public int GetDiamonds()
    {
        return diamonds;
    }
    /// <summary>
    /// The argument is a delta, not a total: with 10 diamonds, SetDiamonds(-3) stores 7.
    /// </summary>
    public void SetDiamonds(int change)
    {
        diamonds += change;
        PlayerPrefs.SetInt(stringDiamonds, diamonds);

    }


    #endregion

    #region SINGLE_ITEMS

    public static bool IsOpenBall(int id)
    {
        // Ball 0 is always open. Other ids must match ",id," in the stored string, so ",3,,12,"
        // matches 3 but not 1.
        return id == 0 ? true : PlayerPrefs.GetString(stringBalls, string.Empty).Contains("," + id.ToString() + ",");
    }

    public static void SetOpenBall(int id)
    {
        // Unlocking also selects the ball, and the id is appended even if already present.
        SetSelectedBall(id);
        PlayerPrefs.SetString(stringBalls, PlayerPrefs.GetString(stringBalls, string.Empty) + "," + id.ToString() + ",");
    }

    public static int GetSelectedBall()
    {
        return PlayerPrefs.GetInt(stringSelectedBall, 0);
    }
    public static void SetSelectedBall(int id)
    {
        if (GetSelectedBall() != id)
            AnalysticHelper.ChangeBall(id + 1);

        PlayerPrefs.SetInt(stringSelectedBall, id);
    }

    public static bool IsOpenTheme(int id)
    {

        // A theme is open when all songs are remotely unlocked, when it is the default theme or
        // theme 0, or when it is listed.
        return RemoteVariables.UnlockAllSongs == 1 || id == RemoteVariables.DefaultTheme || id == 0 ? true : PlayerPrefs.GetString(stringThemes, string.Empty).Contains("," + id.ToString() + ",");
    }
    public static void SetOpenTheme(int id)
    {
        PlayerPrefs.SetString(stringThemes, PlayerPrefs.GetString(stringThemes, string.Empty) + "," + id.ToString() + ",");
    }

    public static int GetSelectedTheme()
    {
        return PlayerPrefs.GetInt(stringSelectedTheme, RemoteVariables.DefaultTheme);
    }
    public static void SetSelectedTheme(int id)
    {
        if (GetSelectedTheme() != id)
            AnalysticHelper.ChangeTheme(id + 1);

        PlayerPrefs.SetInt(stringSelectedTheme, id);
    }


    #endregion
}

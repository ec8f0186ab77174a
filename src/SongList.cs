/*
 * Fills the song menu with one row per remote song and handles taps on each row. SongList.Start
 * picks a prefab by each song's saved SONGTYPE, lets SongItem.SetSong fill in the texts, price and
 * stars, and stacks the rows 105 units apart. A tap on a row plays a reward video, starts the song
 * or spends diamonds. A purchase calls SongList.OpenSong, which saves the song as open and swaps
 * the row for an opened one in the same spot.
 */
using UnityEngine;
using UnityEngine.UI;

public enum SONGTYPE
{
    VIDEO,
    OPEN,
    LOCK,
}
public class SongItem : MonoBehaviour {

    public Text nameText;
    public Text authorText;
    public Text priceText;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public string songID = string.Empty;
    int price;
    /// <summary>
    /// SetSong sets price only for LOCK rows; other types leave it at 0.
    /// </summary>
    SONGTYPE type = SONGTYPE.LOCK;
    public void ItemClick()
    {
        switch (type)
        {
            case SONGTYPE.VIDEO:
                SoundManager.instance.PlayGameButton();
                // The row's transform goes with the request to the ads manager.
                AdsManager.instance.ShowRewardAds(VIDEOREWARD.UNLOCKSONG, transform);
                break;
            case SONGTYPE.OPEN:
                // Saves the chosen song before gameplay is loaded.
                CoreData.SetCurrentSong(songID);
                Util.GoToGamePlay(songID);
                HomeManager.instance.groundMusic.StopMusic();
                break;
            case SONGTYPE.LOCK:
                // Diamonds are checked against price and then taken through TopBar, which also
                // saves the new balance.
                if(CoreData.instance.GetDiamonds() >= price) 
                {
                    TopBar.instance.UpdateDiamond(-price);
                    // OpenSong destroys this row and puts an opened copy in its place.
                    SongList.instance.OpenSong(transform);
                }
                else
                {
                    Util.ShowMessage(LocalizationManager.instance.GetLocalizedValue("NOT_ENOUGH_DIAMONDS"), false);
                }
                break;
        }
    }
    public void SetSong(SONGTYPE songType , Item item)
    {
        type = songType;
        songID = item.path;
        nameText.text = item.name;
        authorText.text = item.author;
        if (songType == SONGTYPE.LOCK)
        {
            price = item.diamonds;
            priceText.text = price.ToString();
        }
        // Stars are only ever switched on; for example, bestStars 2 lights star1 and star2 and
        // leaves star3 as the prefab set it.
        int bestStars = CoreData.GetBestStars(songID);
        if (bestStars >= 1)
            star1.SetActive(true);
        if (bestStars >= 2)
            star2.SetActive(true);
        if (bestStars >= 3)
            star3.SetActive(true);
    }
    
}
public class SongList : MonoBehaviour {
    public static SongList instance;
    public RectTransform container;
    public GameObject openedItem;
    public GameObject lockedItem;
    public GameObject videoItem;
    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start () {
        float line = 0;
        foreach (Item item in RemoteFilesData.instance.songList.Values)
        {
            // Any type other than VIDEO or OPEN falls through to the locked prefab.
            SONGTYPE songType = Configuration.GetSongType(item.path, item.type);
            GameObject go;
            switch (songType)
            {
                case SONGTYPE.VIDEO:
                    go = Instantiate(videoItem);
                    break;
                case SONGTYPE.OPEN:
                    go = Instantiate(openedItem);
                    break;
                default:
                    go = Instantiate(lockedItem);
                    break;
            }
            go.SetActive(true);
            go.GetComponent<SongItem>().SetSong(songType, item);
            // Rows join the template's parent, and passing false keeps their local layout instead
            // of their world position.
            go.transform.SetParent(openedItem.transform.parent, false);
            // Example: three songs sit at 0, 105 and 210 below the template, leaving line at 315
            // and a container height of 355.
            go.transform.localPosition += Vector3.down * line;
            line += 105;
        }
        container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, line + 40);
    }
    public void OpenSong(Transform source)
    {
        string songID = source.GetComponent<SongItem>().songID;
        Configuration.SetOpenSong(songID);
        GameObject go = Instantiate(openedItem);
        go.SetActive(true);
        // The replacement is built as OPEN from the same song entry, so it shows no price.
        go.GetComponent<SongItem>().SetSong(SONGTYPE.OPEN, RemoteFilesData.instance.songList[songID]);
        go.transform.SetParent(openedItem.transform.parent, false);
        // Takes the old row's position so the list order is unchanged.
        go.transform.localPosition = source.localPosition;
        DestroyObject(source.gameObject);
    }
    public void Close()
    {
        SoundManager.instance.PlayGameButton();
        HomeManager.instance.ShowHome();
        this.gameObject.SetActive(false);
    }
}

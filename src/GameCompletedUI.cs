using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game-over screen: score, best score, stars of the run and an offer to unlock a video song.
/// </summary>
public class GameCompletedUI : MonoBehaviour
{
    public Text scoreText;
    public Text bestText;
    public GameObject[] stars;
    public GameObject videoOffer;
    public Text videoSongText;

    Item videoSong;

    void OnEnable()
    {
        // Runs on every enable and needs GameController.controller to exist.
        int starCount = GameController.controller.stars;
        scoreText.text = GameController.controller.score.ToString();
        bestText.text = CoreData.GetBestScore().ToString();
        // The first starCount stars show; with 2 stars, Star1 and Star2 are shown and Star3 is
        // hidden.
        for (int i = 0; i < stars.Length; i++)
            stars[i].SetActive(i < starCount);

        // The best star count is only raised, never lowered.
        if (starCount > CoreData.GetBestStars())
            CoreData.SetBestStars(starCount);

        AnalysticHelper.Song(CoreData.instance.GetCurrentSong().name, FIRE_EVENT.Finish, starCount, Ball.b.ph.endlessMode);
        SoundManager.instance.PlayGameCompleted();

        // Offers the first song still locked behind a video, if any.
        videoSong = null;
        // "First" follows the dictionary's enumeration order.
        foreach (Item item in RemoteFilesData.instance.songList.Values)
        {
            if (Configuration.GetSongType(item.path, item.type) == SONGTYPE.VIDEO)
            {
                videoSong = item;
                break;
            }
        }
        if (videoSong != null)
            videoSongText.text = videoSong.name;
        // The offer hides when no song is locked behind a video.
        videoOffer.SetActive(videoSong != null);
    }

    public void Replay()
    {
        SoundManager.instance.PlayGameButton();
        AnalysticHelper.ButtonClick(FIRE_EVENT.Button_Replay);
        gameObject.SetActive(false);
        GameController.controller.GamePrepare();
    }

    public void Home()
    {
        SoundManager.instance.PlayGameButton();
        AnalysticHelper.ButtonClick(FIRE_EVENT.Button_Menu);
        SceneFader.instance.FadeTo("Home", null);
    }

    public void PlayVideo()
    {
        SoundManager.instance.PlayGameButton();
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.UNLOCKSONG, null);
    }

    /// <summary>
    /// Called by AdsManager when the reward video finished.
    /// </summary>
    public void UnlockedVideo()
    {
        // videoSong is null when the last enable found no video song.
        if (videoSong != null)
            Configuration.SetOpenSong(videoSong.path);
        videoOffer.SetActive(false);
    }
}

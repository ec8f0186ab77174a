/*
 * Drives the game end to end through GameTest. Each fact starts the host in a fresh data folder
 * and sends it host commands with Do, such as click, wait, back, drag, touch and ad. Until runs
 * frames while a fact waits. The facts then check scene names, UI paths, saved data and what the
 * stub SDKs record. Purchases and reward videos finish through those stubs: billing pays only once
 * UnityPurchasing.testPays is set, and an ad reports after about a second of frames, which is why
 * many clicks are followed by "wait 1". Host.Start(data) restarts over the same folder, to check
 * what persists.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

// One test for each job in shared/JOBS.md, in its order.
public class JobTests : GameTest
{
    /// <summary>
    /// BurstMarketing=1 is the setting under which exactly one Tapstream create is expected; the
    /// home must also come up with three local songs and zero diamonds.
    /// </summary>
    [Fact]
    public void StartBringsUpHomeWhoseManagersSurviveSceneLoads()
    {
        StartHome("BurstMarketing=1");
        Assert.Equal("Home", Engine.scene);
        Assert.True(LocalizationManager.instance.GetIsReady());
        Assert.Equal("Songs", TextAt("Canvas/Menu/Songs/Text").text);
        Assert.Equal(3, RemoteFilesData.instance.songList.Count);
        Assert.Equal("0", TextAt("Canvas/TopBar/Diamonds/Count").text);
        Assert.True(HomeManager.instance.groundMusic.audioSource.isPlaying);
        Assert.Contains("init YOUR_APPSFLYER_DEV_KEY", AppsFlyer.calls);
        Assert.Single(Tapstream.calls);
        // These are captured before a round trip to a theme scene, and the later comparison needs
        // the very same seven instances, so a scene load must neither replace nor duplicate any of
        // these managers.
        var managers = new MonoBehaviour[] { Configuration.instance, CoreData.instance, RemoteFilesData.instance,
            LocalizationManager.instance, SoundManager.instance, AdsManager.instance, SceneFader.instance };
        PlayFirstSong();
        Do("back");
        Until(() => Engine.scene == "Home" && !SceneFader.instance.isAnimated);
        Assert.Equal(managers, new MonoBehaviour[] { Configuration.instance, CoreData.instance, RemoteFilesData.instance,
            LocalizationManager.instance, SoundManager.instance, AdsManager.instance, SceneFader.instance });
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SongRowsShowTypeAndStarsAndAreOpenedBoughtOrUnlocked()
    {
        Start();
        // This is set after Start but before the list opens, so the rows are built with two best
        // stars for song1 and exactly Star1 and Star2 are active.
        PlayerPrefs.SetInt("beststarssong1.mp3", 2);
        Do("click Canvas/Tips/Title2/Play", "click Canvas/Menu/Songs");
        Assert.Equal("Star1, Star2", string.Join(", ", Host.Find(Rows + "Opened(Clone)").transform.Cast<Transform>()
            .Where(t => t.gameObject.activeSelf && t.name.StartsWith("Star")).Select(t => t.name)));
        Assert.Equal("50", TextAt(Rows + "Locked(Clone)/Price").text);

        Do("click " + Rows + "Locked(Clone)");
        Assert.Equal("Not enough diamonds!", TextAt("Canvas/Message/Text").text);
        // 60 diamonds against the price of 50 leave 10; the wait lets the purchase finish, after
        // which the song is an opened row and no locked row is left.
        CoreData.instance.SetDiamonds(60);
        Do("click Canvas/Message/Close", "click " + Rows + "Locked(Clone)", "wait 1");
        Assert.Equal(10, CoreData.instance.GetDiamonds());
        Assert.Equal("Paper Lanterns", Host.Find(Rows + "Opened(Clone)#2").transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Null(Host.Find(Rows + "Locked(Clone)"));

        // The wait covers the stub ad's second of frames; a finished ad turns song3 from VIDEO to
        // OPEN and removes its row.
        Do("click " + Rows + "Video(Clone)", "wait 1");
        Assert.Equal(SONGTYPE.OPEN, Configuration.GetSongType("song3.mp3", "VIDEO"));
        Assert.Null(Host.Find(Rows + "Video(Clone)"));

        Do("click " + Rows + "Opened(Clone)#1");
        Until(() => Engine.scene == "Theme0");
        Assert.Equal("song1.mp3", CoreData.instance.GetCurrentSong().path);
        Assert.Equal("song1", Spawner.s.music.clip.name);
    }

    /// <summary>
    /// Each Hop on the next platform's middle adds one point, so 25 hops give 25. Hop(3) steers
    /// three units aside and misses, which ends the run, saves the best score and reports it once
    /// to the leaderboard.
    /// </summary>
    [Fact]
    public void ARunScoresPlatformsUntilAFallRatesIt()
    {
        StartHome();
        PlayFirstSong();
        Tap();
        for (int i = 0; i < 25; i++) Hop();
        Assert.Equal(25, GameController.controller.score);
        Assert.Equal("25", TextAt("Canvas/TopBar/Score/White").text);
        Hop(3);
        Assert.False(GameController.controller.game);
        Assert.Equal(25, CoreData.GetBestScore());
        // 25 of the song's 40 beats: at least 0.6 of them earns two stars.
        Assert.Equal(2, GameController.controller.stars);
        Assert.Equal(("LEADERBOARD_ID_PLACEHOLDER", 25L), Social.reported.Single());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AVideoContinuesTheRunOnTheNearestPlatformOnce()
    {
        StartHome();
        PlayFirstSong();
        Tap();
        for (int i = 0; i < 5; i++) Hop();
        // Drag 0 moves the finger to the left edge, which steers the ball off the path so the run
        // ends at 5 points.
        Do("drag 0");
        Until(() => !GameController.controller.game);
        // One click on the continue screen that has just appeared.
        Do("click Canvas/Continue/Watch", "wait 1");
        Assert.False(UIController.ui.continueui.activeSelf);
        // Continuing puts the ball at the z of a block lying on x = 0.
        var ball = Ball.b.transform.position;
        Assert.Contains(Engine.Objects, o => o.CompareTag("Block") && o.transform.position.z == ball.z && o.transform.position.x == 0);
        // Lifting the finger and tapping again resumes the run: 5 earlier points plus 3 hops make
        // 8.
        Do("release");
        Tap();
        for (int i = 0; i < 3; i++) Hop();
        Assert.Equal(8, GameController.controller.score);
        // The second fall goes straight to game over, because the continue screen is not offered
        // again.
        Hop(3);
        Assert.False(UIController.ui.continueui.activeSelf);
        Assert.True(UIController.ui.gameover.activeSelf);
    }

    [Fact]
    public void GameOverShowsTheRunSavesStarsAndOffersTheVideoSong()
    {
        StartHome();
        // The saved best of 30 beats this run's 13, so Best shows 30 while Score shows 13; the 13
        // points earn one star, which is saved and also sent in the Finish event.
        PlayerPrefs.SetInt("bestscoresong1.mp3", 30);
        PlayFirstSong();
        Tap();
        for (int i = 0; i < 13; i++) Hop();
        Hop(3);
        Do("click Canvas/Continue/Cancel");
        Assert.Equal("13", TextAt("Canvas/GameOver/Score").text);
        Assert.Equal("30", TextAt("Canvas/GameOver/Best").text);
        Assert.True(Host.Find("Canvas/GameOver/Star1") != null && Host.Find("Canvas/GameOver/Star2") == null);
        Assert.Equal(1, CoreData.GetBestStars());
        Assert.Contains("Song_Morning_Hop {Finish=1, Stars=1, EndlessMode=0}", Analytics.events);
        // Glass River is the VIDEO song, song3; a finished ad opens it and removes the offer.
        Assert.Equal("Glass River", TextAt("Canvas/GameOver/VideoSong/Song").text);
        Do("click Canvas/GameOver/VideoSong", "wait 1");
        Assert.Equal(SONGTYPE.OPEN, Configuration.GetSongType("song3.mp3", "VIDEO"));
        Assert.Null(Host.Find("Canvas/GameOver/VideoSong"));

        // Replay stays in the scene with the score back at 0; after the next fall, Cancel and Home
        // return through the fader.
        Do("click Canvas/GameOver/Replay");
        Assert.True(UIController.ui.gameui.activeSelf);
        Assert.Equal(0, GameController.controller.score);
        Tap();
        Hop();
        Hop(3);
        Do("click Canvas/Continue/Cancel", "click Canvas/GameOver/Home");
        Until(() => Engine.scene == "Home");
    }

    [Fact]
    public void BallsAreSelectedAndUnlockedAndTheRunUsesTheSelectedOne()
    {
        StartHome();
        Do("click Canvas/Menu/Balls", "click Canvas/BallList/Balls/Ball1", "click Canvas/BallList/Buy");
        Assert.Equal("Not enough diamonds!", TextAt("Canvas/Message/Text").text);
        CoreData.instance.SetDiamonds(100);
        // After reopening, Buy stays hidden until a ball is clicked. Ball1 then takes all 100
        // diamonds and loses its lock.
        Do("click Canvas/Message/Close", "click Canvas/BallList/Close", "click Canvas/Menu/Balls");
        Assert.Null(Host.Find("Canvas/BallList/Buy"));
        Do("click Canvas/BallList/Balls/Ball1", "click Canvas/BallList/Buy", "wait 1");
        Assert.True(CoreData.IsOpenBall(1));
        Assert.Equal(0, CoreData.instance.GetDiamonds());
        Assert.Null(Host.Find("Canvas/BallList/Balls/Ball1/Lock"));

        Do("click Canvas/BallList/Balls/Ball3", "click Canvas/BallList/Video", "wait 1");
        Assert.True(CoreData.IsOpenBall(3));
        Do("click Canvas/BallList/Balls/Ball1");
        Assert.Equal(1, CoreData.GetSelectedBall());
        Do("click Canvas/BallList/Close");
        PlayFirstSong();
        // Selected ball 1 plays with the material named "2", and the ball's second colour key
        // comes from ballGradient[1].
        Assert.Equal("2", Ball.b.mr.material.name);
        Assert.Equal(CoreData.instance.ballGradient[1].colorKeys[1].color, Ball.b.ph.colorKeys[1].color);
    }

    [Fact]
    public void ThemesAreBrowsedUnlockedAndSelectedForTheNextSong()
    {
        StartHome();
        // Each card step is 260 units: Next moves the panel to -260, and a -100 swipe snaps it on
        // to -520.
        Do("click Canvas/Menu/Themes", "click Canvas/Themes/Next", "wait 1");
        Assert.Equal(-260, ThemeList.instance.panel.anchoredPosition.x, 0);
        Do("swipe Canvas/Themes/Scroll -100", "wait 1");
        Assert.Equal(-520, ThemeList.instance.panel.anchoredPosition.x, 0);
        // Next at the last card nudges past it, and the carousel eases back.
        Do("click Canvas/Themes/Next", "wait 1");
        Assert.Equal(-520, ThemeList.instance.panel.anchoredPosition.x, 0);
        // Prev returns to Theme1 at -260. Buying fails at 0 diamonds; with 200 it costs all 200
        // and makes Theme1 the selected theme.
        Do("click Canvas/Themes/Prev", "wait 1", "click Canvas/Themes/Scroll/Panel/Theme1/Buy");
        Assert.Equal("Not enough diamonds!", TextAt("Canvas/Message/Text").text);
        CoreData.instance.SetDiamonds(200);
        Do("click Canvas/Message/Close", "click Canvas/Themes/Scroll/Panel/Theme1/Buy", "wait 1");
        Assert.True(CoreData.IsOpenTheme(1));
        Assert.Equal(1, CoreData.GetSelectedTheme());
        Assert.Equal(0, CoreData.instance.GetDiamonds());

        // Theme2 is centred by the first click and then opened by its video; clicking Theme0 only
        // selects it.
        Do("click Canvas/Themes/Scroll/Panel/Theme2", "wait 1", "click Canvas/Themes/Scroll/Panel/Theme2/Video", "wait 1");
        Assert.True(CoreData.IsOpenTheme(2));
        Do("click Canvas/Themes/Scroll/Panel/Theme0");
        Assert.Equal(0, CoreData.GetSelectedTheme());
        Do("click Canvas/Themes/Scroll/Panel/Theme1", "wait 1", "click Canvas/Themes/Close");
        PlayFirstSong();
        Assert.Equal("Theme1", Engine.scene);
        Assert.Equal("Snow", GameController.controller.streakPs.name);
    }

    [Fact]
    public void TheShopSellsThroughBillingAndAVideoGivesTheFirstPackage()
    {
        StartHome();
        // This first Package2 purchase is declined by the store, so no diamonds arrive.
        Do("click Canvas/Menu/Shop", "click Canvas/Shop/Window/Package2", "wait 1");
        Assert.Equal(0, CoreData.instance.GetDiamonds());
        UnityPurchasing.testPays = true;
        Do("click Canvas/Shop/Window/Package2", "wait 1");
        Assert.Equal(300, CoreData.instance.GetDiamonds());
        Assert.Equal("Purchase successful!", TextAt("Canvas/Message/Text").text);
        // Package0 is paid by a video rather than billing: the two-second wait lets the ad finish,
        // adding 50 to the 300 for 350, and the top bar follows.
        Do("click Canvas/Message/Close", "click Canvas/Shop/Window/Package0", "wait 2");
        Assert.Equal(350, CoreData.instance.GetDiamonds());
        Assert.Equal("350", TextAt("Canvas/TopBar/Diamonds/Count").text);
        // The shop takes 0.2 s to close before it is gone, while MusicEffect stays.
        Do("click Canvas/Shop/Close", "wait 0.2");
        Assert.Null(Host.Find("Canvas/Shop"));
        Assert.NotNull(Host.Find("Canvas/MusicEffect"));
    }

    [Fact]
    public void PaidAdRemovalTurnsInterstitialsOffForGood()
    {
        StartHome("AdsTime=0");
        // An unpaid purchase keeps the ad-removal panel open and isNoAds at 0.
        Do("click Canvas/Menu/Settings", "click Canvas/Settings/RemoveAds", "click Canvas/AdsPurchase/Buy");
        Assert.NotNull(Host.Find("Canvas/AdsPurchase"));
        Assert.Equal(0, Configuration.instance.isNoAds);
        UnityPurchasing.testPays = true;
        Do("click Canvas/AdsPurchase/Buy");
        Assert.Null(Host.Find("Canvas/AdsPurchase"));
        Do("click Canvas/Message/Close", "click Canvas/Settings/RemoveAds");
        Assert.Null(Host.Find("Canvas/AdsPurchase"));
        // Restarting on the same data still gives isNoAds 1, so the removal is saved, and a later
        // interstitial request logs no attempt.
        Host.Start(data);
        Assert.Equal(1, Configuration.instance.isNoAds);
        Do("wait 1");
        AdsManager.instance.RequestInterstitialVideo();
        Assert.DoesNotContain("VideoSkipable_Attempt", Analytics.events);
    }

    [Fact]
    public void SettingsToggleSoundMusicAndLanguageAndRateUs()
    {
        StartHome();
        // A saved language the language file no longer has: no button starts selected.
        Configuration.SetLanguageID("German");
        // Turning sound off saves 0 under "sound" and dims its icon to alpha 0.4.
        Do("click Canvas/Menu/Settings", "click Canvas/Settings/Sound");
        Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
        Assert.Equal(0.4f, HomeManager.instance.settings.GetComponent<SettingList>().sound.color.a);
        // Music off fades the ground music to 0 within a second, and switching it back on raises
        // the volume above 0.3.
        Do("wait 1", "click Canvas/Settings/Music", "wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
        Assert.True(HomeManager.instance.groundMusic.audioSource.volume <= 0);
        Do("click Canvas/Settings/Music", "wait 1");
        Assert.True(HomeManager.instance.groundMusic.audioSource.volume > 0.3f);

        Do("click Canvas/Settings/RateUs");
        Assert.Equal("http://play.google.com/store/apps/details?id=com.example.ballhop", Application.openedURLs.Single());
        // French relabels Settings at once (Fermer) and relabels the Home menu once Settings
        // closes (Chansons).
        Do("click Canvas/Settings/Languages/LangItem(Clone)#2");
        Assert.Equal("French", Configuration.GetLanguageID());
        Assert.Equal("Fermer", TextAt("Canvas/Settings/Close/Text").text);
        Do("click Canvas/Settings/Close");
        Assert.Equal("Chansons", TextAt("Canvas/Menu/Songs/Text").text);
    }

    [Fact]
    public void TheIntroShowsOnceAndTipsShowWithTheirCloseButton()
    {
        // On a first start the intro page shows without Close, and Tips from the menu show Close.
        // A restart shows no tips, so the intro is recorded as seen.
        Start();
        Assert.NotNull(Host.Find("Canvas/Tips/Title2"));
        Assert.Null(Host.Find("Canvas/Tips/Close"));
        Do("click Canvas/Tips/Title2/Play", "click Canvas/Menu/Tips");
        Assert.NotNull(Host.Find("Canvas/Tips/Title1"));
        Do("click Canvas/Tips/Close");
        Assert.NotNull(Host.Find("Canvas/Menu"));
        Host.Start(data);
        Assert.Null(Host.Find("Canvas/Tips"));
    }

    [Fact]
    public void TheDailyGiftIsGivenOnceADay()
    {
        // The gift is checked on the second start over the same data. Claiming gives 10 diamonds,
        // leaves gift number 0 and logs DailyReward_1; a second claim the same day adds nothing.
        Start();
        Host.Start(data);
        Assert.NotNull(Host.Find("Canvas/DailyGift"));
        Do("click Canvas/DailyGift/Claim", "wait 1");
        Assert.Equal(10, CoreData.instance.GetDiamonds());
        Assert.Equal(0, Configuration.GetDailyGiftNumber());
        Assert.Contains("DailyReward_1", Analytics.events);
        Do("click Canvas/Menu/DailyGift", "click Canvas/DailyGift/Claim", "wait 1");
        Assert.Equal(10, CoreData.instance.GetDiamonds());
        Host.Start(data);
        Assert.Null(Host.Find("Canvas/DailyGift"));
    }

    [Fact]
    public void TheBackKeyClosesPanelsInOrderLeavesGamesAndWaitsForFades()
    {
        StartHome();
        Do("click Canvas/Menu/Balls", "click Canvas/Menu/Shop");
        HomeManager.instance.shop.gameObject.SetActive(true);
        // The first back closes the ball list and the second closes the shop, which needs 0.2 s to
        // go.
        Do("back");
        Assert.Null(Host.Find("Canvas/BallList"));
        Do("back", "wait 0.2");
        Assert.Null(Host.Find("Canvas/Shop"));
        // A back pressed during the fade into the song's scene does nothing, so the song list is
        // still there.
        Do("click Canvas/Menu/Songs", "click " + Rows + "Opened(Clone)", "back");
        Assert.NotNull(Host.Find("Canvas/SongList"));
        Until(() => Engine.scene == "Theme0" && !SceneFader.instance.isAnimated);
        Tap();
        Hop(3);
        // After a fall, back skips the continue screen to game over, a second back leaves for
        // Home, and back on a bare Home quits.
        Do("back");
        Assert.True(UIController.ui.gameover.activeSelf);
        Do("back");
        Until(() => Engine.scene == "Home" && !SceneFader.instance.isAnimated);
        Assert.False(Engine.quit);
        Do("back");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void RemoteDataRefreshesSettingsSongsAndLanguageFromTheServer()
    {
        // The stub server's localization is edited to Tracks before the start, so the label proves
        // the file came from the server.
        var settings = StartServer();
        var language = Path.Combine(server, "localization.csv");
        File.WriteAllText(language, File.ReadAllText(language).Replace("SONGS,Songs", "SONGS,Tracks"));
        StartHome(settings + ";BallPrice=150");
        // The server lists four songs against three local ones; its localization file is also
        // saved locally, and BallPrice=150 reaches the ball list.
        Assert.Equal(4, RemoteFilesData.instance.songList.Count);
        Assert.Equal("Tracks", TextAt("Canvas/Menu/Songs/Text").text);
        Assert.Contains("Tracks", File.ReadAllText(RemoteFilesData.LocalPath("localization.csv")));
        Do("click Canvas/Menu/Balls");
        Assert.Equal("150", HomeManager.instance.ballList.priceText.text);
        // The fourth song is downloaded into the data folder when played, and after a restart four
        // songs remain.
        Do("click Canvas/BallList/Close", "click Canvas/Menu/Songs", "click " + Rows + "Opened(Clone)#2");
        Until(() => Engine.scene == "Theme0");
        Assert.True(File.Exists(RemoteFilesData.LocalPath("song4.mp3")));
        Assert.Equal("song4", Spawner.s.music.clip.name);
        Host.Start(data);
        Assert.Equal(4, RemoteFilesData.instance.songList.Count);
    }

    [Fact]
    public void RewardVideosGrantOnlyWhenFinished()
    {
        StartHome();
        // Each ad command sets the stub ad's result: a skipped or failed video gives no diamonds
        // and shows its message, and only a finished one adds Package0's 50.
        Do("ad skipped", "click Canvas/Menu/Shop", "click Canvas/Shop/Window/Package0", "wait 1");
        Assert.Equal(0, CoreData.instance.GetDiamonds());
        Assert.Equal("The ad was skipped before reaching the end.", TextAt("Canvas/Message/Text").text);
        Do("ad failed", "click Canvas/Message/Close", "click Canvas/Shop/Window/Package0", "wait 1");
        Assert.Equal(0, CoreData.instance.GetDiamonds());
        Assert.Equal("The ad failed to be shown.", TextAt("Canvas/Message/Text").text);
        Do("ad finished", "click Canvas/Message/Close", "click Canvas/Shop/Window/Package0", "wait 1");
        Assert.Equal(50, CoreData.instance.GetDiamonds());
        // With no ad ready, the game answers with a message instead of showing a video.
        Advertisement.ready = false;
        Do("click Canvas/Shop/Window/Package0");
        Assert.Equal("No video available right now, please try again later.", TextAt("Canvas/Message/Text").text);
    }

    [Fact]
    public void MessagesShowInTheGameSceneAndMayGoHome()
    {
        StartHome();
        PlayFirstSong();
        // With true, closing the message sends the game from the theme scene back Home.
        Util.ShowMessage("Hello", true);
        Assert.Equal("Hello", TextAt("Canvas/Message/Text").text);
        Do("click Canvas/Message/Close");
        Until(() => Engine.scene == "Home");
    }

    [Fact]
    public void AnalyticsReportTheSongsButtonsAndVideos()
    {
        StartHome();
        Do("click Canvas/Menu/Settings", "click Canvas/Settings/RemoveAds", "click Canvas/Settings/Close", "click Canvas/Menu/Balls",
            "click Canvas/BallList/Balls/Ball2", "click Canvas/BallList/Video", "wait 1", "click Canvas/BallList/Close");
        PlayFirstSong();
        Tap();
        // The list must match exactly and in order, so these clicks log nothing else. The ball's
        // video logs Attempt, Play and Finish, clicking Ball2 logs BallID=3, and starting the run
        // logs the song's and the total's Start.
        Assert.Equal(new[] { "Button_Settings", "Button_Remove_Ads", "VideoNoneSkipable_Attempt {Type=UNLOCKBALL}",
            "VideoNoneSkipable_Play {Type=UNLOCKBALL}", "VideoNoneSkipable_Finish {Type=UNLOCKBALL}", "Change_Ball {BallID=3}",
            "Song_Morning_Hop {Start=1}", "Song_Total {Start=1}" }, Analytics.events);
    }

    [Fact]
    public void HomeDecorationsMoveAndTheSoundPoolPlays()
    {
        StartHome();
        var deer = (RectTransform)Host.Find("Canvas/Deer").transform;
        var santa = (RectTransform)Host.Find("Canvas/Santa").transform;
        var santaStart = santa.anchoredPosition;
        // After one second the deer is walking at x 30 to 50, and Santa has moved 60 units, within
        // 1.
        Do("wait 1");
        Assert.InRange(deer.anchoredPosition.x, 30, 50);
        Assert.Equal("Walk", deer.GetComponent<Animator>().state);
        Assert.Equal(60, Mathf.Abs(santa.anchoredPosition.x - santaStart.x), 1);
        // The sound is paused for a second right after starting. It is still playing after 19.5 s
        // more and has stopped one second later.
        AudioPlayer.Load("Sound/song1");
        AudioPlayer.Play(0, "Sound/song1");
        Assert.True(AudioPlayer.IsPlaying(0));
        AudioPlayer.Pause();
        Do("wait 1");
        AudioPlayer.Resume();
        Do("wait 19.5");
        Assert.True(AudioPlayer.IsPlaying(0));
        // Done eating (at 292 until about 16 s), the deer walks on to the right edge.
        Assert.InRange(deer.anchoredPosition.x, 300, 536);
        Assert.Equal("Walk", deer.GetComponent<Animator>().state);
        Do("wait 1");
        Assert.False(AudioPlayer.IsPlaying(0));
        // Stop ends channel 1 at once.
        AudioPlayer.Play(1, "Sound/song1");
        AudioPlayer.Stop(1);
        Assert.False(AudioPlayer.IsPlaying(1));
        // Leaving Home destroys the player, which releases the sound pool and its looping sound.
        AudioPlayer.Play(1, "Sound/song1", 1, true);
        PlayFirstSong();
        Assert.False(AudioPlayer.IsPlaying(1));
    }
}

/*
 * Exercises the game's rules through the GameTest harness. Each test boots the home scene or a
 * song with StartHome, PlayFirstSong or StartServer, often with remote-variable overrides such as
 * "AdsTime=10". It then drives play with Tap, Hop, Do and Until and checks the singletons' state,
 * saved preferences, cached files and on-screen text. A few tests call parsers or helpers directly
 * with inline CSV. Tests that restart with Host.Start(data) first call Start() and change saved
 * settings, so the second boot reads them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : GameTest
{
    /// <summary>
    /// Width of the first active object named "Square"; First throws if no such object is active.
    /// </summary>
    static float PlatformWidth() => Engine.Objects.First(o => o.name == "Square" && o.activeInHierarchy).transform.localScale.x;

    [Fact]
    public void CsvGridsKeepQuotedFieldsAndPadMissingCells()
    {
        // The grid is indexed [column, row]: grid[1,2] is the English cell of row B. Each
        // dimension is one larger than the content (2 columns give 3, 3 lines give 4), and absent
        // cells come back as "". The quoted field keeps its comma, and "" becomes one quote.
        var grid = CSVReader.SplitCsvGrid("Key,English\r\nA,\"x, \"\"y\"\"\"\nB\n", true);
        Assert.Equal(3, grid.GetLength(0));
        Assert.Equal(4, grid.GetLength(1));
        Assert.Equal("x, \"y\"", grid[1, 1]);
        Assert.Equal("", grid[1, 2]);
        Assert.Equal("", grid[2, 3]);
        // Rows are keyed by the path column, numeric columns are parsed (95.5, 1.25, 7), and the
        // empty leaderBoard cell does not stop parsing.
        var songs = CSVReader.GetConfig("path,name,author,bmp,startTime,diamonds,leaderBoard,type\na.mp3,A,X,95.5,1.25,7,,LOCK\n");
        Assert.Equal(95.5f, songs["a.mp3"].bmp);
        Assert.Equal(1.25f, songs["a.mp3"].startTime);
        Assert.Equal(7, songs["a.mp3"].diamonds);
        // A body that is not a song table, such as an error page, yields an empty dictionary
        // rather than an exception.
        Assert.Empty(CSVReader.GetConfig("<html>not found</html>"));
    }

    [Fact]
    public void LanguagesComeFromTheKeyColumnAndFallBackToEnglish()
    {
        StartHome();
        // Key is the second column here, so the lookup column is found by header name, not
        // position.
        var csv = "English,Key,French\nHello,HI,Salut\nTwo\\nlines,TWO,Deux\n";
        LocalizationManager.instance.GetDictionary(csv, "French");
        Assert.Equal("Salut", LocalizationManager.instance.GetLocalizedValue("HI"));
        // "German" has no column, so values fall back to English, where the literal backslash-n
        // becomes a newline.
        LocalizationManager.instance.GetDictionary(csv, "German");
        Assert.Equal("Two\nlines", LocalizationManager.instance.GetLocalizedValue("TWO"));
        Assert.Equal("Localized text not found", LocalizationManager.instance.GetLocalizedValue("NONE"));
        // A column with an empty header is no language, and the columns after it keep their own values.
        LocalizationManager.instance.GetDictionary("Key,English,,French\nHI,Hello,,Salut\n", "French");
        Assert.Equal("Salut", LocalizationManager.instance.GetLocalizedValue("HI"));
    }

    [Fact]
    public void OwnershipRulesForBallsThemesAndSongs()
    {
        // DefaultTheme=2 makes theme 2 owned and selected. Ball 0 and theme 0 count as owned
        // without being bought.
        StartHome("DefaultTheme=2");
        CoreData.SetOpenBall(17);
        Assert.True(CoreData.IsOpenBall(0) && CoreData.IsOpenBall(17));
        Assert.False(CoreData.IsOpenBall(7));
        Assert.True(CoreData.IsOpenTheme(0) && CoreData.IsOpenTheme(2));
        Assert.False(CoreData.IsOpenTheme(1));
        Assert.Equal(2, CoreData.GetSelectedTheme());
        Assert.Equal(SONGTYPE.LOCK, Configuration.GetSongType("song2.mp3", "LOCK"));
        // The UnlockAllSongs flag opens locked themes and songs alike, without touching saved
        // ownership.
        RemoteVariables.UnlockAllSongs = 1;
        Assert.True(CoreData.IsOpenTheme(1));
        Assert.Equal(SONGTYPE.OPEN, Configuration.GetSongType("song2.mp3", "LOCK"));
    }

    [Fact]
    public void StarsFollowTheShareOfTheSongsBeats()
    {
        StartHome();
        PlayFirstSong();
        // The star count steps up between 11 and 13, between 13 and 25, and between 25 and 41
        // points.
        foreach (var (score, stars) in new[] { (11, 0), (13, 1), (25, 2), (41, 3) })
        {
            // Each round sets game back to true and the score by hand before GameStop, so every
            // pair is judged on its own.
            GameController.controller.game = true;
            GameController.controller.score = score;
            GameController.controller.GameStop();
            Assert.Equal(stars, GameController.controller.stars);
        }
    }

    [Fact]
    public void PerfectStreaksWidenPlatformsAndBadStreaksNarrowThem()
    {
        StartHome();
        PlayFirstSong();
        Tap();
        Hop();
        // The first landing plays the plain impact sound. After five landings in a row the
        // extended one plays.
        Assert.Same(SoundManager.instance.impact, SoundManager.instance.audioSource.lastOneShot);
        for (int i = 0; i < 4; i++) Hop();
        Assert.Same(SoundManager.instance.impactExtend, SoundManager.instance.audioSource.lastOneShot);
        // Beyond an unscaled platform's reach, within the widened one's.
        Hop(0.9f);
        Assert.Equal(6, GameController.controller.score);
        // The overlay reports 1.44 while the Square's local scale reads 1.2, so both values are
        // checked.
        Assert.Contains("width 1.44", Host.Screen());
        Assert.Equal(1.2f, PlatformWidth(), 2);
        // Two off-centre landings at 0.5 followed by one more landing bring the width back to 1.
        Hop(0.5f);
        Hop(0.5f);
        Hop();
        Assert.Equal(1f, PlatformWidth(), 2);
    }

    [Fact]
    public void AJumpOutsideTheBeatWindowIsRefused()
    {
        StartHome();
        PlayFirstSong();
        Tap();
        // A tenth of a second after the tap the ball is outside the beat window, so Jump returns
        // false.
        Do("wait 0.1");
        Assert.False(Ball.b.ph.Jump());
        Hop();
        // The refused jump costs nothing: the next timed hop still lands and scores 1.
        Assert.Equal(1, GameController.controller.score);
    }

    [Fact]
    public void TheSongsEndTurnsOnEndlessModeWithItsNoticesAndSpeed()
    {
        StartHome();
        // A saved best of 12 for this song makes beating it during the run show "New best!".
        PlayerPrefs.SetInt("bestscoresong1.mp3", 12);
        PlayFirstSong();
        Tap();
        var notices = new System.Collections.Generic.HashSet<string>();
        // The loop hops until the song runs out and endlessMode turns nonzero. It gathers every
        // active TextMesh text on the way, because notices show only briefly.
        while (Ball.b.ph.endlessMode == 0)
        {
            // A text platform covers every x position: steer off its centre.
            Hop(Host.NextPlatforms(1)[0].localScale.x > 2 ? 2 : 0);
            foreach (var t in Engine.Objects.Select(o => o.GetComponent<TextMesh>()).Where(t => t != null && t.gameObject.activeInHierarchy)) notices.Add(t.text);
        }
        Assert.Contains("Endless mode", notices);
        Assert.Contains("New best!", notices);
        // Endless mode raises the time scale, keeps the music playing, swaps in the second
        // background and pays diamonds.
        Assert.True(Ball.b.ph.timeScale > 1);
        Assert.True(Spawner.s.music.isPlaying);
        Assert.True(Spawner.s.bgsIm[1].gameObject.activeSelf);
        Assert.True(CoreData.instance.GetDiamonds() > 0);
    }

    [Fact]
    public void LockedSongsGetMovingPlatformsThatTurnAtTheEdges()
    {
        // UpSpeedScore=0 applies speed-ups from the first point.
        StartHome("UpSpeedScore=0");
        // Copying song1 into the local cache as song2 lets the locked song play without a server.
        File.Copy(Path.Combine(Resources.folder, "Sound/song1.mp3"), RemoteFilesData.LocalPath("song2.mp3"));
        CoreData.SetCurrentSong("song2.mp3");
        Util.GoToGamePlay("song2.mp3");
        Until(() => Engine.scene == "Theme0");
        Tap();
        float widest = 0;
        bool moved = false;
        for (int i = 0; i < 15; i++)
        {
            Hop();
            var movers = Engine.Objects.Select(o => o.GetComponent<PlatformJoker>()).Where(p => p != null && p.isMoving).ToList();
            moved |= movers.Count > 0;
            // Tracks the largest distance from centre any moving platform reaches over the 15
            // hops. The 0.11 slack lets a mover overshoot slightly before turning.
            widest = movers.Select(p => Mathf.Abs(p.transform.position.x)).Append(widest).Max();
        }
        Assert.True(moved);
        Assert.Equal(15, GameController.controller.score);
        Assert.InRange(widest, 0, RemoteVariables.Block_MaxDistance + 0.11f);
    }

    [Fact]
    public void TheDiamondBalanceIsSavedAtOnceAndShownAfterTheTextEffect()
    {
        StartHome();
        // The balance is stored at once, but the Count label keeps the old value while "+100"
        // plays and only updates after the effect is destroyed (by 1.5 s).
        TopBar.instance.UpdateDiamond(100);
        Assert.Equal(100, CoreData.instance.GetDiamonds());
        Do("wait 0.2");
        Assert.Equal("+100", TextAt("Canvas/TopBar/Diamonds/Plus").text);
        Assert.Equal("0", TextAt("Canvas/TopBar/Diamonds/Count").text);
        Do("wait 1.3");
        Assert.Null(Host.Find("Canvas/TopBar/Diamonds/Plus"));
        Assert.Equal("100", TextAt("Canvas/TopBar/Diamonds/Count").text);
        // Two purchases in a row: the second sees the first one paid.
        Do("click Canvas/Menu/Balls", "click Canvas/BallList/Balls/Ball1", "click Canvas/BallList/Buy", "click Canvas/BallList/Close",
            "click Canvas/Menu/Songs", "click " + Rows + "Locked(Clone)");
        Assert.Equal(0, CoreData.instance.GetDiamonds());
        Assert.Equal("Not enough diamonds!", TextAt("Canvas/Message/Text").text);
        // A scene load right after a purchase keeps it.
        TopBar.instance.UpdateDiamond(80);
        Do("click Canvas/Message/Close", "click " + Rows + "Locked(Clone)", "click " + Rows + "Opened(Clone)");
        Until(() => Engine.scene == "Theme0");
        Assert.Equal(30, CoreData.instance.GetDiamonds());
        Assert.Equal(SONGTYPE.OPEN, Configuration.GetSongType("song2.mp3", "LOCK"));
    }

    [Fact]
    public void TheCachedLanguageFileIsReadAtAnOfflineStartAndOnEachLanguageChange()
    {
        // The cached localization file is written before boot, and no server is started, so the
        // menu text must come from that file.
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "localization.csv"), "Key,English,French,Spanish\nSONGS,Tracks,Chansons,Canciones\nCLOSE,Close,Fermer,Cerrar\n");
        StartHome();
        Assert.Equal("Tracks", TextAt("Canvas/Menu/Songs/Text").text);
        // The third language item is Spanish, the third language column after Key. The first
        // returns to English.
        Do("click Canvas/Menu/Settings", "click Canvas/Settings/Languages/LangItem(Clone)#3");
        Assert.Equal("Cerrar", TextAt("Canvas/Settings/Close/Text").text);
        Do("click Canvas/Settings/Languages/LangItem(Clone)#1", "click Canvas/Settings/Close");
        Assert.Equal("Tracks", TextAt("Canvas/Menu/Songs/Text").text);
    }

    [Fact]
    public void InterstitialsKeepTheirSpacingAndRestartOnResume()
    {
        // With AdsTime=10, a request at 4 s is refused and one at 11 s is shown. An immediate
        // second request is refused because the spacing restarts from that showing.
        StartHome("AdsTime=10");
        int Shown() => Analytics.events.Count(e => e == "VideoSkipable_Play");
        Do("wait 4");
        AdsManager.instance.RequestInterstitialVideo();
        Assert.Equal(0, Shown());
        Do("wait 7");
        AdsManager.instance.RequestInterstitialVideo();
        AdsManager.instance.RequestInterstitialVideo();
        Assert.Equal(1, Shown());
        // After pause and resume, a request 1 s later is refused even though 23 s have passed, so
        // resuming restarts the spacing.
        Do("wait 11", "pause", "resume", "wait 1");
        AdsManager.instance.RequestInterstitialVideo();
        Assert.Equal(1, Shown());
    }

    [Fact]
    public void ACountdownThatRunsOutGivesUpTheContinue()
    {
        StartHome("AdsTime=1");
        PlayFirstSong();
        Tap();
        // An offset of 3 misses the platform and opens the continue screen; AdsTime=1 makes an
        // interstitial due.
        Hop(3);
        Do("wait 2");
        // Four more seconds run the countdown out, so the game ends with no replay used.
        Assert.Equal("3", TextAt("Canvas/Continue/CountDown").text);
        Do("wait 4");
        Assert.True(UIController.ui.gameover.activeSelf);
        Assert.Equal(0, GameController.controller.replayCount);
        Assert.Contains("VideoSkipable_Play", Analytics.events);
    }

    [Fact]
    public void ABrokenDownloadIsReportedAndNotCached()
    {
        var settings = StartServer();
        // The server answers song4 with an HTML body. The download must fail with a message, leave
        // the home scene in place and leave nothing in the cache.
        File.WriteAllText(Path.Combine(server, "song4.mp3"), "<html>moved</html>");
        StartHome(settings);
        Do("click Canvas/Menu/Songs", "click " + Rows + "Opened(Clone)#2", "wait 1");
        Assert.Equal("Home", Engine.scene);
        Assert.Equal("The song could not be loaded.", TextAt("Canvas/Message/Text").text);
        Assert.False(File.Exists(RemoteFilesData.LocalPath("song4.mp3")));
        File.Delete(Path.Combine(server, "song4.mp3"));
        Do("click Canvas/Message/Close", "click " + Rows + "Opened(Clone)#2", "wait 1");
        // With the file gone, the server's 404 status is reported in the message.
        Assert.StartsWith("404", TextAt("Canvas/Message/Text").text);
    }

    [Fact]
    public void ACachedSongThatDoesNotDecodeIsFetchedAgain()
    {
        var settings = StartServer();
        StartHome(settings);
        // A cached file that does not decode as audio is downloaded again, and the cache then
        // holds the server's bytes.
        File.WriteAllText(RemoteFilesData.LocalPath("song4.mp3"), "garbage");
        Do("click Canvas/Menu/Songs", "click " + Rows + "Opened(Clone)#2");
        Until(() => Engine.scene == "Theme0");
        Assert.Equal(AudioDataLoadState.Loaded, Spawner.s.music.clip.loadState);
        Assert.Equal(File.ReadAllBytes(Path.Combine(server, "song4.mp3")), File.ReadAllBytes(RemoteFilesData.LocalPath("song4.mp3")));
    }

    [Fact]
    public void AnEmptyServerListKeepsTheSongsItHas()
    {
        var settings = StartServer();
        // A header-only list parses to no songs. The three known songs stay, and the empty list is
        // not cached.
        File.WriteAllText(Path.Combine(server, "songconfig.csv"), "path,name,author,bmp,startTime,diamonds,leaderBoard,type\n");
        StartHome(settings);
        Assert.Equal(3, RemoteFilesData.instance.songList.Count);
        Assert.False(File.Exists(RemoteFilesData.LocalPath("songconfig.csv")));
    }

    [Fact]
    public void AReopenedThemeListScrollsAgain()
    {
        StartHome();
        // Selecting a theme disables scrolling; closing and reopening must re-enable it so Next
        // can move the panel to -260.
        Do("click Canvas/Menu/Themes", "click Canvas/Themes/Scroll/Panel/Theme0", "click Canvas/Menu/Themes", "click Canvas/Themes/Scroll/Panel/Theme0");
        Assert.False(ThemeList.instance.scrollRect.enabled);
        Do("click Canvas/Themes/Close", "click Canvas/Menu/Themes", "click Canvas/Themes/Next", "wait 1");
        Assert.Equal(-260, ThemeList.instance.panel.anchoredPosition.x, 0);
    }

    [Fact]
    public void DailyGiftsGoRoundFiveInTurn()
    {
        Start();
        // The gift at index 4, last claimed yesterday, pays 10 and wraps the index to 0.
        Configuration.SetDailyGift(4, DateTime.Now.AddDays(-1).ToString());
        Host.Start(data);
        Do("click Canvas/DailyGift/Claim", "wait 1");
        Assert.Equal(10, CoreData.instance.GetDiamonds());
        Assert.Equal(0, Configuration.GetDailyGiftNumber());
        // The claim at index 2, after a three-day gap, adds 50 to the earlier 10.
        Configuration.SetDailyGift(2, DateTime.Now.AddDays(-3).ToString());
        Host.Start(data);
        Do("click Canvas/DailyGift/Claim", "wait 1");
        Assert.Equal(60, CoreData.instance.GetDiamonds());
    }

    [Fact]
    public void MenuMusicStaysOffWhenMusicIsOff()
    {
        Start();
        // Music is switched off in saved settings before the restart, so the home scene must start
        // with its music silent.
        Configuration.instance.SetMusicOff();
        Host.Start(data);
        Assert.False(HomeManager.instance.groundMusic.audioSource.isPlaying);
    }

    [Fact]
    public void RandomExcludeNeverPicksTheExcludedValue()
    {
        // Two hundred draws from [0, 4) excluding 2 must cover 0, 1 and 3 and never give 2 or 4.
        var seen = Enumerable.Range(0, 200).Select(_ => Util.RandomExclude(0, 4, 2)).Distinct().OrderBy(i => i);
        Assert.Equal(new[] { 0, 1, 3 }, seen);
    }
}

// The scenes, built as the scene files would hold them: GameObjects, their components and the field
// values the scripts read. Art is a blank placeholder (no sprites, blank clips and materials).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code and registers each builder under the name LoadScene uses. It
/// also wires the fields that the game scripts read.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Sets both how many Theme scenes are registered and how many cards the Home carousel gets, so
    /// the two stay in step.
    /// </summary>
    public const int ThemeCount = 3;

    public static void Register()
    {
        Engine.RegisterScene("Home", BuildHome);
        // The loop variable is copied into id. Without the copy, every lambda would share i and
        // build with its final value, 3.
        for (int i = 0; i < ThemeCount; i++) { int id = i; Engine.RegisterScene("Theme" + id, () => BuildTheme(id)); }
    }

    /// <summary>
    /// The parent is set with worldPositionStays false, so x, y and z are offsets from the parent.
    /// An object asked for as inactive is turned off only after it has been placed.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        if (!active) go.SetActive(false);
        return go;
    }

    static T With<T>(string name, GameObject parent, bool active = true) where T : Component, new() => Obj(name, parent, active).AddComponent<T>();

    /// <summary>
    /// With a key, the label also gets a LocalizedText holding that key. The text starts out as
    /// given.
    /// </summary>
    static Text Label(string name, GameObject parent, string text, string key = null)
    {
        var t = With<Text>(name, parent);
        t.text = text;
        if (key != null) t.gameObject.AddComponent<LocalizedText>().key = key;
        return t;
    }

    // A button wired as in the scene: each call is a target, a public method and an argument.
    static GameObject Button(string name, GameObject parent, string key, params (Object target, string method, object arg)[] calls)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        foreach (var c in calls) b.onClick.AddPersistentListener(c.target, c.method, c.arg);
        if (key != null) Label("Text", go, key, key);
        return go;
    }

    /// <summary>
    /// Leaving out arg passes null, which the button buttons use for methods that take no argument.
    /// </summary>
    static (Object, string, object) Call(Object target, string method, object arg = null) => (target, method, arg);

    /// <summary>
    /// Makes a mono 44100 Hz clip with seconds × 44100 samples. The default 0.2 s gives 8820
    /// samples.
    /// </summary>
    static AudioClip Blank(string name, float seconds = 0.2f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static TopBar BuildTopBar(GameObject canvas)
    {
        // Builds the same top bar in Home and in each theme scene. It holds a diamond count, a
        // "Plus" text that starts hidden and has its own Animation, white and black score texts,
        // and a high-score Animation.
        var bar = With<TopBar>("TopBar", canvas);
        var diamonds = Obj("Diamonds", bar.gameObject);
        bar.diamondContainer = diamonds;
        bar.diamiondText = Label("Count", diamonds, "0");
        bar.diamondPlusText = Label("Plus", diamonds, "");
        bar.diamondPlusText.gameObject.SetActive(false);
        bar.diamondPlusAnim = bar.diamondPlusText.gameObject.AddComponent<Animation>();
        var score = Obj("Score", bar.gameObject);
        bar.scoreTextWhite = Label("White", score, "0");
        bar.scoreTextBlack = Label("Black", score, "0");
        bar.scorePlusAnim = score.AddComponent<Animation>();
        bar.highScoreAnim = Obj("HighScore", score).AddComponent<Animation>();
        return bar;
    }

    static MessagePopup BuildMessage(GameObject canvas)
    {
        var popup = With<MessagePopup>("Message", canvas, false);
        popup.messageText = Label("Text", popup.gameObject, "");
        Button("Close", popup.gameObject, "CLOSE", Call(popup, "Close"));
        return popup;
    }

    /// <summary>
    /// Creates the root-level managers first, each a parentless object holding one script. It then
    /// builds the Canvas with the top bar, the home script, the menu, and the panels the menu
    /// opens. The panels start inactive.
    /// </summary>
    static void BuildHome()
    {
        With<Configuration>("Configuration", null).defaultCurve = AnimationCurve.Linear(0, 0, 1, 1);
        var core = With<CoreData>("CoreData", null);
        // There are four colours, one gradient per ball, matching the four ball buttons built
        // below. Each gradient runs from opaque white at 0 to the colour, fully transparent, at 1.
        var colors = new[] { new Color(1, 0.3f, 0.3f), new Color(0.3f, 1, 0.3f), new Color(0.3f, 0.5f, 1), new Color(1, 0.9f, 0.2f) };
        core.ballGradient = new Gradient[colors.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            core.ballGradient[i] = new Gradient();
            core.ballGradient[i].SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(colors[i], 1) },
                new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0, 1) });
        }
        With<RemoteFilesData>("RemoteFilesData", null);
        With<LocalizationManager>("LocalizationManager", null);
        var sound = With<SoundManager>("SoundManager", null);
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        // Every sound slot gets a silent 0.2 s clip.
        sound.gameButton = Blank("gameButton"); sound.gameCompleted = Blank("gameCompleted"); sound.star = Blank("star");
        sound.die = Blank("die"); sound.collect = Blank("collect"); sound.select = Blank("select"); sound.coins = Blank("coins");
        sound.impact = Blank("impact"); sound.impactExtend = Blank("impactExtend"); sound.impactPerfect = Blank("impactPerfect"); sound.buy = Blank("buy");
        With<AdsManager>("AdsManager", null);
        var fader = With<SceneFader>("SceneFader", null);
        fader.fadeImage = With<Image>("Fade", fader.gameObject);
        fader.progressText = Label("Progress", fader.gameObject, "");
        With<AppsFlyerInit>("AppsFlyerInit", null);
        With<TapstreamInit>("TapstreamInit", null);
        With<AudioPlayer>("AudioPlayer", null);
        var ground = With<GroundMusic>("GroundMusic", null);
        ground.audioSource = ground.gameObject.AddComponent<AudioSource>();
        // The ground music source is set to loop.
        ground.audioSource.loop = true;

        var canvas = Obj("Canvas");
        BuildTopBar(canvas);
        var home = With<HomeManager>("Home", canvas);
        home.groundMusic = ground;
        home.musicEffect = Obj("MusicEffect", canvas);
        var menu = home.menu = Obj("Menu", canvas);
        home.shop = BuildShop(canvas);

        // Songs: a scroll list with one template per song type.
        var songs = home.songList = Obj("SongList", canvas, false);
        var songList = songs.AddComponent<SongList>();
        var content = Obj("Content", Obj("Scroll", songs));
        songList.container = (RectTransform)content.transform;
        // Each template is an inactive child of Content, and its button calls ItemClick on its own
        // SongItem. Only the "Locked" template shows a price. Its three stars start hidden.
        GameObject SongTemplate(string name, bool price)
        {
            var go = Obj(name, content, false);
            var item = go.AddComponent<SongItem>();
            go.AddComponent<Image>();
            go.AddComponent<Button>().onClick.AddPersistentListener(item, "ItemClick");
            item.nameText = Label("Name", go, "");
            item.authorText = Label("Author", go, "");
            item.priceText = Label("Price", go, "");
            item.priceText.gameObject.SetActive(price);
            item.star1 = Obj("Star1", go, false); item.star2 = Obj("Star2", go, false); item.star3 = Obj("Star3", go, false);
            return go;
        }
        songList.openedItem = SongTemplate("Opened", false);
        songList.lockedItem = SongTemplate("Locked", true);
        songList.videoItem = SongTemplate("Video", false);
        Button("Close", songs, "CLOSE", Call(songList, "Close"));

        // Balls: balls 2 and 3 are unlocked by a video, ball 1 by diamonds.
        var ballPanel = Obj("BallList", canvas, false);
        var balls = home.ballList = ballPanel.AddComponent<BallList>();
        balls.selected = new Sprite { name = "selected" };
        balls.normal = new Sprite { name = "normal" };
        // There are four balls, matching the four gradients above.
        balls.balls = new GameObject[4];
        var grid = Obj("Balls", ballPanel);
        for (int i = 0; i < balls.balls.Length; i++)
        {
            // The index is stored in the listener's argument, so each button calls Click with its
            // own number. Every ball gets a Lock icon, and balls 2 and 3 also get a Video icon.
            var ball = balls.balls[i] = Button("Ball" + i, grid, null, Call(balls, "Click", i));
            Obj("Lock", ball);
            if (i >= 2) Obj("Video", ball);
        }
        // The Video and Buy buttons start hidden. The price label sits inside the Buy button.
        balls.videoBtn = Button("Video", ballPanel, "FREE", Call(balls, "PlayVideo"));
        balls.videoBtn.SetActive(false);
        balls.purchaseBtn = Button("Buy", ballPanel, null, Call(balls, "PayDiamonds"));
        balls.priceText = Label("Price", balls.purchaseBtn, "");
        balls.purchaseBtn.SetActive(false);
        balls.selectedBtn = Obj("Selected", ballPanel);
        Button("Close", ballPanel, "CLOSE", Call(balls, "Close"));

        // Themes: a carousel of cards, one per game scene.
        var themes = home.styleList = Obj("Themes", canvas, false);
        var themeList = themes.AddComponent<ThemeList>();
        var scroll = Obj("Scroll", themes);
        // The ScrollRect and the EventTrigger share the Scroll object, which the host's swipe
        // command needs. The Panel is the content the swipe moves.
        themeList.scrollRect = scroll.AddComponent<ScrollRect>();
        themeList.panel = (RectTransform)Obj("Panel", scroll).transform;
        themeList.scrollRect.content = themeList.panel;
        var drag = scroll.AddComponent<EventTrigger>();
        drag.onBeginDrag.AddPersistentListener(themeList, "StartDrag");
        drag.onEndDrag.AddPersistentListener(themeList, "EndDrag");
        themeList.center = (RectTransform)Obj("Center", themes).transform;
        themeList.bttn = new List<ThemeItem>();
        for (int i = 0; i < ThemeCount; i++)
        {
            var card = Obj("Theme" + i, themeList.panel.gameObject);
            var item = card.AddComponent<ThemeItem>();
            var image = card.AddComponent<Image>();
            // A card click first calls MapClicked with the card's index and then the card's own
            // Active, in that order.
            card.AddComponent<Button>().onClick.AddPersistentListener(themeList, "MapClicked", i);
            card.GetComponent<Button>().onClick.AddPersistentListener(item, "Active");
            item.id = i;
            var buy = Button("Buy", card, null, Call(item, "PayDiamonds"));
            item.priceText = Label("Price", buy, "");
            var video = Button("Video", card, "FREE", Call(item, "PlayVideo"));
            // The Buy button, the Video button and the Lock object are the locked-state icons.
            // "Selected" starts hidden. Cards are named "Theme 1" to "Theme 3".
            item.lockedIcons = new[] { buy, video, Obj("Lock", card) };
            item.selectedIcons = new[] { Obj("Selected", card, false) };
            item.texts = new[] { Label("Name", card, "Theme " + (i + 1)) };
            item.images = new[] { image };
            themeList.bttn.Add(item);
        }
        Button("Next", themes, null, Call(themeList, "NextBtn"));
        Button("Prev", themes, null, Call(themeList, "PrevBtn"));
        Button("Close", themes, "CLOSE", Call(themeList, "Close"));

        // Settings: sound and music toggles, a language button per language, rate us, remove ads.
        var settings = home.settings = Obj("Settings", canvas, false);
        var settingList = settings.AddComponent<SettingList>();
        // Only the Image of each toggle is kept in the SettingList fields.
        settingList.sound = Button("Sound", settings, "SOUND", Call(settingList, "SoundToggle")).GetComponent<Image>();
        settingList.music = Button("Music", settings, "MUSIC", Call(settingList, "MusicToggle")).GetComponent<Image>();
        // The language entry is an inactive template with an Image, a Button with no listener, a
        // Text and an inner Image.
        var lang = settingList.langItem = Obj("LangItem", Obj("Languages", settings), false);
        lang.AddComponent<Image>();
        lang.AddComponent<Button>();
        Label("Text", lang, "");
        Obj("Image", lang).AddComponent<Image>();
        Button("RateUs", settings, "RATE_US", Call(settingList, "RateUs"));
        Button("RemoveAds", settings, "REMOVE_ADS", Call(settingList, "ShowAdsPurchase"));
        Button("Close", settings, "CLOSE", Call(settingList, "Close"));

        var tips = home.tips = With<Tips>("Tips", canvas, false);
        tips.title1 = Obj("Title1", tips.gameObject);
        Label("Text", tips.title1, "", "TIPS");
        tips.title2 = Obj("Title2", tips.gameObject);
        Label("Text", tips.title2, "", "TIPS_TEXT");
        // Play and Close both call Tips.Close. Only the Close button is stored in the Tips field.
        Button("Play", tips.title2, "PLAY", Call(tips, "Close"));
        tips.closeBtn = Button("Close", tips.gameObject, "CLOSE", Call(tips, "Close"));

        var gift = home.dailyGift = With<DailyGift>("DailyGift", canvas, false);
        // DailyGift.Claim reads these labels as integers. For example, a due number of 2 reads
        // "Day3/Diamond" and pays 30.
        int[] rewards = { 10, 20, 30, 50, 100 };
        for (int i = 0; i < rewards.Length; i++) Label("Diamond", Obj("Day" + (i + 1), gift.gameObject), rewards[i].ToString());
        Button("Claim", gift.gameObject, "CLAIM", Call(gift, "Claim"));
        Button("Close", gift.gameObject, "CLOSE", Call(gift, "Close"));

        var noAds = home.adsPurchase = With<AdsPurchase>("AdsPurchase", canvas, false);
        Button("Buy", noAds.gameObject, "BUY", Call(noAds, "PurchaseButton"));
        Button("Close", noAds.gameObject, "CLOSE", Call(noAds, "Close"));

        home.messagePopup = BuildMessage(canvas);

        // Every menu button calls an Open method on the home script.
        Button("Songs", menu, "SONGS", Call(home, "OpenSongList"));
        Button("Balls", menu, "BALLS", Call(home, "OpenBallList"));
        Button("Themes", menu, "THEMES", Call(home, "OpenThemeList"));
        Button("Shop", menu, "SHOP", Call(home, "OpenShop"));
        Button("Tips", menu, "TIPS", Call(home, "OpenTips"));
        Button("Settings", menu, "SETTINGS", Call(home, "OpenSettings"));
        Button("DailyGift", menu, "DAILY_GIFT", Call(home, "OpenDailyGift"));

        var deer = With<DeerAnim>("Deer", canvas);
        deer.animator = deer.gameObject.AddComponent<Animator>();
        deer.rect = (RectTransform)deer.transform;
        // Only the deer gets an Image; the santa has just an Animator and its RectTransform.
        deer.sr = deer.gameObject.AddComponent<Image>();
        var santa = With<SantaAnim>("Santa", canvas);
        santa.animator = santa.gameObject.AddComponent<Animator>();
        santa.rect = (RectTransform)santa.transform;
    }

    static Shop BuildShop(GameObject canvas)
    {
        // The IAP object is active on the canvas, while the shop starts hidden. Package0 is the
        // free one and calls ShowAds. Packages 1 to 4 call PurchasePackage with their index, and
        // each package shows its diamond amount.
        var iap = With<InAppPurchaser>("IAP", canvas);
        var shop = With<Shop>("Shop", canvas, false);
        shop.iap = iap;
        shop.bg = With<Image>("Bg", shop.gameObject);
        var window = Obj("Window", shop.gameObject);
        int[] amounts = { 50, 100, 300, 800, 2000 };
        for (int i = 0; i < amounts.Length; i++)
        {
            var package = i == 0 ? Button("Package0", window, "FREE", Call(shop, "ShowAds")) : Button("Package" + i, window, "BUY", Call(shop, "PurchasePackage", i));
            Label("Diamond", package, amounts[i].ToString());
        }
        Button("Close", shop.gameObject, "CLOSE", Call(shop, "Close"));
        return shop;
    }

    /// <summary>
    /// themeId picks the particle object's name ("Snow" for theme 1) and the background colours
    /// (one set for theme 0, and another set shared by themes 1 and 2).
    /// </summary>
    static void BuildTheme(int themeId)
    {
        var controller = With<GameController>("GameController", null);
        controller.streakPs = With<ParticleSystem>(themeId == 1 ? "Snow" : "Streak", null);

        // Platforms are 1.2 wide: a ball steered onto the next one lands on it, one that misses falls.
        // The collider is on the Square, so it follows the size the game gives the platform.
        var block = Obj("Block");
        // The curve dips to -1 at half time and returns to 0 at the end.
        block.AddComponent<PlatformJoker>().curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, -1), new Keyframe(1, 0));
        var square = Obj("Square", block);
        // The "Block" tag sits on the Square, so the host's NextPlatforms reports the Square's
        // position. Its width is lossyScale.x × 1.2.
        square.tag = "Block";
        square.transform.localScale = new Vector3(1, 0.2f, 1);
        square.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1, 1.2f);
        square.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Platform" };
        // The Square's particle system starts off, and so does the block's TextMesh.
        With<ParticleSystem>("PS", square, false);
        With<Animator>("Perfect", square);
        With<TextMesh>("Text", block, false);

        var trail = With<ParticleSystem>("Trail", null);
        With<ParticleSystem>("Smoke", trail.gameObject);
        var ball = With<Ball>("Ball", null);
        // The ball's physics script starts disabled. Its rigidbody has no gravity, and the sphere
        // collider has a radius of 0.25.
        var ph = ball.ph = ball.gameObject.AddComponent<Physics2>();
        ph.enabled = false;
        ph.rb = ball.gameObject.AddComponent<Rigidbody>();
        ph.rb.useGravity = false;
        ball.gameObject.AddComponent<SphereCollider>().radius = 0.25f;
        ball.mr = ball.gameObject.AddComponent<MeshRenderer>();
        ph.trailParticleSystem = trail;
        ph.roundLight = With<Light>("RoundLight", null);

        var spawner = With<Spawner>("Spawner", null);
        spawner.block = block;
        spawner.music = spawner.gameObject.AddComponent<AudioSource>();
        spawner.music.clip = Resources.Load<AudioClip>("Sound/song1");
        var trees = Obj("Trees");
        for (int i = 0; i < 24; i++)
        {
            // Trees alternate between x = -6 and x = 6, and integer division pairs them at the
            // same z. Tree0 and Tree1 are at z = 0, Tree2 and Tree3 at z = 10, and so on up to z =
            // 110.
            var tree = Obj("Tree" + i, trees, true, i % 2 == 0 ? -6 : 6, 0, i / 2 * 10);
            tree.tag = "Tree";
            tree.AddComponent<BoxCollider>().size = new Vector3(1, 10, 1);
        }
        spawner.trees = Engine.Asset(trees);
        // The diamond template starts inactive at y = 0.6, with a collider of radius 0.3.
        spawner.diamond = Obj("Diamond", null, false, 0, 0.6f);
        spawner.diamond.AddComponent<Diamond>();
        spawner.diamond.AddComponent<SphereCollider>().radius = 0.3f;

        var camera = Obj("Camera", null, true, 0, 3, -5);
        var follow = camera.AddComponent<Follow>();
        follow.aim = ball.gameObject;
        // The collector is a child of the camera at local y = -7. With the camera at (0, 3, -5),
        // that puts it at world (0, -4, -5). It has a wide 30 × 1 × 4 box and a kinematic
        // rigidbody.
        var collector = Obj("Collector", camera, true, 0, -7);
        collector.AddComponent<Colletor>();
        collector.AddComponent<BoxCollider>().size = new Vector3(30, 1, 4);
        collector.AddComponent<Rigidbody>().isKinematic = true;
        spawner.followCamera = camera;
        spawner.hitShadow = Obj("HitShadow");
        spawner.hitShadow.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        spawner.brustEffect = With<ParticleSystem>("Burst", null);
        // The burned effect starts inactive.
        spawner.burnedEffect = With<ParticleSystem>("Burned", null, false);
        spawner.burnedColor = new Color(0.2f, 0.1f, 0.1f);

        var canvas = Obj("Canvas");
        var background = Obj("Background", canvas);
        spawner.bgsIm = new[] { With<Image>("Bg0", background), With<Image>("Bg1", background) };
        spawner.colors = themeId == 0
            ? new[] { new Color(0.9f, 0.4f, 0.5f), new Color(0.5f, 0.2f, 0.6f), new Color(0.3f, 0.6f, 0.9f), new Color(0.1f, 0.2f, 0.5f) }
            : new[] { new Color(0.9f, 0.95f, 1f), new Color(0.6f, 0.7f, 0.9f), new Color(0.4f, 0.8f, 0.6f), new Color(0.1f, 0.4f, 0.3f) };
        spawner.animals = With<Image>("Animals", canvas);
        // The background object holding both Bg images is the one the camera follow script is
        // given.
        follow.bgRectTransform = (RectTransform)background.transform;

        // The game UI holds a localized "TapToStart" label. The top bar is built as in Home.
        var ui = With<UIController>("UI", canvas);
        ui.gameui = Obj("GameUI", canvas);
        Label("TapToStart", ui.gameui, "", "TAP_TO_START");
        BuildTopBar(canvas);

        ui.gameover = Obj("GameOver", canvas, false);
        var over = ui.gameover.AddComponent<GameCompletedUI>();
        over.scoreText = Label("Score", ui.gameover, "");
        over.bestText = Label("Best", ui.gameover, "");
        // The game-over screen has three star objects, a free video offer with a song label, and
        // Replay and Home buttons.
        over.stars = new[] { Obj("Star1", ui.gameover), Obj("Star2", ui.gameover), Obj("Star3", ui.gameover) };
        over.videoOffer = Button("VideoSong", ui.gameover, "FREE", Call(over, "PlayVideo"));
        over.videoSongText = Label("Song", over.videoOffer, "");
        Button("Replay", ui.gameover, "REPLAY", Call(over, "Replay"));
        Button("Home", ui.gameover, "HOME", Call(over, "Home"));

        ui.continueui = Obj("Continue", canvas, false);
        var cont = ui.continueui.AddComponent<ContinueUI>();
        // These buttons are built with no listeners. Only their Button components are handed to
        // ContinueUI.
        cont.continueButton = Button("Watch", ui.continueui, "CONTINUE").GetComponent<Button>();
        cont.cancelButton = Button("Cancel", ui.continueui, "NO_THANKS").GetComponent<Button>();
        cont.countDownText = Label("CountDown", ui.continueui, "");
        cont.continueText = Label("Text", ui.continueui, "");
        var ring = Obj("Ring", ui.continueui);
        // The countdown ring has four parts: Back, Front, Half1 and Half2.
        cont.countDownParts = new[] { Obj("Back", ring), Obj("Front", ring), Obj("Half1", ring), Obj("Half2", ring) };
        ui.messagePopup = BuildMessage(canvas);
    }
}

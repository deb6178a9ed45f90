// The game's scenes, built in code from the project's own classes as the editor would have laid
// them out: the first scene, "Initial Map", "World Map" and "Map 1" (the level). Texts that the
// inspector held are plain English placeholders; art and sound are blank.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each of the four scenes on request, through builders registered by name. Each builder
/// makes its own sound manager first, then its level manager and camera, then its canvas. Menus,
/// shops and pop-ups are rebuilt per scene and never shared between scenes.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Player.Start loads this name first.
    /// </summary>
    public const string First = "Start";

    /// <summary>
    /// BuildMenu reads exactly twelve entries by index, one per share button.
    /// </summary>
    static readonly string[] Achievements = {
        "10 000 gold", "100 000 gold", "1 000 000 gold", "Bomb unlocked", "Five-ball bomb unlocked",
        "Switch unlocked", "Letter change unlocked", "Second island opened", "Third island opened",
        "Fourth island opened", "Fifth island opened", "Every level solved" };

    /// <summary>
    /// Titles and texts are paired by index, seven of each, and given to PopUpManager.
    /// </summary>
    static readonly string[] HelpTitles = { "Welcome", "Bomb", "Five-ball bomb", "Switch", "Letter change", "Rocks", "Ice" };

    static readonly string[] HelpTexts = {
        "Swipe across connected balls to spell the word shown at the top.",
        "Drag the bomb onto a ball to burst it.",
        "Drag this bomb onto a ball to burst it and every ball around it.",
        "Drag the switch onto a ball, then onto a second one: their letters swap.",
        "Drag it onto a ball, then choose the ball's new letter.",
        "Burst balls beside a rock to break it.",
        "Burst balls beside the ice three times to free its ball." };

    /// <summary>
    /// The order is used by index in several places. Indexes 0 and 1 get PowerBomb, 2 gets
    /// PowerSwitch and 3 gets PowerAlter, and the casts in BuildLevel depend on that. The shop
    /// prices and the recap's two bonus images follow the same order.
    /// </summary>
    static readonly string[] PowerNames = { "Bomb", "Bomb5", "Switch", "Alter" };

    public static void Register()
    {
        Engine.RegisterScene(First, BuildFirst);
        Engine.RegisterScene("Initial Map", BuildInitialMap);
        Engine.RegisterScene("World Map", BuildWorldMap);
        Engine.RegisterScene("Map 1", BuildLevel);
    }

    static void BuildFirst()
    {
        Kit.Sound("Menu Theme", "Theme 1", "Theme 2", "Theme 3", "Theme 4");
        // This is the only scene whose LevelManager gets StartMap set.
        Kit.Levels(true);
        Kit.Camera();
        // GameManager, AchievementManager, PuzzleHandler, AdsManager, FBManager and
        // FrameRateSetter are built only in this scene.
        Kit.Go("GameManager", null).AddComponent<GameManager>();

        AchievementManager am = Kit.Go("AchievementManager", null).AddComponent<AchievementManager>();
        am.AchiementStr = Achievements;
        // The prefab is a canvas holding one panel near the top, whose text starts empty.
        am.AchievementPrefab = Engine.Prefab(() =>
        {
            Canvas c = Kit.Canvas("AchievementCanvas");
            AchieveElement e = Kit.Panel("Achievement", c.transform).AddComponent<AchieveElement>();
            e.transform.localPosition = new Vector3(360, 1180, 0);
            e.AchieveText = Kit.Text("AchievementText", e.transform, "");
            return c.gameObject;
        });

        PuzzleHandler ph = Kit.Go("PuzzleHandler", null).AddComponent<PuzzleHandler>();
        // The file sits in Data beside the executable. It is read once here and parsed twice: once
        // whole as PuzzleData, with public fields included, and once for PuzzleNames alone as a
        // string array. A missing file or property throws while this scene is being built.
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "puzzles.json"));
        ph.Datas = JsonSerializer.Deserialize<PuzzleData>(json, new JsonSerializerOptions { IncludeFields = true });
        ph.PuzzleNames = JsonDocument.Parse(json).RootElement.GetProperty("PuzzleNames").Deserialize<string[]>();

        AdsManager ads = Kit.Go("AdsManager", null).AddComponent<AdsManager>();
        ads.BannerId = "banner";
        ads.InterstitialId = "interstitial";
        ads.RewardedVideoId = "rewarded-video";
        FBManager fb = Kit.Go("FBManager", null).AddComponent<FBManager>();
        fb.InviteMessage = "Come and solve the puzzles with me";
        fb.ShareTitle = "I earned an achievement";
        Kit.Go("FrameRateSetter", null).AddComponent<FrameRateSetter>();

        Canvas loading = Kit.Canvas("LoadingCanvas");
        Kit.Image("BlackBG", loading.transform).color = Color.black;
        // The four dots sit at x 300, 340, 380 and 420, with y 100.
        LoadingAnimation la = Kit.Panel("LoadingAnimation", loading.transform).AddComponent<LoadingAnimation>();
        la.Images = new Image[4];
        for (int i = 0; i < 4; i++)
            la.Images[i] = Kit.Image("Dot " + (i + 1), la.transform, 300 + 40 * i, 100);
    }

    static void BuildInitialMap()
    {
        SoundManager sm = Kit.Sound("Menu Theme", "Theme 1", "Theme 2", "Theme 3", "Theme 4");
        LevelManager lm = Kit.Levels();
        Kit.Camera();
        Transform ui = Kit.Canvas("MainCanvas").transform;

        // Listeners run in the order they are added: the click sound first, then the load of
        // "World Map".
        Button play = Kit.Button("Play", ui, "Play", null, 360, 600);
        play.onClick.AddListener<string>(sm.PlayAudioClipOnGame, "Button_Clicked");
        play.onClick.AddListener<string>(lm.LoadLevelRunTime, "World Map");
        // Tapping the logo is tied to the Play button through CorrespandingBtn.
        Kit.Image("Logo", ui, 360, 900).gameObject.AddComponent<ClickableImage>().CorrespandingBtn = play;

        // The button has no label of its own. Its two child texts, Connect and Invite, are handed
        // to FBButton.
        Button fbButton = Kit.Button("Facebook", ui, null, null, 360, 450);
        FBButton fb = fbButton.gameObject.AddComponent<FBButton>();
        fb.m_TextConnect = Kit.Text("Connect text", fbButton.transform, "Connect").gameObject;
        fb.m_TextInvite = Kit.Text("Invite text", fbButton.transform, "Invite friends").gameObject;
        fbButton.onClick.AddListener(fb.FBConnectSend);

        for (int i = 0; i < 2; i++)
        {
            // The first wave is at (200, 150) with its shore at (150, 250), and the second is at
            // (500, 150) with its shore at (450, 250). Gears sit at x 80 and 640.
            Wave w = Kit.Image("Wave " + (i + 1), ui, 200 + 300 * i, 150).gameObject.AddComponent<Wave>();
            w.RefPos = Kit.Go("Shore " + (i + 1), ui, 150 + 300 * i, 250);
            w.randomPlaySound = i == 0 ? 0 : -5f;
            Kit.Image("Gear " + (i + 1), ui, 80 + 560 * i, 1200).gameObject.AddComponent<Gear>();
        }
        BuildMenu(ui, sm);
    }

    // The menu button and its panel with the shop, options, info and achievements.
    static Button BuildMenu(Transform ui, SoundManager sm)
    {
        // The panel starts inactive. The Menu button is built outside it, on the canvas, so it is
        // there to open the panel.
        GameObject panel = Kit.Panel("MenuPanel", ui, false);
        panel.AddComponent<Image>().sprite = Kit.Sprite("MenuPanel");
        MenuComponent menu = panel.AddComponent<MenuComponent>();
        menu.DontStartInMenu = true;
        Button open = Kit.Button("Menu", ui, "Menu", menu.SetShowing, 60, 1220);

        // On the maps the shop gets neither a board nor a power-up manager, unlike BuildLevel's
        // shop.
        Shop shop = BuildShop(ui, sm, null, null);
        OptionMenu opt = Kit.SpringPanel<OptionMenu>("OptionsPanel", ui);
        Button connect = Kit.Button("Connect", opt.transform, null, opt.FBConnectDisConnect);
        opt.ConnectFB = Kit.Text("Connect label", connect.transform, "");
        opt.InviteFB = Kit.Button("Invite", opt.transform, "Invite friends", opt.FBInvite);
        // Each off image is a child of its toggle button and is held by the sound manager.
        sm.MusicOff = Kit.Image("MusicOff", Kit.Button("Music", opt.transform, "Music", opt.ToggleMusic).transform);
        sm.SoundOff = Kit.Image("SoundOff", Kit.Button("Sound", opt.transform, "Sound", opt.ToggleSound).transform);
        Kit.Button("Rate", opt.transform, "Rate the game", opt.RateGame);
        Kit.Button("Exit", opt.transform, "Exit", opt.ExitGame);
        Kit.Button("CloseOptions", opt.transform, "Close", opt.SetHiding);
        // Each call to NoInternet makes another prefab, so every holder gets its own.
        opt.NoInternetPrefab = NoInternet();

        InfoMenu info = Kit.SpringPanel<InfoMenu>("InfoPanel", ui);
        info.Texts = new GameObject[3];
        string[] pages = { "Find the words of each puzzle on the board.", "Then solve the riddle with its clue.", "Power-ups help where letters are missing." };
        for (int i = 0; i < 3; i++)
            info.Texts[i] = Kit.Text("Page " + (i + 1), info.transform, pages[i]).gameObject;
        info.BtnNext = Kit.Button("Next", info.transform, "Next", info.MoveNext).gameObject;
        info.BtnPrev = Kit.Button("Back", info.transform, "Back", info.MoveBack).gameObject;
        Kit.Button("CloseInfo", info.transform, "Close", info.SetHiding);

        AchievementMenu ach = Kit.SpringPanel<AchievementMenu>("AchievementsPanel", ui);
        ach.FBButtons = new Button[12];
        ach.ValidationImages = new GameObject[12];
        for (int i = 0; i < 12; i++)
        {
            ach.FBButtons[i] = Kit.Button("Share " + (i + 1), ach.transform, Achievements[i]);
            // Each share button passes its own index, and its Earned image is built as a child of
            // it.
            ach.FBButtons[i].onClick.AddListener<int>(ach.ShareAchievement, i);
            ach.ValidationImages[i] = Kit.Image("Earned " + (i + 1), ach.FBButtons[i].transform).gameObject;
        }
        Kit.Button("CloseAchievements", ach.transform, "Close", ach.SetHiding);

        Kit.Button("Shop", panel.transform, "Shop", shop.SetShowing);
        Kit.Button("Options", panel.transform, "Options", opt.SetShowing);
        Kit.Button("Info", panel.transform, "Info", info.SetShowing);
        Kit.Button("Achievements", panel.transform, "Achievements", ach.SetShowing);
        // This runs before CloseMenu is made, so CloseMenu is not among the buttons that get the
        // scroll sound.
        foreach (Button b in panel.GetComponentsInChildren<Button>())
            b.onClick.AddListener<string>(sm.PlayAudioClipOnMenu, "Parchment_Scrolls");
        Kit.Button("CloseMenu", panel.transform, "Close", menu.SetShowing);
        // The world map hands this button to its islands and its levels panel.
        return open;
    }

    static GameObject NoInternet()
    {
        return Kit.PopUpPrefab("NoInternetPopUp", "No internet", "Connect to the internet and try again.", false);
    }

    static GameObject SomeProblem()
    {
        return Kit.PopUpPrefab("ProblemPopUp", "Sorry", "There is a problem, try again later.", false);
    }

    static Shop BuildShop(Transform ui, SoundManager sm, BouleManager manager, PowerUpManager pwr)
    {
        // BuildLevel passes the power-up manager but no board, and sets Manager once the
        // BouleManager exists.
        Shop shop = Kit.SpringPanel<Shop>("ShopPanel", ui);
        Transform t = shop.transform;
        shop.PopUpConfirmationPerfab = Kit.PopUpPrefab("BuyPopUp", "Shop", "Buy it for xxx gold?", true);
        shop.PopUpNotEnoughPerfab = Kit.PopUpPrefab("NotEnoughPopUp", "Shop", "It costs xxx gold. Get more gold?", true);
        shop.PopUpLockedPrefab = Kit.PopUpPrefab("LockedPopUp", "Shop", "This one is not unlocked yet.", false);
        shop.PopUpShowAdsPerfab = Kit.PopUpPrefab("VideoPopUp", "Gold", "Watch a video for 1000 gold?", true);
        shop.NoInternetPrefab = NoInternet();
        shop.SomeProblemPrefab = SomeProblem();
        shop.Manager = manager;
        shop.PwrManager = pwr;
        shop.Golds = Kit.Text("ShopGold", t, "0");
        shop.Lock = Kit.Sprite("Lock");
        shop.ShopBG = Kit.Image("ShopBG", t).gameObject;
        shop.TextPowerUps = new Text[4];
        shop.BuyPowerUpsBtns = new Button[4];
        // Prices only appear in labels, paired by index with PowerNames, for example "Switch
        // 1000".
        string[] prices = { "100", "500", "1000", "10000" };
        for (int i = 0; i < 4; i++)
        {
            // On click, the sound plays first and then BuyItem runs with the row's index.
            shop.BuyPowerUpsBtns[i] = Kit.Button("Buy " + PowerNames[i], t, PowerNames[i] + " " + prices[i]);
            shop.BuyPowerUpsBtns[i].onClick.AddListener<string>(sm.PlayAudioClipOnShop, "Button_Clicked");
            shop.BuyPowerUpsBtns[i].onClick.AddListener<int>(shop.BuyItem, i);
            shop.TextPowerUps[i] = Kit.Text(PowerNames[i] + " owned", t, "0");
            // The row's picture answers too, also while its buy button is locked.
            Kit.Button("Shop " + PowerNames[i], t, null).onClick.AddListener<int>(shop.BuyItem, i);
        }
        Kit.Button("Video", t, "+1000 gold", shop.AddGolds);
        Kit.Button("CloseShop", t, "Close", shop.SetHiding);
        return shop;
    }

    static void BuildWorldMap()
    {
        // "Map Theme" is both the theme and the first music, and the clip cache gives both the
        // same clip object.
        SoundManager sm = Kit.Sound("Map Theme", "Map Theme", "Map Theme 2", "Map Theme 3", "Map Theme 4");
        LevelManager lm = Kit.Levels();
        Kit.Camera();
        Transform ui = Kit.Canvas("MapCanvas").transform;

        GameObject player = Kit.Go("Player", ui);
        PlayerIndice pi = player.AddComponent<PlayerIndice>();
        pi.ImageBG = Kit.Go("PictureFrame", player.transform);
        pi.ProfileImage = Kit.Image("Picture", pi.ImageBG.transform);

        // The panel starts inactive. Its ten buttons form a five-by-two grid: level 1 at (120,
        // 800), level 5 at (600, 800), level 6 at (120, 600) and level 10 at (600, 600).
        LevelsPanel lp = Kit.Panel("LevelsPanel", ui, false).AddComponent<LevelsPanel>();
        lp.gameObject.AddComponent<Image>().sprite = Kit.Sprite("LevelsPanel");
        lp.AllLevels = Kit.Go("AllLevels", lp.transform);
        for (int i = 0; i < 10; i++)
        {
            Button b = Kit.Button("Level " + (i + 1), lp.transform, "", null, 120 + 120 * (i % 5), 800 - 200 * (i / 5));
            b.onClick.AddListener<string>(sm.PlayAudioClipOnAll, "Button_Clicked");
            // Each level button plays the click sound and then loads its own 0-based index.
            b.onClick.AddListener<int>(lp.LoadCorrespandingLevel, i);
            lp.Levels[i] = b.gameObject;
        }
        Kit.Button("BackToMap", lp.AllLevels.transform, "Back", lp.HideLevels);
        lp.Background = Kit.Image("LevelsFade", ui, 0, 0, false);
        lp.LevelLoader = lm;

        // These three pop-ups are built straight into the scene, inactive, rather than as prefabs,
        // and every island shares them.
        GameObject locked = Kit.PopUp("LockedIsland", "Locked", "Solve the levels before to open this island.", false, ui);
        GameObject share = Kit.PopUp("ShareIsland", "New island", "You reached xxx! Share it?", false, ui);
        GameObject end = Kit.PopUp("GameEnd", "Well done", "You solved every puzzle! Share it?", false, ui);
        Button menu = BuildMenu(ui, sm);
        lp.MenuBtn = menu.gameObject;

        Island[] islands = new Island[5];
        for (int id = 0; id < 5; id++)
        {
            // The x alternates between 150 and 570 while y climbs by 200. Island 1 is at (150,
            // 250), island 2 at (570, 450) and island 5 at (150, 1050).
            Vector3 at = new Vector3(150 + 420 * (id % 2), 250 + 200 * id, 0);
            Island isl = Kit.Image("Island " + (id + 1), ui, at.x, at.y).gameObject.AddComponent<Island>();
            isl.Id = id;
            isl.Levels = lp;
            isl.PalyerIndice = player;
            isl.AllPos = new GameObject[3];
            for (int p = 0; p < 3; p++)
                isl.AllPos[p] = Kit.Go("Path " + (id + 1) + "." + (p + 1), ui, at.x + (p - 2) * 100, at.y + (p - 2) * 60 + (p == 1 ? 60 : 0));
            isl.PopUpLocked = locked;
            isl.PopUpFaceBook = share;
            isl.PopUpFaceBookEnd = end;
            isl.MenuButton = menu;
            isl.Titles = new string[10];
            for (int i = 0; i < 10; i++)
                isl.Titles[i] = (id * 10 + i + 1).ToString();
            islands[id] = isl;
        }
        foreach (GameObject pop in new[] { share, end })
        {
            // Both pop-ups share through the first island, and each then calls its own SetShowing.
            Button b = Kit.Button("Share", pop.transform, "Share", islands[0].ShareOnFacebook);
            b.onClick.AddListener(pop.GetComponent<PopUp>().SetShowing);
        }
    }

    static void BuildLevel()
    {
        // The two recap tracks come after the four level themes in the music list.
        SoundManager sm = Kit.Sound("Level Theme", "Level Theme 10", "Level Theme 20", "Level Theme 30", "Level Theme 40", "Recap", "Recap Loop");
        Kit.Levels();
        Kit.Camera(7, -1);
        Transform ui = Kit.Canvas("MasterCanvas").transform;
        Text gold = Kit.Text("Gold", ui, "0", 600, 1220);

        // The rock prefab carries the burst prefab, while ice has none and so gets no burst
        // sprites.
        GameObject burst = Engine.Prefab(() => Kit.Image("RockBurst", null).gameObject);
        GameObject rock = Engine.Prefab(() => Obstacle("Rock", "Rock_Hit", burst));
        GameObject ice = Engine.Prefab(() => Obstacle("Ice", "Ice_Hit", null));
        GameObject board = Kit.Go("Board", null);
        // The board is nine rows of seven cells. Cell 0 is at (3, 3) and cell 62 at (-3, -5), so
        // the rows span y 3 to -5, centred on the camera's y of -1.
        for (int id = 0; id < 63; id++)
        {
            GameObject cell = Kit.Go("Case " + id, board.transform, 3 - id % 7, 3 - id / 7);
            cell.AddComponent<MeshRenderer>().material = new Material("case");
            Case c = cell.AddComponent<Case>();
            c.CaseId = id;
            c.ObstaclePrefab = rock;
            c.GlacePrefab = ice;
        }
        PositionManager pm = board.AddComponent<PositionManager>();
        pm.MaxFirstIds = 6;

        // The ten word texts start disabled and stack 30 units apart downward.
        Transform wordList = Kit.Go("Words", ui, 360, 1080).transform;
        Word[] words = new Word[10];
        for (int k = 0; k < 10; k++)
        {
            Text t = Kit.Text("Word " + (k + 1), wordList, "", 0, -30 * k);
            t.enabled = false;
            words[k] = t.gameObject.AddComponent<Word>();
        }
        SyntaxManager syn = Kit.Go("SyntaxManager", null).AddComponent<SyntaxManager>();
        syn.Strings = new string[11];
        syn.Words = words;
        syn.CText = Kit.Text("NeededWord", ui, "", 360, 1150);
        // Each Word gets a reference back to the manager that holds it.
        foreach (Word w in words)
            w.SyntManager = syn;

        LoghzHandler lg = Kit.Panel("Riddle", ui).AddComponent<LoghzHandler>();
        lg.LoghzBG = Kit.Panel("RiddlePanel", ui, false);
        lg.Description = Kit.Text("Clue", lg.LoghzBG.transform, "");
        // Player.Describe looks up this name to print the riddle. Each letter from the prefab is a
        // panel with a Text child.
        lg.EmptyTextContainer = Kit.Panel("RiddleLetters", lg.LoghzBG.transform);
        lg.TextLoghz = Engine.Prefab(() =>
        {
            GameObject go = Kit.Panel("RiddleLetter", null);
            Kit.Text("Letter", go.transform, "");
            return go;
        });
        lg.HintButton = Kit.Button("Hint", lg.LoghzBG.transform, "Hint: 500 gold", lg.StartHint);
        lg.HintPopUpPrefab = Kit.PopUpPrefab("HintPopUp", "Hint", "Show one hidden letter for 500 gold?", true);
        lg.NoEnoughPopUpPrefab = Kit.PopUpPrefab("NotEnoughPopUp", "Hint", "Not enough gold. Watch a video for 1000 gold?", true);
        lg.NoInternetPrefab = NoInternet();
        lg.SomeProblemPrefab = SomeProblem();
        syn.LoghzBG = lg;

        GameObject pwrGo = Kit.Go("PowerUpManager", null);
        PowerUpManager pwr = pwrGo.AddComponent<PowerUpManager>();
        pwr.AudioSrc = pwrGo.AddComponent<AudioSource>();
        pwr.ClipDrag = Kit.Clip("Power_Drag", 1);
        pwr.ClipRetract = Kit.Clip("Power_Retract");

        // The keyboard starts inactive. It has one key per entry of SyntaxManager.Horouf, and each
        // key's label is also the string it passes to AlterHarf.
        Clavier kb = Kit.Panel("Keyboard", ui, false).AddComponent<Clavier>();
        kb.MaxAnchor = 0.4f;
        for (int i = 0; i < SyntaxManager.Horouf.Length; i++)
            Kit.Button("Key " + (i + 1), kb.transform, SyntaxManager.Horouf[i]).onClick.AddListener<string>(kb.AlterHarf, SyntaxManager.Horouf[i]);

        Shop shop = BuildShop(ui, sm, null, pwr);
        Transform bar = Kit.Go("PowerBar", ui, 0, 120).transform;
        // One controller is shared by all four power-ups and all five bursts.
        RuntimeAnimatorController explose = new RuntimeAnimatorController();
        explose.name = "Explose";
        pwr.PowerUps = new PowerUnit[4];
        for (int i = 0; i < 4; i++)
        {
            Image icon = Kit.Image(PowerNames[i], bar, 120 + 160 * i, 0);
            // The index fixes each power-up's component type. The casts that follow set extra
            // fields: a count of five on Bomb5, two sprites on Switch, and the keyboard on Alter.
            PowerUnit p = i < 2 ? icon.gameObject.AddComponent<PowerBomb>() : i == 2 ? icon.gameObject.AddComponent<PowerSwitch>() : (PowerUnit)icon.gameObject.AddComponent<PowerAlter>();
            p.PwrManager = pwr;
            p.ShopGO = shop.gameObject;
            p.ExploseAnimatorCrtl = explose;
            // The clip cache gives all four power-ups the same clip object.
            p.ExploseFX = Kit.Clip("Power_Explose");
            p.NumbreText = Kit.Text(PowerNames[i] + " left", icon.transform, "0");
            pwr.PowerUps[i] = p;
        }
        ((PowerBomb)pwr.PowerUps[1]).NbBomb = 5;
        ((PowerSwitch)pwr.PowerUps[2]).IconeSprite = Kit.Sprite("SwitchIcon");
        ((PowerSwitch)pwr.PowerUps[2]).ReplaceSprite = Kit.Sprite("SwitchEmpty");
        ((PowerAlter)pwr.PowerUps[3]).Board = kb;

        SelectionDrawer sd = Kit.Go("SelectionDrawer", null).AddComponent<SelectionDrawer>();
        sd.Line = Engine.Prefab(() =>
        {
            GameObject go = Kit.Go("Line", null);
            go.AddComponent<MeshRenderer>().material = new Material("line");
            return go;
        });

        ExploseManager em = Kit.Panel("Explosions", ui).AddComponent<ExploseManager>();
        // The five burst colours follow the same order as the ball materials in the ball prefab.
        em.GOYellow = Burst("yellow", explose);
        em.GORed = Burst("red", explose);
        em.GOPurple = Burst("purple", explose);
        em.GOPink = Burst("pink", explose);
        em.GOBlue = Burst("blue", explose);

        ScoreFX fx = Kit.Panel("ScoreFX", ui).AddComponent<ScoreFX>();
        Kit.Text("Score", fx.transform, "");
        fx.RefScoreObject = gold.gameObject;

        GoodWordSFX wfx = Kit.Go("WordFX", ui, 360, 200).AddComponent<GoodWordSFX>();
        for (int i = 0; i < 14; i++)
            Kit.Text("FX Letter", Kit.Image("FX Ball " + (i + 1), wfx.transform).transform, "");

        // The recap starts inactive, with a black fade, a Skip button, and a SpringComponent panel
        // that holds the results.
        GameObject recapGo = Kit.Panel("Recap", ui, false);
        RecapMenu rm = recapGo.AddComponent<RecapMenu>();
        rm.BlackBG = Kit.Image("RecapFade", recapGo.transform);
        rm.BlackBG.color = Color.black;
        Kit.Button("Skip", recapGo.transform, null, rm.StopCounting);
        rm.SpringBG = Kit.SpringPanel<SpringComponent>("RecapPanel", recapGo.transform);
        Transform rp = rm.SpringBG.transform;
        rm.ScoreText = Kit.Text("RecapGold", rp, "");
        rm.BonusImg = new Image[2];
        rm.BonusText = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            // The two bonus images start disabled, with the first two power-up sprites. The other
            // two sprites are kept in BonusSprites.
            rm.BonusImg[i] = Kit.Image("Bonus " + (i + 1), rp);
            rm.BonusImg[i].sprite = Kit.Sprite(PowerNames[i]);
            rm.BonusImg[i].enabled = false;
            rm.BonusText[i] = Kit.Text("Bonus " + (i + 1) + " count", rp, "");
        }
        rm.BonusSprites = new[] { Kit.Sprite("Switch"), Kit.Sprite("Alter") };
        Kit.Button("NextLevel", rp, "Next level", rm.GoToNextLevel);
        Kit.Button("WorldMap", rp, "World map", rm.GoToWordMap);
        rm.SFX = wfx;

        PopUpManager pu = Kit.Panel("PopUpManager", ui).AddComponent<PopUpManager>();
        // The help prefab is built with an empty title and text, while the titles and texts to use
        // are given as arrays below.
        pu.Tuto_Prefab = Kit.PopUpPrefab("HelpPopUp", "", "", false);
        pu.PuzzleNameObj = Kit.Panel("PuzzleName", ui, false);
        pu.PuzzleNameObj.transform.localPosition = new Vector3(360, 1000, 0);
        Kit.Text("PuzzleTitle", pu.PuzzleNameObj.transform, "");
        pu.PuzzleNameObj.AddComponent<PuzzleName>();
        pu.MyTitles = HelpTitles;
        pu.MyTextAreas = HelpTexts;

        // The BouleManager is made last, so that every part it holds already exists.
        BouleManager bm = Kit.Go("Level", null).AddComponent<BouleManager>();
        bm.BoulePrefab = Engine.Prefab(() =>
        {
            GameObject go = Kit.Go("Boule", null);
            Boule b = go.AddComponent<Boule>();
            b.Render = go.AddComponent<MeshRenderer>();
            // The five materials follow the colour order of the burst prefabs.
            b.Materials = new Material[5];
            string[] colors = { "yellow", "red", "purple", "pink", "blue" };
            for (int i = 0; i < 5; i++)
                b.Materials[i] = new Material(colors[i]);
            b.HarfText = Kit.Go("Harf", go.transform).AddComponent<TextMesh>();
            return go;
        });
        bm.PosManager = pm;
        bm.SyntManager = syn;
        bm.Drawer = sd;
        bm.ExpManager = em;
        bm.ScoreEffect = fx;
        bm.WordSFX = wfx;
        bm.Recap = rm;
        bm.PwrManager = pwr;
        bm.GoldText = gold;
        // This closes the loop left open earlier: the shop was built before the board manager
        // existed.
        shop.Manager = bm;
    }

    static GameObject Obstacle(string name, string clip, GameObject burst)
    {
        GameObject go = Kit.Go(name, null);
        go.AddComponent<MeshRenderer>().material = new Material(name);
        Obstacle o = go.AddComponent<Obstacle>();
        // The material names are passed as given: MatHit1 gets "cracked twice" and MatHit2 gets
        // "cracked".
        o.MatHit1 = new Material(name + " cracked twice");
        o.MatHit2 = new Material(name + " cracked");
        o.AudioClp = clip;
        o.ExplosePrefab = burst;
        // Only obstacles with a burst prefab, which is the rock, get the four burst sprites.
        if (burst != null)
            o.ExploseSprites = new[] { Kit.Sprite("Burst 1"), Kit.Sprite("Burst 2"), Kit.Sprite("Burst 3"), Kit.Sprite("Burst 4") };
        return go;
    }

    static GameObject Burst(string color, RuntimeAnimatorController controller)
    {
        // Each call makes a separate prefab: an image with an Animator on the shared controller
        // and an ExploseAnim.
        return Engine.Prefab(() =>
        {
            Image im = Kit.Image("Burst " + color, null);
            im.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller;
            im.gameObject.AddComponent<ExploseAnim>();
            return im.gameObject;
        });
    }
}

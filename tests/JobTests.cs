/*
 * Drives the whole game through scripted commands such as tap, wait, swipe, drop, pause, offline
 * and quit, then checks the active scene, the Screen dump, engine messages, PlayerPrefs and the
 * static state on GameManager and AchievementManager. Each test builds a fresh Game, optionally
 * with a setup action, or hands over a previous run's Save so a restart continues from it. Static
 * collections like LocalNotification.Pending outlive a Game, so tests that count them clear them
 * first. Wait commands give timed transitions, fades and count-ups time to finish before the
 * assertions read their end state.
 */
using System.Linq;
using Facebook.Unity;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of the game, played through the host's scenes and commands.
public class JobTests
{
    [Fact]
    public void Start_FadesInThenLoadsTheTitleScreen()
    {
        // Building the Game plays the opening: Output must list the Start scene and then Initial
        // Map, and carriage returns are stripped so the comparison holds whatever line endings the
        // log uses.
        Game g = new Game();
        Assert.Equal("[scene] Start\n[scene] Initial Map\n", g.Output.ToString().Replace("\r", ""));
        Assert.Equal(60, Application.targetFrameRate);
        GameObject loading = Engine.Roots.Single(r => r.name == "LoadingCanvas");
        // Once the title screen is up, the loading canvas must have been switched off rather than
        // destroyed, since it is still found among the roots.
        Assert.False(loading.activeSelf);
        Assert.Equal("اسد", Game.Find<PuzzleHandler>().GetCurrentTextAt(0));
        Assert.NotNull(Game.Find<AchievementManager>());
    }

    [Fact]
    public void SaveAndRestore_ReadsBackWhatWasWritten()
    {
        // The gold comes from the setup action and everything else is set afterwards, so both
        // paths reach the save.
        Game g = new Game(() => GameManager.GoldScore = 1234);
        GameManager.ProgressLevel = 17;
        GameManager.NumberBomb5 = 4;
        GameManager.FirstTime[GameManager.FirstRock] = true;
        GameManager.FirstTime[GameManager.GameFinished] = true;
        GameManager.FirstTime[GameManager.MusicOn] = false;
        AchievementManager.ShowAchievement(5);
        // Raising SaveGame asks for a write; the short wait lets it happen before g.Save is handed
        // to the next Game.
        GameManager.SaveGame = true;
        g.Do("wait 0.1");

        new Game(save: g.Save);
        Assert.Equal(1234, GameManager.GoldScore);
        Assert.Equal(17, GameManager.ProgressLevel);
        Assert.Equal(4, GameManager.NumberBomb5);
        Assert.True(GameManager.FirstTime[GameManager.FirstRock]);
        Assert.True(GameManager.FirstTime[GameManager.GameFinished]);
        // FirstGlace was never touched and MusicOn was written false, so both must come back false
        // rather than defaulting to true.
        Assert.False(GameManager.FirstTime[GameManager.FirstGlace] || GameManager.FirstTime[GameManager.MusicOn]);
        Assert.True(AchievementManager.Achievements[5]);
        // Only achievement 5 was shown, so its neighbour 4 proves the restore does not set flags
        // wholesale.
        Assert.False(AchievementManager.Achievements[4]);
    }

    [Fact]
    public void Reminders_ScheduledOnPauseAndQuit_CancelledOnResumeAndAtTheNextStart()
    {
        // Pending is static and shared with other tests, so it is emptied before counting.
        LocalNotification.Pending.Clear();
        Game g = new Game();
        g.Do("pause");
        // Pausing schedules three reminders, at 86400, 259200 and 604800 seconds, that is one,
        // three and seven days.
        Assert.Equal(new long[] { 86400, 259200, 604800 }, LocalNotification.Pending.Select(p => p.Delay));
        // Starting again from the same save cancels the reminders left by the earlier pause.
        Game again = new Game(save: g.Save);
        Assert.Empty(LocalNotification.Pending);
        // A pause followed by a resume must leave nothing scheduled.
        again.Do("pause", "resume");
        Assert.Empty(LocalNotification.Pending);
        // Quitting schedules the same three reminders that a pause does.
        Assert.False(again.Do("quit").Player.Do("show"));
        Assert.Equal(3, LocalNotification.Pending.Count);
    }

    [Fact]
    public void Menu_PanelsSpringInAndOut_EachInItsPhase()
    {
        Game g = new Game();
        g.Do("tap Menu", "wait 1");
        Assert.Equal(GameManager.GPhase.INMenu, GameManager.Phase);
        g.Do("tap Options", "wait 0.3");
        Transform panel = Game.Named("OptionsPanel").transform;
        // At 0.3 seconds the options panel is still above its resting height of 640 while it
        // springs in, and two seconds later it has settled exactly on 640.
        Assert.True(panel.position.y > 640);
        g.Do("wait 2");
        Assert.Equal(640, panel.position.y);
        Assert.Equal(GameManager.GPhase.InShope, GameManager.Phase);
        g.Do("tap Info", "wait 2");
        // Info is tapped while Options is open and must not open its panel.
        Assert.Null(Game.Named("InfoPanel"));
        // Closing Options and then the Menu removes both panels and gives control back to the game
        // phase.
        g.Do("tap CloseOptions", "wait 2", "tap CloseMenu", "wait 1");
        Assert.Null(Game.Named("OptionsPanel"));
        Assert.Null(Game.Named("MenuPanel"));
        Assert.Equal(GameManager.GPhase.InGame, GameManager.Phase);
    }

    [Fact]
    public void ShopOutsideALevel_BuysAfterConfirmingThePrice()
    {
        // 700 gold at progress 3 is enough for the 500-gold Bomb5, so the purchase goes through
        // after the confirmation.
        Game g = new Game(() => { GameManager.GoldScore = 700; GameManager.ProgressLevel = 3; });
        g.Do("tap Menu", "wait 1", "tap Shop", "wait 2", "tap Buy Bomb5", "wait 1");
        Assert.Contains("Text: Buy it for 500 gold?", g.Screen());
        g.Do("tap Yes", "wait 0.1");
        // 700 - 500 leaves 200, and both the shop label and PlayerPrefs show the new values at
        // once, without a separate save step.
        Assert.Equal(200, GameManager.GoldScore);
        Assert.Equal(2, GameManager.NumberBomb5);
        Assert.Equal("200", Game.Text("ShopGold"));
        Assert.Equal("2", Game.Text("Bomb5 owned"));
        Assert.Equal(200, PlayerPrefs.GetInt("GoldScore"));
        Assert.Equal(2, PlayerPrefs.GetInt("NumberBomb5"));
    }

    [Fact]
    public void Options_ToggleSoundsConnectRateAndExit()
    {
        Game g = new Game();
        SoundManager sm = Game.Find<SoundManager>();
        // Music and Sound are turned off before Invite is tapped, so the later taps must play no
        // click sound.
        g.Do("tap Menu", "wait 1", "tap Options", "wait 2", "tap Music", "tap Sound", "tap Invite", "wait 0.1");
        Assert.False(GameManager.FirstTime[GameManager.MusicOn] || GameManager.FirstTime[GameManager.SoundOn]);
        Assert.False(sm.MusicAudio.isPlaying);
        Assert.Contains("[button] Music \"Music\" +MusicOff", g.Screen());
        Assert.Contains("[button] Sound \"Sound\" +SoundOff", g.Screen());
        Assert.DoesNotContain("Button_Clicked", g.Screen());

        g.Do("tap Connect", "tap Invite", "tap Rate", "wait 0.1");
        Assert.True(FB.IsLoggedIn);
        // The last three messages come from the second row of taps: the log in, the invite text,
        // and then the store link opened by Rate.
        Assert.Equal(new[] { "[facebook] log in", "[facebook] invite: Come and solve the puzzles with me" }, Engine.Messages.Skip(Engine.Messages.Count - 3).Take(2));
        Assert.StartsWith("[device] open market://details?id=", Engine.Messages.Last());
        Assert.Equal("جوﺮﺨﻟا ﻞﻴﺠﺴﺗ", Game.Text("Connect label"));
        // Rate needs the network, so going offline turns it into a No internet popup.
        g.Do("offline", "tap Rate", "wait 1");
        Assert.Contains("Title: No internet", g.Screen());

        // Tapping Music, Sound and Connect a second time turns each one back, which restarts the
        // music and logs out.
        g.Do("online", "tap OK", "wait 1", "tap Music", "tap Sound", "tap Connect");
        Assert.True(sm.MusicAudio.isPlaying && GameManager.FirstTime[GameManager.SoundOn]);
        Assert.False(FB.IsLoggedIn);
        g.Do("tap Exit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Info_PagesStepAndButtonsHideAtTheEnds()
    {
        Game g = new Game();
        g.Do("tap Menu", "wait 1", "tap Info", "wait 2");
        // The first page hides Back, the last hides Next, and a middle page shows both.
        Assert.Contains("Page 1:", g.Screen());
        Assert.DoesNotContain("[button] Back", g.Screen());
        g.Do("tap Next", "tap Next");
        Assert.Contains("Page 3:", g.Screen());
        Assert.DoesNotContain("[button] Next", g.Screen());
        g.Do("tap Back");
        Assert.Contains("Page 2:", g.Screen());
        Assert.Contains("[button] Next", g.Screen());
        Assert.Contains("[button] Back", g.Screen());
    }

    [Fact]
    public void Achievements_NoticeIsKeptListedAndShared()
    {
        Game g = new Game();
        g.Do("tap Menu", "wait 1", "tap Achievements", "wait 2", "tap CloseAchievements", "wait 2", "tap CloseMenu", "wait 1");
        // The achievement is raised from code after the menus have closed, so its notice shows
        // over the game.
        AchievementManager.ShowAchievement(3);
        g.Do("wait 0.5");
        Assert.Equal("Bomb unlocked", Game.Text("AchievementText"));
        Assert.Equal(0.82f, ((RectTransform)Game.Named("Achievement").transform).anchorMin.y, 3);
        // The earned achievements are kept in PlayerPrefs as bits: index 3 alone gives 1 << 3 = 8.
        Assert.Equal(8, PlayerPrefs.GetInt("BoolAchievements"));
        g.Do("wait 3");
        // The notice removes itself after about three seconds.
        Assert.Null(Game.Named("Achievement"));

        g.Do("tap Menu", "wait 1", "tap Achievements", "wait 2");
        // The Share buttons are numbered from one, so index 3 appears as Share 4 with its Earned
        // mark, while the unearned Share 5 is off.
        Assert.Contains("[button] Share 4 \"Bomb unlocked\" +Earned 4\n", g.Screen().Replace("\r", ""));
        Assert.Contains("[button] Share 5 \"Five-ball bomb unlocked\" (off)\n", g.Screen().Replace("\r", ""));
        g.Do("tap Share 4");
        // Sharing records the achievement as shared and disables its button so it cannot be shared
        // twice.
        Assert.True(AchievementManager.FBAchievements[3]);
        Assert.False(Game.Named("Share 4").GetComponent<Button>().interactable);
    }

    [Fact]
    public void WorldMap_NewIslandPlaysItsPathEarnsAndOffersSharing()
    {
        // With a new island pending, tapping Play runs the path animation on the world map before
        // anything else.
        Game g = new Game(() => { Game.Veteran(10); GameManager.FirstTime[GameManager.NewIsland] = true; });
        g.Do("tap Play", "wait 3");
        Assert.Equal(GameManager.GPhase.InAnim, GameManager.Phase);
        Assert.True(AchievementManager.Achievements[7]);
        g.Do("wait 2");
        Assert.Contains("Text: You reached بﺮﻌﻟا ةﺮﻳﺰﺟ! Share it?", g.Screen());
        g.Do("tap Share", "wait 1");
        Assert.True(AchievementManager.FBAchievements[7]);
        // An island beyond the player's progress answers a tap with a message instead of opening.
        g.Do("tap Island 3", "wait 1");
        Assert.Contains("Text: Solve the levels before to open this island.", g.Screen());

        // At the last level with the game finished, the world map offers to share the finished
        // game instead of an island.
        g = new Game(() =>
        {
            Game.Veteran(49);
            GameManager.FirstTime[GameManager.NewIsland] = GameManager.FirstTime[GameManager.GameFinished] = true;
        });
        g.Do("tap Play", "wait 4");
        Assert.Contains("Text: You solved every puzzle! Share it?", g.Screen());
        Assert.True(AchievementManager.Achievements[11]);
    }

    [Fact]
    public void ChooseALevel_OpenLevelsUpToProgress_LoadsItsPuzzle()
    {
        Game g = new Game(() => Game.Veteran(12));
        g.Do("tap Play", "wait 3", "tap Island 2", "wait 1");
        // On island 2, button Level 3 opens level index 12, shown as 13; with progress 12 it is
        // open, while Level 4, shown as 14, is still off.
        Assert.Contains("[button] Level 3 \"13\"\n", g.Screen().Replace("\r", ""));
        Assert.Contains("[button] Level 4 \"14\" (off)", g.Screen());
        g.Do("tap Level 3", "wait 3");
        // The choice sets both CurrentLevel and the puzzle index to 12 and loads that puzzle, with
        // an interstitial ad on the way.
        Assert.Equal("Map 1", Engine.ActiveScene);
        Assert.Equal(12, GameManager.CurrentLevel);
        Assert.Equal(12, PuzzleHandler.s_CurrentPuzzle);
        Assert.Equal("عود", Game.Needed());
        Assert.Contains("[ads] interstitial shown", Engine.Messages);
    }

    [Fact]
    public void PlayALevel_FoundWordScoresBurstsAndRefills()
    {
        Game g = new Game(() => Game.Veteran(1));
        g.OpenLevel(0);
        int[] cells = Game.WordCells("اسد");
        // Swiping the word's cells backwards spells it in reverse, which must score nothing and
        // leave the needed word unchanged.
        g.Do("swipe " + Game.Cells(cells.Reverse().ToArray()), "wait 1");
        Assert.Equal("اسد", Game.Needed());
        Assert.Equal(0, GameManager.tmpGoldScore);

        // The first ball is kept so the test can check afterwards that the burst destroyed it.
        Boule first = Game.Board.AllBoules[cells[0]];
        g.Do("swipe " + Game.Cells(cells), "wait 0.1");
        Assert.Equal("نمر", Game.Needed());
        // A found word adds 150 to the level's gold and moves on to the next needed word.
        Assert.Equal(150, GameManager.tmpGoldScore);
        Assert.True(Game.Named("Word 1").GetComponent<Text>().enabled);
        // The Gold label still shows 0 at 0.1 seconds and reaches 150 after two more, so the label
        // counts up rather than jumping.
        Assert.Equal("0", Game.Text("Gold"));
        g.Do("wait 2");
        Assert.Equal("150", Game.Text("Gold"));
        // Unity's == treats a destroyed object as null, which Assert.Null would not, so the
        // destroyed ball is checked with ==.
        Assert.True(first == null);
        // After the burst every cell holds a ball again, and the next word can be traced on the
        // refilled board.
        Assert.All(Game.Board.AllBoules, b => Assert.NotNull(b));
        Assert.NotNull(Game.WordCells("نمر"));
    }

    [Fact]
    public void Riddle_HintsAndItsWordEndTheLevel()
    {
        Game g = new Game(() => Game.Veteran(1));
        g.OpenLevel(0);
        // Finding nine words leaves only the riddle, shown with two of its four letters.
        for (int i = 0; i < 9; i++)
            g.FindWord();
        Assert.Contains("riddle: _ ل _ ث", g.Screen());
        Assert.Equal("ﻒﻴﺜﻛ ﻪﻠﻳذ ﺮﻛﺎﻣ ناﻮﻴﺣ", Game.Text("Clue"));
        int gold = GameManager.tmpGoldScore;
        g.Do("tap Hint", "wait 1", "tap Yes", "wait 1");
        Assert.Contains("riddle: _ ل ع ث", g.Screen());
        // Each hint reveals one letter for 500 of the level's gold.
        Assert.Equal(gold - 500, GameManager.tmpGoldScore);

        GameManager.tmpGoldScore = 100;
        // With only 100 gold the hint offers a video for 1000 gold; refusing keeps 100, and
        // accepting gives 100 + 1000 = 1100.
        g.Do("tap Hint", "wait 1", "tap Yes", "wait 1");
        Assert.Contains("Text: Not enough gold. Watch a video for 1000 gold?", g.Screen());
        Game.Named("NotEnoughPopUp").GetComponent<PopUp>().Confirm(false);
        g.Do("wait 1");
        Assert.Equal(100, GameManager.tmpGoldScore);
        g.Do("tap Yes", "wait 1");
        Assert.Equal(1100, GameManager.tmpGoldScore);
        g.Do("tap Hint", "wait 1", "tap Yes", "wait 1");
        Assert.Contains("riddle: ب ل ع ث", g.Screen());
        // With every letter revealed the Hint button is switched off.
        Assert.Contains("[button] Hint \"Hint: 500 gold\" (off)", g.Screen());

        // Finding the riddle word fills the syntax and offers the next level.
        g.FindWord().Do("wait 3");
        Assert.True(Game.Find<SyntaxManager>().SyntaxFull);
        Assert.Contains("[button] NextLevel", g.Screen());
    }

    [Fact]
    public void PowerUps_BombSwitchAndAlterChangeTheBoard()
    {
        Game g = new Game(() => Game.Veteran(6));
        g.OpenLevel(6);
        Boule[] balls = Game.Board.AllBoules;
        Boule bombed = balls[24];
        // A plain bomb destroys the ball in its own cell.
        g.Do("drop Bomb 24", "wait 2");
        Assert.True(bombed == null);
        // The eight neighbours of cell 31 are captured before the Bomb5 lands; all eight must
        // exist, because a -1 from PosExiste would throw here.
        Boule[] around = Enumerable.Range(0, 8).Select(i => balls[Game.Board.PosManager.PosExiste(31, i)]).ToArray();
        g.Do("drop Bomb5 31", "wait 2");
        Assert.All(around, b => Assert.True(b == null));
        Assert.Equal(0, GameManager.tmpNumberBomb1);
        Assert.Equal(0, GameManager.tmpNumberBomb5);
        // Each bomb used counts down the level's stock, and the drag button shows what is left.
        Assert.Contains("[drag] Bomb 0 left", g.Screen());

        string a = balls[10].BouleChar, b = balls[12].BouleChar;
        // Dropping Switch on 10 picks the first ball, and Switcher on 10 again must not start a
        // swap with itself.
        g.Do("drop Switch 10", "wait 1", "drop Switcher 10", "wait 1");
        Assert.DoesNotContain("Power_Drag", g.Screen());
        g.Do("drop Switcher 12", "wait 1");
        // Switcher on 12 then swaps the two letters, so cells 10 and 12 read b + a.
        Assert.Equal(b + a, balls[10].BouleChar + balls[12].BouleChar);
        // Alter replaces the letter with the one chosen on the keyboard.
        g.Do("drop Alter 20", "wait 1", "tap Key 1", "wait 1");
        Assert.Equal("ع", balls[20].BouleChar);
        Assert.Equal(GameManager.GPhase.InGame, GameManager.Phase);

        // Dropping a bomb with none left opens the shop instead of hitting the board.
        g.Do("drop Bomb 24", "wait 2");
        Assert.Equal(GameManager.GPhase.InShope, GameManager.Phase);
        Assert.NotNull(Game.Named("ShopPanel"));
    }

    [Fact]
    public void ShopInALevel_PaysFromTheLevelsGold()
    {
        // Starting with no bombs and 1000 gold, the first bomb drop opens the shop inside the
        // level.
        Game g = new Game(() => { Game.Veteran(6); GameManager.NumberBomb1 = 0; GameManager.GoldScore = 1000; });
        g.OpenLevel(6);
        g.Do("drop Bomb 24", "wait 2", "tap Buy Bomb", "wait 1", "tap Yes", "wait 0.5");
        // The 100-gold price comes out of the level's gold, 1000 - 100 = 900, while the saved
        // GoldScore stays at 1000 until the level ends.
        Assert.Equal(900, GameManager.tmpGoldScore);
        Assert.Equal(1000, GameManager.GoldScore);
        Assert.Equal(1, GameManager.tmpNumberBomb1);
        Assert.Equal("900", Game.Text("Gold"));
        Assert.Contains("[drag] Bomb 1 left", g.Screen());
    }

    [Fact]
    public void LevelEnd_AwardsUnlocksSavesAndGoesOn()
    {
        Game g = new Game(() => { Game.Veteran(11); GameManager.GoldScore = 9900; });
        g.OpenLevel(11);
        // Ten words finish level 11 and open its recap.
        for (int i = 0; i < 10; i++)
            g.FindWord();
        g.Do("wait 3");
        Assert.Contains("Bonus 2 count: + 1", g.Screen());
        Assert.Contains("[image] Bonus 2: Alter", g.Screen());
        Assert.Equal(12, GameManager.ProgressLevel);
        // The recap gives 1 + 2 bombs and 1 + 1 alter, the same award RuleTests expects for level
        // 11.
        Assert.Equal(3, GameManager.NumberBomb1);
        Assert.Equal(2, GameManager.NumberAlter);
        // At the end of the level its gold becomes the saved total, and the progress is written to
        // PlayerPrefs.
        Assert.Equal(GameManager.tmpGoldScore, GameManager.GoldScore);
        Assert.Equal(12, PlayerPrefs.GetInt("ProgressLevel"));
        Assert.True(AchievementManager.Achievements[0]);

        // NextLevel loads puzzle 12, whose first needed word is the one checked when choosing
        // level 12 from the map.
        g.Do("tap NextLevel", "wait 4");
        Assert.Equal(12, PuzzleHandler.s_CurrentPuzzle);
        Assert.Equal("عود", Game.Needed());
    }

    [Fact]
    public void FirstTimeHelp_ShowsOnceThenThePuzzleName()
    {
        Game g = new Game();
        g.OpenLevel(0);
        // The first level opens with the welcome help, and the puzzle name waits until it is
        // dismissed.
        Assert.Contains("Title: Welcome", g.Screen());
        Assert.DoesNotContain("PuzzleTitle", g.Screen());
        g.Do("tap OK", "wait 0.5");
        Assert.Contains("PuzzleTitle: تﺎﻧاﻮﻴﺤﻟا", g.Screen());

        // At progress 1 the level shows the Bomb help and earns achievement 3; reloading the level
        // shows no help a second time.
        GameManager.ProgressLevel = 1;
        Game.Find<LevelManager>().LoadLevel("Map 1");
        g.Do("wait 3");
        Assert.Contains("Title: Bomb", g.Screen());
        Assert.True(AchievementManager.Achievements[3]);
        g.Do("tap OK", "wait 1");
        Game.Find<LevelManager>().LoadLevel("Map 1");
        g.Do("wait 3");
        Assert.DoesNotContain("  Title:", g.Screen());
    }

    [Fact]
    public void SoundAndMusic_FollowTheLevelAndFadeOnLeaving()
    {
        Game g = new Game(() => Game.Veteran(25));
        g.OpenLevel(25);
        SoundManager sm = Game.Find<SoundManager>();
        // Level index 25 plays its own level theme.
        Assert.Equal("Level Theme 20", sm.MusicAudio.clip.name);
        Assert.True(sm.MusicAudio.isPlaying);
        SoundManager.SPlayAudioClip("Correct Answer", 10);
        g.Do("wait 0.05");
        Assert.Contains("Correct Answer", g.Screen());
        Game.Find<LevelManager>().LoadLevel("World Map");
        g.Do("wait 0.5");
        // Leaving the level fades the music down within half a second, and the world map then
        // plays its own theme.
        Assert.True(sm.MusicAudio.volume < 0.8f);
        g.Do("wait 3");
        Assert.Equal("Map Theme 2", Game.Find<SoundManager>().MusicAudio.clip.name);
    }

    [Fact]
    public void FacebookPicture_ShownWhileLoggedIn()
    {
        Game g = new Game();
        // Logging in from the title screen shows the profile picture on the world map, and logging
        // out through Options removes it.
        g.Do("tap Facebook", "tap Play", "wait 3");
        Assert.Contains("[image] Picture: profile picture", g.Screen());
        g.Do("tap Menu", "wait 1", "tap Options", "wait 2", "tap Connect", "wait 0.1");
        Assert.Null(Game.Named("Picture"));
    }

    /// <summary>
    /// Has the two methods the purchase bridge reaches through AndroidJavaObject: one returns a
    /// fixed product id, the other keeps the resolution code it is given.
    /// </summary>
    class JavaPurchase
    {
        /// <summary>
        /// -1 until recordResolution is called, so an unchanged value shows that the bridge never
        /// passed a code.
        /// </summary>
        public int Resolution = -1;

        public string getProductId()
        {
            return "gold.pack";
        }

        public void recordResolution(int resolution)
        {
            Resolution = resolution;
        }
    }

    [Fact]
    public void PurchaseBridge_ReadsTheProductAndPassesTheResolution()
    {
        JavaPurchase java = new JavaPurchase();
        // The Android purchase wraps the Java object and exposes it through ICustomInAppPurchase.
        ICustomInAppPurchase purchase = new GoogleMobileAds.Android.CustomInAppPurchase(new AndroidJavaObject(java));
        Assert.Equal("gold.pack", purchase.ProductId);
        // The resolution enum is passed on as a number: Canceled arrives as 2 and Success as 1.
        purchase.RecordResolution(PurchaseResolutionType.Canceled);
        Assert.Equal(2, java.Resolution);
        purchase.RecordResolution(PurchaseResolutionType.Success);
        Assert.Equal(1, java.Resolution);
    }
}

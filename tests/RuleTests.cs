/*
 * Tests single components and rules underneath the game jobs: spelling and word order, board
 * neighbours and sources, puzzle data, progress, the shop, recap awards, scene changes, sound
 * sources, obstacles and power-ups. They use the same Game harness, but the helpers below jump
 * straight to a level at a chosen progress, to a level's recap, or to the board's cells in id
 * order. Theories keep cases that differ only in their numbers in one table.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, related cases together.
public class RuleTests
{
    /// <summary>
    /// Gives the position of a letter in SyntaxManager.Horouf, or -1 if it is absent, which is how
    /// GetNeededString and the occurrence table refer to letters.
    /// </summary>
    static int H(string harf)
    {
        return Array.IndexOf(SyntaxManager.Horouf, harf);
    }

    /// <summary>
    /// Runs the progress setup first and then the test's own setup, so the extra setup can override
    /// what the progress set.
    /// </summary>
    static Game Level(int level, int progress, Action setup = null)
    {
        Game g = new Game(() => { Game.Veteran(progress); if (setup != null) setup(); });
        return g.OpenLevel(level);
    }

    // The level scene with its recap shown at once, as if the last word had just been found.
    static Game Recap(Action setup)
    {
        Game g = new Game(setup);
        Game.Find<LevelManager>().LoadLevel("Map 1");
        // The wait lets the level scene finish loading before its recap object is switched on.
        g.Do("wait 3");
        Game.Board.Recap.gameObject.SetActive(true);
        return g;
    }

    static Case[] Cases()
    {
        // Sorting by CaseId lets tests index the array by id, as in cases[rock.CaseId + 7], which
        // needs ids to run from 0 with no gaps.
        return UnityEngine.Object.FindObjectsOfType<Case>().OrderBy(c => c.CaseId).ToArray();
    }

    [Fact]
    public void SyntaxManager_NeededLettersOccurrencesAndWordOrder()
    {
        Level(0, 1);
        SyntaxManager syn = Game.Find<SyntaxManager>();
        bool inFront = false;
        // An empty prefix asks for the first letter of the first needed word and sets inFront.
        Assert.Equal(H("ا"), syn.GetNeededString("", ref inFront));
        Assert.True(inFront);
        // Adding 100 marks a letter that completes a word: the prefix plus that letter spells the
        // needed word.
        Assert.Equal(H("د") + 100, syn.GetNeededString("اس", ref inFront));
        Assert.Equal(H("ر"), syn.GetNeededString("نب", ref inFront));
        Assert.False(inFront);
        Assert.Equal(H("ا") + 100, syn.GetNeededString("رنب", ref inFront));
        // A complete word gives 1000.
        Assert.Equal(1000, syn.GetNeededString("اسد", ref inFront));

        int[] tab = new int[SyntaxManager.Horouf.Length];
        // Fills tab with the count of each letter still needed; for this level it returns the
        // alphabet length plus 36.
        Assert.Equal(SyntaxManager.Horouf.Length + 36, syn.UpdateHoroufOccurence(ref tab));
        Assert.Equal(6, tab[H("ا")]);
        Assert.Equal(1, tab[H("ظ")]);

        // Words are finished in order: the second word is refused until the first is done, and a
        // finished word cannot be finished again.
        Assert.False(syn.TerminateWord("نمر"));
        Assert.True(syn.TerminateWord("اسد"));
        Assert.False(syn.TerminateWord("اسد"));
        Assert.True(syn.TerminateWord("نمر"));
        syn.UpdateHoroufOccurence(ref tab);
        // After the first word is done its letters stop counting, so 6 drops to 5.
        Assert.Equal(5, tab[H("ا")]);
    }

    [Fact]
    public void PositionManager_NeighboursSourcesAndDiagonals()
    {
        Level(0, 1);
        PositionManager pm = Game.Board.PosManager;
        // With seven cells to a row, direction 4 leads to id + 7 and direction 0 to id - 7, so
        // cell 3 has nothing above and cell 59 nothing below.
        Assert.Equal(-1, pm.PosExiste(0, 6));
        Assert.Equal(-1, pm.PosExiste(6, 2));
        Assert.Equal(-1, pm.PosExiste(3, 0));
        Assert.Equal(-1, pm.PosExiste(59, 4));
        // Direction 1 goes up a row and right a column: 8 - 7 + 1 = 2.
        Assert.Equal(2, pm.PosExiste(8, 1));
        // A cell's preferred source is the cell above it, 31 - 7 = 24, and a top-row cell gives
        // -2.
        Assert.Equal(-2, pm.GetPreferedId(4));
        Assert.Equal(24, pm.GetPreferedId(31));

        // 24 and 32 are diagonal; the move stays connected while either cell beside it, 25 or 31,
        // is ready, and breaks when both are blocked.
        Assert.True(pm.IsPositionConnected(24, 32));
        Case[] cases = Cases();
        cases[25].IsReady = false;
        Assert.True(pm.IsPositionConnected(24, 32));
        cases[31].IsReady = false;
        Assert.False(pm.IsPositionConnected(24, 32));
    }

    [Fact]
    public void PositionManager_ABrokenRockFreesTheCellsCutOffBelow()
    {
        Game g = Level(12, 12);
        Case[] cases = Cases();
        // The first blocked cell that is not empty is a rock, and the cell below it is sentenced,
        // ready but without a ball.
        Case rock = cases.First(c => !c.IsReady && !c.IsNull);
        Case below = cases[rock.CaseId + 7];
        Assert.True(below.IsSentenced && below.IsReady);
        Assert.Null(Game.Board.AllBoules[below.CaseId]);

        // Hitting from the cell above the rock with strength 2 breaks it in one call.
        Game.Board.PosManager.DestroyNearObstacle(rock.CaseId - 7, 2);
        Assert.True(rock.IsReady);
        // With the rock gone, no cell after it stays sentenced, and once the board refills the
        // cell below gets a ball.
        Assert.All(cases.Where(c => c.CaseId > rock.CaseId), c => Assert.False(c.IsSentenced));
        g.Do("wait 3");
        Assert.NotNull(Game.Board.AllBoules[below.CaseId]);
    }

    [Fact]
    public void PuzzleHandler_ReadsCountPrefixedIds()
    {
        // Reset clears the engine, so this test builds its own PuzzleHandler from data and needs
        // no scene.
        Engine.Reset();
        PuzzleHandler ph = new GameObject("PuzzleHandler").AddComponent<PuzzleHandler>();
        PuzzleData d = new PuzzleData();
        d.Textes = new string[33];
        // Each puzzle's entry in these lists starts with a count followed by that many ids: rocks
        // read 2 then 5 and 9 for puzzle 0, 0 for puzzle 1, and 1 then 3 for puzzle 2.
        d.CaseRockIds = new[] { 2, 5, 9, 0, 1, 3 };
        d.CaseNullIds = new[] { 0, 1, 4, 0 };
        d.CaseStencedIds = new[] { 0, 0, 2, 7, 8 };
        // Ice is one id per puzzle, with -1 for none, and CaseGlaceHarfs holds the frozen letter
        // at the same position.
        d.CaseGlaceIds = new[] { -1, -1, 12 };
        d.CaseGlaceHarfs = new[] { "", "", "ب" };
        ph.Datas = d;
        // One frame runs the component's start before a puzzle is chosen.
        Engine.Frame();
        ph.SetCurrentPuzzle(0);
        Assert.True(ph.IsCaseRockedByID(9));
        Assert.False(ph.IsCaseRockedByID(3) || ph.IsCaseNulledByID(4) || ph.IsCaseGalcedByID(12));
        ph.SetCurrentPuzzle(1);
        Assert.True(ph.IsCaseNulledByID(4));
        Assert.False(ph.IsCaseRockedByID(5));
        ph.SetCurrentPuzzle(2);
        Assert.True(ph.IsCaseRockedByID(3) && ph.IsCaseStencedByID(8) && ph.IsCaseGalcedByID(12));
        Assert.Equal("ب", ph.GetCurrentGlacedHarfAtId());
        // Puzzle 5 has no entries in any list, so it has no rocks.
        ph.SetCurrentPuzzle(5);
        Assert.False(ph.IsCaseRockedByID(3));
    }

    [Fact]
    public void GameManager_ProgressOnlyMovesOnAndEndsAtTheLastLevel()
    {
        Game g = new Game(() => GameManager.ProgressLevel = 48);
        // Progress only moves forward: 47 below the current 48 is ignored.
        GameManager.SetProgressLevel(47);
        Assert.Equal(48, GameManager.ProgressLevel);
        Assert.False(GameManager.FirstTime[GameManager.GameFinished]);
        // Values past the end are capped at 49, and reaching it marks the game as finished.
        GameManager.SetProgressLevel(50);
        Assert.Equal(49, GameManager.ProgressLevel);
        Assert.True(GameManager.FirstTime[GameManager.GameFinished]);

        LocalNotification.Pending.Clear();
        // Once the game is finished, pausing and quitting schedule no reminders.
        g.Do("pause", "quit");
        Assert.Empty(LocalNotification.Pending);
    }

    [Fact]
    public void Shop_LockedNotEnoughVideoAndRefill()
    {
        Game g = new Game(() => { GameManager.GoldScore = 200; GameManager.ProgressLevel = 3; });
        // At progress 3 the Alter is still locked, so the shop answers with a message instead of a
        // price.
        g.Do("tap Menu", "wait 1", "tap Shop", "wait 2", "tap Shop Alter", "wait 1");
        Assert.Contains("Text: This one is not unlocked yet.", g.Screen());
        g.Do("tap OK", "wait 1", "tap Buy Bomb5", "wait 1");
        // 200 gold is short of the 500-gold Bomb5, so the shop offers more gold, and the video
        // adds 1000: 200 + 1000 = 1200, saved at once.
        Assert.Contains("Text: It costs 500 gold. Get more gold?", g.Screen());
        g.Do("tap Yes", "wait 1", "tap Yes", "wait 0.1");
        Assert.Equal(1200, GameManager.GoldScore);
        Assert.Equal(1200, PlayerPrefs.GetInt("GoldScore"));

        g.Do("tap Buy Bomb5", "wait 1", "tap No", "wait 1", "tap Buy Bomb", "wait 1");
        Assert.Contains("Text: Buy it for 100 gold?", g.Screen());
        // Going offline just before the video is confirmed gives No internet and leaves the gold
        // unchanged.
        g.Do("tap No", "wait 1", "tap Video", "wait 1", "offline", "tap Yes", "wait 1");
        Assert.Contains("Title: No internet", g.Screen());
        Assert.Equal(1200, GameManager.GoldScore);
    }

    [Fact]
    public void Shop_AVideoThatCouldNotLoadShowsTheProblem()
    {
        // The game starts offline, so no video is ready; coming back online later shows a problem
        // message and pays nothing.
        Game g = new Game(() => Application.internetReachability = NetworkReachability.NotReachable);
        g.Do("online", "tap Menu", "wait 1", "tap Shop", "wait 2", "tap Video", "wait 1", "tap Yes", "wait 1");
        Assert.Contains("Text: There is a problem, try again later.", g.Screen());
        Assert.Equal(0, GameManager.GoldScore);
    }

    /// <summary>
    /// Every count starts at 1, and finishing a level raises progress by one and adds that row's
    /// award: level 3 gives 2 bombs, 12 adds a Bomb5, 13 a Switch, and 11 an Alter.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 0, 0, 0)]
    [InlineData(3, 2, 0, 0, 0)]
    [InlineData(12, 2, 1, 0, 0)]
    [InlineData(13, 2, 0, 1, 0)]
    [InlineData(11, 2, 0, 0, 1)]
    public void RecapMenu_AwardsByTheLevelsDigitFromTheUnlockLevels(int level, int bomb1, int bomb5, int switches, int alters)
    {
        Game g = Recap(() => { Game.Veteran(level); GameManager.CurrentLevel = level; });
        g.Do("wait 3");
        Assert.Equal(level + 1, GameManager.ProgressLevel);
        Assert.Equal(new[] { 1 + bomb1, 1 + bomb5, 1 + switches, 1 + alters },
            new[] { GameManager.NumberBomb1, GameManager.NumberBomb5, GameManager.NumberSwitch, GameManager.NumberAlter });
    }

    [Fact]
    public void RecapMenu_ReplaysAndTheFinishedGameAwardNothing()
    {
        // Replaying level 5 below progress 20 moves CurrentLevel to 6 but neither raises progress
        // nor gives an award.
        Game g = Recap(() => { Game.Veteran(20); GameManager.CurrentLevel = 5; });
        g.Do("wait 1");
        Assert.Equal(20, GameManager.ProgressLevel);
        Assert.Equal(6, GameManager.CurrentLevel);
        Assert.Equal(1, GameManager.NumberBomb1);

        // The last level, once the game is finished, gives nothing and opens no island.
        g = Recap(() => { Game.Veteran(49); GameManager.CurrentLevel = 49; GameManager.FirstTime[GameManager.GameFinished] = true; });
        g.Do("wait 1");
        Assert.Equal(49, GameManager.ProgressLevel);
        Assert.Equal(1, GameManager.NumberBomb1);
        Assert.False(GameManager.FirstTime[GameManager.NewIsland]);
    }

    [Fact]
    public void RecapMenu_TheTenthLevelOpensAnIsland()
    {
        // Finishing level index 9, the tenth level, opens a new island, and NextLevel goes to the
        // world map, where the island's achievement is earned.
        Game g = Recap(() => { Game.Veteran(9); GameManager.CurrentLevel = 9; });
        g.Do("wait 1", "tap Skip");
        Assert.True(GameManager.FirstTime[GameManager.NewIsland]);
        g.Do("tap NextLevel", "wait 4");
        Assert.Equal("World Map", Engine.ActiveScene);
        Assert.True(AchievementManager.Achievements[7]);
    }

    /// <summary>
    /// The level after 19, and the end of the game at 49, go back to the world map with puzzle 0;
    /// after 12, puzzle 13 loads in the level scene.
    /// </summary>
    [Theory]
    [InlineData(49, 49, "World Map", 0)]
    [InlineData(19, 20, "World Map", 0)]
    [InlineData(12, 13, "Map 1", 13)]
    public void LevelManager_NextLevelOrWorldMap(int last, int current, string scene, int puzzle)
    {
        Game g = new Game(() => GameManager.CurrentLevel = current);
        Game.Find<LevelManager>().LoadNextLevel(last);
        g.Do("wait 3");
        Assert.Equal(scene, Engine.ActiveScene);
        Assert.Equal(puzzle, PuzzleHandler.s_CurrentPuzzle);
    }

    [Fact]
    public void SoundManager_BusySourcesKeepTheirClipUnlessOutranked()
    {
        Game g = new Game();
        SoundManager sm = Game.Find<SoundManager>();
        string[] clips = { "Blurp", "Rock_Hit", "Ice_Hit", "Wrong_Word" };
        // Four clips at equal priority each take a source, and matching all four names shows there
        // are exactly four sources.
        foreach (string c in clips)
            SoundManager.SPlayAudioClip(c, 2);
        g.Do("wait 0.05");
        Assert.Equal(clips.OrderBy(c => c), sm.SoundAudios.Select(a => a.Playing.name).OrderBy(c => c));

        // A lower-priority clip cannot take a busy source, while a higher one replaces exactly one
        // of the four.
        SoundManager.SPlayAudioClip("Seagulls", 1);
        g.Do("wait 0.25");
        Assert.DoesNotContain("Seagulls", sm.SoundAudios.Select(a => a.Playing.name));
        SoundManager.SPlayAudioClip("Correct Answer", 5);
        g.Do("wait 0.05");
        Assert.Contains("Correct Answer", sm.SoundAudios.Where(a => a.isPlaying).Select(a => a.Playing.name));
        Assert.Equal(3, sm.SoundAudios.Count(a => a.isPlaying && clips.Contains(a.Playing.name)));
    }

    [Fact]
    public void Obstacles_RockTakesTwoHitsOnePerFrame_IceThreeThenFreesItsBall()
    {
        Game g = Level(20, 20);
        Case[] cases = Cases();
        Case rock = cases.First(c => !c.IsReady && !c.IsNull && !c.IsGlaced);
        // Two hits within one frame leave the rock standing with its cracked material; one more
        // hit after a frame frees the cell, and its Obstacle is gone a second later.
        rock.SetHited(1);
        rock.SetHited(1);
        Assert.False(rock.IsReady);
        Assert.Equal("Rock cracked twice", rock.GetComponentInChildren<Obstacle>().GetComponent<MeshRenderer>().material.name);
        g.Do("wait 0.1");
        rock.SetHited(1);
        Assert.True(rock.IsReady);
        g.Do("wait 1");
        Assert.Null(rock.GetComponentInChildren<Obstacle>());

        Case ice = cases.Single(c => c.IsGlaced);
        Boule frozen = Game.Board.AllBoules[ice.CaseId];
        Assert.True(frozen.IsBouleGlaced);
        Assert.Equal("ع", frozen.BouleChar);
        // Hits come from the cell below the ice if there is one, else from the cell above, with a
        // frame between them; three thaw the ball.
        int side = Game.Board.PosManager.PosExiste(ice.CaseId, 4) != -1 ? ice.CaseId + 7 : ice.CaseId - 7;
        for (int i = 0; i < 3; i++)
        {
            Assert.True(frozen.IsBouleGlaced);
            Game.Board.PosManager.DestroyNearObstacle(side, 1);
            g.Do("wait 0.1");
        }
        Assert.False(frozen.IsBouleGlaced || ice.IsGlaced || Game.Board.PosManager.IsAnyGlaced());
        Assert.True(ice.IsReady);
    }

    [Fact]
    public void Level_BoardLeavesObstaclesEmptyAndHoldsTheNeededWord()
    {
        Level(21, 21);
        Case[] cases = Cases();
        Assert.Contains(cases, c => c.IsNull);
        Assert.Contains(cases, c => c.IsSentenced);
        foreach (Case c in cases)
        {
            // A cell is empty when it is null, sentenced, or blocked without ice; an iced cell
            // keeps its frozen ball.
            bool empty = c.IsNull || c.IsSentenced || (!c.IsReady && !c.IsGlaced);
            Assert.Equal(empty, Game.Board.AllBoules[c.CaseId] == null);
        }
        Assert.NotNull(Game.WordCells(Game.Needed()));
    }

    [Fact]
    public void Level_SwipeStepsBackAndFrozenBallsAreNotChosen()
    {
        Game g = Level(20, 20);
        int[] cells = Game.WordCells(Game.Needed());
        PositionManager pm = Game.Board.PosManager;
        // The stray cell is a filled, connected neighbour of the word's second cell that is not
        // part of the word.
        int stray = Enumerable.Range(0, 8).Select(i => pm.PosExiste(cells[1], i))
            .First(c => c != -1 && !cells.Contains(c) && pm.IsPositionConnected(cells[1], c) && Game.Board.AllBoules[c] != null);
        // The swipe goes out to the stray cell and back, and stepping back drops it, so the word
        // still counts.
        int[] swipe = new[] { cells[0], cells[1], stray, cells[1] }.Concat(cells.Skip(2)).ToArray();
        string word = Game.Needed();
        g.Do("swipe " + Game.Cells(swipe), "wait 1.5");
        Assert.Equal("Full", Game.Find<SyntaxManager>().Strings[0]);
        Assert.NotEqual(word, Game.Needed());

        Case ice = Cases().Single(c => c.IsGlaced);
        GameObject frozen = Game.Board.AllBoules[ice.CaseId].gameObject;
        // A frozen ball does not react to a press and a bomb on its cell does nothing, leaving the
        // ball, the bomb stock and the phase unchanged.
        Engine.Mouse(frozen, "OnMouseDown");
        Assert.Equal(1, frozen.transform.localScale.x);
        g.Do("drop Bomb " + ice.CaseId, "wait 1");
        Assert.True(frozen != null);
        Assert.Equal(1, GameManager.tmpNumberBomb1);
        Assert.Equal(GameManager.GPhase.InGame, GameManager.Phase);
    }

    [Fact]
    public void PowerUps_LockedBelowTheirLevels()
    {
        Level(2, 2);
        PowerUnit[] powers = Game.Find<PowerUpManager>().PowerUps;
        // At progress 2 the first two power-ups are open and shown, and the last two are locked
        // and hidden.
        Assert.Equal(new[] { false, false, true, true }, powers.Select(p => p.IsLocked));
        Assert.Equal(new[] { true, true, false, false }, powers.Select(p => p.gameObject.activeSelf));
    }

    [Fact]
    public void Islands_OpenedInOneRunEachEarnTheirOwnAchievement()
    {
        Game g = new Game(() => { Game.Veteran(10); GameManager.FirstTime[GameManager.NewIsland] = true; });
        g.Do("tap Play", "wait 5");
        // Each island opened at progress island * 10 earns achievement 6 + island, so 20 gives
        // index 8 and 30 gives index 9.
        for (int island = 2; island <= 3; island++)
        {
            GameManager.ProgressLevel = island * 10;
            GameManager.FirstTime[GameManager.NewIsland] = true;
            Game.Find<LevelManager>().LoadLevel("World Map");
            g.Do("wait 5", "tap Share", "wait 1");
        }
        Assert.Equal(new[] { false, true, true, true, false }, AchievementManager.Achievements.Skip(6).Take(5));
        // Island 1 is earned on the first run but not shared, so only indices 8 and 9 are marked
        // as shared.
        Assert.Equal(new[] { false, false, true, true, false }, AchievementManager.FBAchievements.Skip(6).Take(5));
    }
}

/*
 * Runs the game as the host does, for the tests. The constructor points PlayerPrefs at a save
 * file, resets the engine and the game's statics, lets the test's setup change them, seeds Random,
 * registers the scenes and starts the Player. Do passes text commands to the Player, and Screen
 * returns what the Player shows. The static helpers find live objects and text by name, and find
 * the board cells that spell the word the game asks for, so that FindWord can swipe it. Parallel
 * tests are turned off because every Game resets and reuses the same statics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does and plays it through the host's commands. A new save unless a
// save file is given; the game's statics start as at a fresh launch, then setup sets what a test needs.
class Game
{
    public readonly StringWriter Output = new StringWriter();
    public readonly Player Player;
    public readonly string Save;

    public Game(Action setup = null, string save = null, int seed = 1)
    {
        // GetTempFileName creates an empty file, so a new Game starts with no saved keys;
        // PlayerPrefs reloads whenever this path changes.
        Save = save ?? Path.GetTempFileName();
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Save);
        FB.LogOut();
        Engine.Reset();
        Fresh();
        if (setup != null)
            setup();
        // The seed is set after setup, so whatever setup draws from Random does not shift the
        // sequence the game sees.
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        Player = new Player(Output);
        Player.Start();
    }

    static void Fresh()
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameManager.Phase = GameManager.GPhase.InGame;
        PuzzleHandler.s_CurrentPuzzle = 0;
        GameManager.SaveGame = false;
        GameManager.GoldScore = GameManager.tmpGoldScore = 0;
        GameManager.ProgressLevel = GameManager.CurrentLevel = 0;
        GameManager.FirstTime = new[] { false, false, false, false, false, false, false, false, false, true, true };
        GameManager.NumberBomb1 = GameManager.NumberBomb5 = GameManager.NumberSwitch = GameManager.NumberAlter = 1;
        AchievementManager.Achievements = new bool[12];
        AchievementManager.FBAchievements = new bool[12];
        Static(typeof(GameManager), "BoolSave", 0);
        Static(typeof(AchievementManager), "BoolAchievements", 0);
        Static(typeof(AchievementManager), "BoolFBAchievements", 0);
        Static(typeof(SoundManager), "MusicPaused", false);
        Static(typeof(SoundManager), "SoundPaused", false);
    }

    static void Static(Type t, string field, object value)
    {
        // The names must match private static fields; if one is missing, GetField returns null and
        // SetValue throws.
        t.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    // Every level opened, the help already seen, and the power-ups given.
    public static void Veteran(int progress)
    {
        GameManager.ProgressLevel = progress;
        for (int i = 1; i < 8; i++)
            GameManager.FirstTime[i] = true;
    }

    public Game Do(params string[] commands)
    {
        foreach (string c in commands)
            Player.Do(c);
        return this;
    }

    public string Screen()
    {
        // The buffer is cleared first, so the result holds only this Show and not the earlier
        // commands' output.
        Output.GetStringBuilder().Clear();
        Player.Show();
        return Output.ToString();
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static GameObject Named(string name)
    {
        // Only active objects are searched, depth first; when several share the name, the last one
        // found wins.
        return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).LastOrDefault(g => g.name == name);
    }

    public static string Text(string name)
    {
        return Named(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    // From the title screen to a level, through the world map, as a player goes.
    public Game OpenLevel(int level)
    {
        // Levels count from zero: level 23 taps Island 3, then Level 4.
        return Do("tap Play", "wait 3", "tap Island " + (level / 10 + 1), "wait 1", "tap Level " + (level % 10 + 1), "wait 3");
    }

    public static BouleManager Board
    {
        get { return Find<BouleManager>(); }
    }

    // The cells where the word can be swiped, in the word's order.
    public static int[] WordCells(string word)
    {
        // Each cell is tried as the start until one gives a full path; null means the word cannot
        // be swiped.
        for (int i = 0; i < Board.AllBoules.Length; i++)
        {
            List<int> path = Walk(word, i, new List<int>());
            if (path != null)
                return path.ToArray();
        }
        return null;
    }

    static List<int> Walk(string word, int id, List<int> path)
    {
        Boule b = Board.AllBoules[id];
        // A cell is refused if it is empty, has IsBouleGlaced set, is already on the path, or does
        // not hold the word's next letter.
        if (b == null || b.IsBouleGlaced || path.Contains(id) || b.BouleChar != word[path.Count].ToString())
            return null;
        path.Add(id);
        if (path.Count == word.Length)
            return path;
        // PosExiste gives -1 where there is no neighbour in that direction; the step is also taken
        // only where the two cells are connected.
        for (int i = 0; i < 8; i++)
        {
            int next = Board.PosManager.PosExiste(id, i);
            if (next != -1 && Board.PosManager.IsPositionConnected(id, next) && Walk(word, next, path) != null)
                return path;
        }
        // No neighbour finished the word, so this cell is taken back off the path, and the caller
        // goes on to its next direction.
        path.RemoveAt(path.Count - 1);
        return null;
    }

    public static string Needed()
    {
        // Only the first ten strings are checked; a "Full" entry is skipped, and null comes back
        // if all ten are "Full".
        return Find<SyntaxManager>().Strings.Take(10).FirstOrDefault(s => s != "Full");
    }

    // Swipes the word to find, then lets the board settle.
    public Game FindWord()
    {
        // The cell ids go in word order, separated by spaces, as in "swipe 3 4 12".
        return Do("swipe " + string.Join(" ", WordCells(Needed())), "wait 1.5");
    }

    public static string Cells(params int[] cells)
    {
        return string.Join(" ", cells);
    }
}

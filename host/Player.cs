// The player's side of the host: typed commands become frames, taps, swipes and drags, and `show`
// prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the running game from text commands. Every action ends with at least one Step, and Step
/// is the only place where a scene change is noticed and printed.
/// </summary>
public class Player
{
    readonly TextWriter Out;
    /// <summary>
    /// The last LevelManager seen, compared by reference after every frame.
    /// </summary>
    LevelManager Scene;

    public Player(TextWriter output)
    {
        Out = output;
    }

    // Loads the first scene and plays until the title screen has come in.
    public void Start()
    {
        Engine.LoadScene(Scenes.First);
        Out.WriteLine("[scene] " + Engine.ActiveScene);
        Scene = UnityEngine.Object.FindObjectOfType<LevelManager>();
        // Runs at most 600 frames, 10 seconds at the 60 frames per second that Wait assumes,
        // waiting for "Initial Map". If the scene never comes, it goes on without a message and
        // then waits one more second.
        for (int i = 0; i < 600 && Engine.ActiveScene != "Initial Map"; i++)
            Step();
        Wait(1);
    }

    void Step()
    {
        // Scene changes that happen inside a single frame are only seen as the manager present at
        // its end.
        Engine.Frame();
        // Each scene has its own level manager, so a new one means a scene was loaded.
        LevelManager lm = UnityEngine.Object.FindObjectOfType<LevelManager>();
        if (lm != Scene)
        {
            Scene = lm;
            Out.WriteLine("[scene] " + Engine.ActiveScene);
        }
    }

    public void Wait(float seconds)
    {
        // The frame count is seconds times 60, rounded. For example, 0.5 gives 30 frames, 0.01
        // gives 1, and 0.005 rounds to 0. The loop stops early once a quit is requested.
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60) && !Engine.QuitRequested; i++)
            Step();
    }

    // Returns false once the game has quit.
    public bool Do(string line)
    {
        // The line is trimmed before splitting, and rest is the text after the first word. So "tap
        // Shop Bomb" taps an object named "Shop Bomb", while drop reads only words[1] and
        // words[2], so its power-up name must be one word. Bad or missing numbers make the Parse
        // calls throw, and Do does not catch that.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0].ToLowerInvariant())
        {
            case "show":
                Show();
                break;
            case "wait":
                Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "tap":
                Tap(rest);
                break;
            case "swipe":
                Swipe(words.Skip(1).Select(int.Parse).ToArray());
                break;
            case "drop":
                Drop(words[1], int.Parse(words[2]));
                break;
            case "offline":
                // Only the reachability value changes; Show reports it as " | offline".
                Application.internetReachability = NetworkReachability.NotReachable;
                break;
            case "online":
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "quit":
                Engine.Quit();
                break;
            default:
                Out.WriteLine("commands: show, wait SECONDS, tap NAME, swipe CELL CELL..., drop POWERUP CELL, offline, online, pause, resume, quit");
                break;
        }
        return !Engine.QuitRequested;
    }

    static IEnumerable<GameObject> Walk(GameObject go)
    {
        // An inactive object ends its whole branch, so its children are skipped even if they are
        // active themselves. Parents are yielded before their children, depth first.
        if (!go.activeInHierarchy)
            yield break;
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            foreach (GameObject child in Walk(go.transform.GetChild(i).gameObject))
                yield return child;
        }
    }

    static IEnumerable<GameObject> Everything()
    {
        // Roots are visited in Engine.Roots order, so later roots come later in every search.
        return Engine.Roots.SelectMany(Walk);
    }

    // The last match is the one drawn on top.
    static GameObject Find<T>(string name)
    {
        // The name match ignores case. T can be an interface, so any component implementing it
        // qualifies, which includes a Button for IPointerClickHandler.
        return Everything().LastOrDefault(g => string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase) && g.GetComponent<T>() != null);
    }

    void Tap(string name)
    {
        GameObject go = Find<IPointerClickHandler>(name);
        if (go == null)
        {
            Out.WriteLine("nothing to tap called " + name);
            return;
        }
        // One frame follows the click so that its effect, or a scene load, is seen at once.
        Engine.Click(go);
        Step();
    }

    BouleManager Board()
    {
        BouleManager bm = UnityEngine.Object.FindObjectOfType<BouleManager>();
        // The message is printed once here, and each caller then treats null as "no board".
        if (bm == null || bm.AllBoules == null)
            Out.WriteLine("there is no board here");
        return bm != null && bm.AllBoules != null ? bm : null;
    }

    void Swipe(int[] cells)
    {
        BouleManager bm = Board();
        if (bm == null || cells.Length == 0)
            return;
        // Every cell is checked before any mouse message is sent, so one bad cell sends nothing.
        // Repeated cells pass as given.
        foreach (int c in cells)
        {
            if (c < 0 || c >= bm.AllBoules.Length || bm.AllBoules[c] == null)
            {
                Out.WriteLine("no ball on cell " + c);
                return;
            }
        }
        GameObject first = bm.AllBoules[cells[0]].gameObject;
        // The same object gets both the press and the release. For example, "swipe 3 10 17" sends
        // down to 3, enter to 10 and 17, then up to 3.
        Engine.Mouse(first, "OnMouseDown");
        foreach (int c in cells.Skip(1))
            Engine.Mouse(bm.AllBoules[c].gameObject, "OnMouseEnter");
        Engine.Mouse(first, "OnMouseUp");
        Step();
    }

    void Drop(string power, int cell)
    {
        BouleManager bm = Board();
        GameObject go = Find<IBeginDragHandler>(power);
        // An empty cell in range is still a valid drop target. It only loses the OnMouseEnter in
        // the callback.
        if (bm == null || go == null || cell < 0 || cell >= bm.AllBoules.Length)
        {
            Out.WriteLine("cannot drop " + power + " on cell " + cell);
            return;
        }
        // The ball is read before the drag starts, and the callback uses this one even if the
        // cell's ball changes during the drag.
        Boule ball = bm.AllBoules[cell];
        // The drag ends at the cell's position from PosManager, turned into a screen point by the
        // main camera.
        Vector3 to = Camera.main.WorldToScreenPoint(bm.PosManager.GetAvailablePos(cell, false));
        Engine.Drag(go, go.transform.position, to, () =>
        {
            if (ball != null)
                Engine.Mouse(ball.gameObject, "OnMouseEnter");
        });
        Step();
    }

    public void Show()
    {
        // Level and progress are stored from 0, so they are printed plus one.
        Out.WriteLine("scene: " + Engine.ActiveScene + " | phase: " + GameManager.Phase + " | gold: " + GameManager.GoldScore
            + " (this level: " + GameManager.tmpGoldScore + ") | level: " + (GameManager.CurrentLevel + 1) + " | progress: " + (GameManager.ProgressLevel + 1));
        List<string> sounds = new List<string>();
        foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            if (a.isPlaying)
                sounds.Add(a.Playing.name);
        }
        Out.WriteLine("playing: " + string.Join(", ", sounds) + (Application.internetReachability == NetworkReachability.NotReachable ? " | offline" : ""));
        if (LocalNotification.Pending.Count > 0)
            Out.WriteLine("reminders: " + LocalNotification.Pending.Count + " scheduled");

        // Once a button, a drag handler or RiddleLetters is printed, its descendants are marked
        // and skipped. Because Walk yields parents first, the mark spreads down level by level,
        // and a button's label therefore never prints a second line.
        HashSet<GameObject> shown = new HashSet<GameObject>();
        foreach (GameObject go in Everything())
        {
            if (go.transform.parent != null && shown.Contains(go.transform.parent.gameObject))
            {
                shown.Add(go);
                continue;
            }
            string item = Describe(go);
            if (item == null)
                continue;
            Out.WriteLine("  " + item);
            if (go.GetComponent<Button>() != null || go.GetComponent<IBeginDragHandler>() != null || go.name == "RiddleLetters")
                shown.Add(go);
        }
        BouleManager bm = UnityEngine.Object.FindObjectOfType<BouleManager>();
        if (bm != null && bm.AllBoules != null)
            ShowBoard(bm);
    }

    static string Describe(GameObject go)
    {
        // The order of the checks matters: a button wins over every other match. Its label is the
        // first Text found from it downward, and each enabled image under it adds " +name".
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            Text label = go.GetComponentInChildren<Text>();
            string icons = string.Concat(go.GetComponentsInChildren<Image>().Where(i => i.gameObject != go && i.enabled).Select(i => " +" + i.name));
            return "[button] " + go.name + (label != null && label.text != "" ? " \"" + label.text + "\"" : "") + (button.interactable ? "" : " (off)") + icons;
        }
        if (go.name == "RiddleLetters")
        {
            // The riddle's letters from the left of the screen, _ for a hidden one.
            Text[] letters = go.GetComponentsInChildren<Text>();
            // A disabled letter Text is printed as "_".
            return "riddle: " + string.Join(" ", letters.Reverse().Select(t => t.enabled ? t.text : "_"));
        }
        if (go.GetComponent<IPointerClickHandler>() != null)
            return "[tap] " + go.name;
        if (go.GetComponent<IBeginDragHandler>() != null)
        {
            Text count = go.GetComponentInChildren<Text>();
            return "[drag] " + go.name + (count != null ? " " + count.text + " left" : "");
        }
        Text text = go.GetComponent<Text>();
        // A text is listed only when it is enabled, its alpha is above 0.05 and it is not empty.
        if (text != null && text.enabled && text.color.a > 0.05f && text.text != "")
            return go.name + ": " + text.text;
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null && image.sprite.name != go.name)
            return "[image] " + go.name + ": " + image.sprite.name;
        return null;
    }

    void ShowBoard(BouleManager bm)
    {
        // Cells are sorted by CaseId, so an index into this array is the same id that indexes
        // AllBoules. The loop relies on the count being a multiple of seven, which is 63 in
        // BuildLevel.
        Case[] cases = UnityEngine.Object.FindObjectsOfType<Case>().OrderBy(c => c.CaseId).ToArray();
        Out.WriteLine("board, as on screen (cell letter; + chosen, ~3 frozen in ice and #2 rock with their hits left, .. hole, xx cut off):");
        for (int row = 0; row * 7 < cases.Length; row++)
        {
            List<string> cells = new List<string>();
            // Columns run from 6 down to 0 because BuildLevel puts cell id at x = 3 - id % 7, so
            // higher ids in a row sit further left. Row 0 has y = 3, the top row.
            for (int col = 6; col >= 0; col--)
            {
                int id = row * 7 + col;
                Case c = cases[id];
                Boule b = bm.AllBoules[id];
                // A ball prints "~" and its hits when frozen, "+" when scaled above 1.1, and
                // otherwise a space, followed by its letter. An empty cell prints ".." when
                // IsNull, "~n" for ice or "#n" for rock when not ready, "xx" when sentenced, or
                // blank. For example, cell 9 holding an A prints " 9 A".
                string what = b != null ? (b.IsBouleGlaced ? "~" + c.NbHit : b.transform.localScale.x > 1.1f ? "+" : " ") + b.BouleChar
                    : c.IsNull ? ".." : !c.IsReady ? (c.IsGlaced ? "~" : "#") + c.NbHit : c.IsSentenced ? "xx" : "  ";
                cells.Add(id.ToString().PadLeft(2) + what);
            }
            Out.WriteLine("  " + string.Join("  ", cells));
        }
    }
}

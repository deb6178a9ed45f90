// The host plays the engine's editor part: these helpers make the objects that a scene or prefab
// holds, with blank placeholder art and sound, as the inspector would have set them up.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Factory helpers that the scene builders share. Each one starts from Go and adds the components
/// that the game's classes expect. Pictures are fresh blank 64x64 sprites, and sounds come from a
/// by-name cache of audio clips.
/// </summary>
static class Kit
{
    /// <summary>
    /// Static cache keyed by clip name. It lives across every scene build, so a name always maps to
    /// the same AudioClip object. The length given on the first request is the one kept, and later
    /// lengths for that name are ignored.
    /// </summary>
    static readonly Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Every other helper builds on this one. SetParent with false keeps the new object's local
    /// values rather than adjusting them to hold a world position, so the local position set next
    /// is relative to the parent. A null parent leaves the object at the root. Activity is set
    /// last, so an inactive object is built inactive.
    /// </summary>
    public static GameObject Go(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    public static GameObject Panel(string name, Transform parent, bool active = true)
    {
        // Panels always start at the parent's origin. Callers that need an offset set
        // localPosition afterwards, as SpringPanel does.
        GameObject go = Go(name, parent, 0, 0, active);
        go.AddComponent<RectTransform>();
        return go;
    }

    public static Canvas Canvas(string name)
    {
        GameObject go = Go(name, null);
        return go.AddComponent<Canvas>();
    }

    public static Image Image(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        Image im = Go(name, parent, x, y, active).AddComponent<Image>();
        // The sprite takes the object's own name. Player.Describe lists an image only when its
        // sprite's name differs from its object's name.
        im.sprite = Sprite(name);
        return im;
    }

    public static Text Text(string name, Transform parent, string text, float x = 0, float y = 0, bool active = true)
    {
        Text t = Go(name, parent, x, y, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Button(string name, Transform parent, string label, UnityAction call = null, float x = 0, float y = 0, bool active = true)
    {
        // The image and the button sit on the same object. A null label means no child Text at
        // all, so Player.Describe then prints no quoted label. The label child is named after the
        // button plus " label".
        GameObject go = Go(name, parent, x, y, active);
        go.AddComponent<Image>().sprite = Sprite(name);
        Button b = go.AddComponent<Button>();
        if (label != null)
            Text(name + " label", go.transform, label);
        if (call != null)
            b.onClick.AddListener(call);
        return b;
    }

    public static Sprite Sprite(string name)
    {
        // Each call makes a new texture, even for a name used before. The texture is named, the
        // rect covers the whole 64x64 image, and the pivot is its lower-left corner.
        Texture2D t = new Texture2D(64, 64);
        t.name = name;
        return UnityEngine.Sprite.Create(t, new Rect(0, 0, 64, 64), Vector2.zero);
    }

    public static AudioClip Clip(string name, float length = 0.5f)
    {
        AudioClip c;
        if (!Clips.TryGetValue(name, out c))
            Clips[name] = c = new AudioClip(name, length);
        return c;
    }

    public static Camera Camera(float size = 7, float y = -1)
    {
        // Go first places the camera at (0, y, 0). The next line moves it to z = -10, in front of
        // the z = 0 plane where Go puts everything. The defaults, size 7 and y -1, match the
        // values BuildLevel passes.
        Camera c = Go("Main Camera", null, 0, y).AddComponent<Camera>();
        c.transform.position = new Vector3(0, y, -10);
        c.orthographicSize = size;
        return c;
    }

    // Every scene has its sound manager, made first so that it is started before the others.
    public static SoundManager Sound(string theme, params string[] musics)
    {
        GameObject go = Go("SoundManager", null);
        AudioSource music = go.AddComponent<AudioSource>();
        music.loop = true;
        // The theme is a 60-second looping clip. Each music keeps its position in the call as its
        // index in m_MusicClips.
        music.clip = Clip(theme, 60);
        SoundManager sm = go.AddComponent<SoundManager>();
        sm.MusicAudio = music;
        sm.m_MusicClips = new AudioClip[musics.Length];
        for (int i = 0; i < musics.Length; i++)
            sm.m_MusicClips[i] = Clip(musics[i], 60);
        // Four child sources named "Sound 1" to "Sound 4" are made for effects.
        sm.SoundAudios = new AudioSource[4];
        for (int i = 0; i < 4; i++)
            sm.SoundAudios[i] = Go("Sound " + (i + 1), go.transform).AddComponent<AudioSource>();
        // The order of these names fixes each clip's index in m_AudioClips. Because Clip caches by
        // name, every scene's sound manager gets the same clip objects. "Panel_Open" and
        // "Panel_Bounce" are the names that Spring assigns.
        string[] effects = { "Button_Clicked", "Parchment_Scrolls", "Coins_Dropping", "Correct Answer", "KeyBoard_Appear",
            "Blurp", "Seagulls", "Boule_Explose", "Wrong_Word", "Harf_Freed", "Panel_Open", "Panel_Bounce", "Rock_Hit", "Ice_Hit" };
        sm.m_AudioClips = new AudioClip[effects.Length];
        for (int i = 0; i < effects.Length; i++)
            sm.m_AudioClips[i] = Clip(effects[i]);
        return sm;
    }

    public static LevelManager Levels(bool startMap = false)
    {
        LevelManager lm = Go("LevelManager", null).AddComponent<LevelManager>();
        lm.StartMap = startMap;
        return lm;
    }

    static T Spring<T>(T s) where T : SpringComponent
    {
        // These two names also appear in Sound's effect list.
        s.OpenSound = "Panel_Open";
        s.RebondSound = "Panel_Bounce";
        return s;
    }

    public static T SpringPanel<T>(string name, Transform parent) where T : SpringComponent
    {
        // Spring panels start inactive and are then moved from Panel's origin to (360, 640).
        GameObject go = Panel(name, parent, false);
        go.transform.localPosition = new Vector3(360, 640, 0);
        return Spring(go.AddComponent<T>());
    }

    // A pop-up as the game's prefabs are made: edges, middle, title and text, and its buttons.
    public static GameObject PopUp(string name, string title, string text, bool confirm, Transform parent = null)
    {
        // Pop-ups start inactive. The root image is named after the pop-up, while the left, right
        // and middle parts are separate child images.
        GameObject go = Panel(name, parent, false);
        go.AddComponent<Image>().sprite = Sprite(name);
        PopUp p = go.AddComponent<PopUp>();
        p.m_Left = Image("Left", go.transform).transform as RectTransform;
        p.m_Left.anchorMax = new Vector2(0.1f, 1);
        p.m_Right = Image("Right", go.transform).transform as RectTransform;
        p.m_Middle = Image("Middle", go.transform).transform as RectTransform;
        // Only the title and the body text are listed as texts to hide; button labels are not.
        p.TextsToHide = new[] { Text("Title", go.transform, title), Text("Text", go.transform, text) };
        if (confirm)
        {
            // Yes passes true to Confirm through the generic AddListener overload. No here and OK
            // below both call SetShowing.
            Button("Yes", go.transform, "Yes").onClick.AddListener<bool>(p.Confirm, true);
            Button("No", go.transform, "No", p.SetShowing);
        }
        else
        {
            Button("OK", go.transform, "OK", p.SetShowing);
        }
        return go;
    }

    public static GameObject PopUpPrefab(string name, string title, string text, bool confirm)
    {
        // The arguments are captured in a lambda, so building the pop-up is left to Engine.Prefab
        // rather than done here, and it gets no parent.
        return Engine.Prefab(() => PopUp(name, title, text, confirm));
    }
}

/*
 * Pop-up that adds a horizontal unfold to MenuComponent's fade. After the base fade-in finishes, a
 * middle panel widens from the centre while left and right edge pieces slide outward, and the
 * texts in TextsToHide fade in near the end. Closing through SetShowing runs the same motion
 * backward, fades the texts out, then hands over to the base fade-out, which deactivates the
 * object. Confirm reports a yes or no choice to Parent by message, and ReplaceText fills an "xxx"
 * placeholder in the first text that has one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp : MenuComponent {

    public RectTransform m_Right;
    public RectTransform m_Left;
    public RectTransform m_Middle;

    public Text[] TextsToHide;

    bool Delate;
    bool Retract;

    /// <summary>
    /// Width of each edge piece in anchor units, read from the left piece's anchorMax.x. The unfold
    /// stops at a middle half-width of 0.5 - m_Anchor, where the pieces reach the parent's edges at
    /// 0 and 1.
    /// </summary>
    float m_Anchor;

    float TextAlpha;

    [HideInInspector]
    public GameObject Parent;

    string[] ModifiedTexts;


    void Awake ()
    {
        base.Awake();
        m_Anchor = m_Left.anchorMax.x;
        if(ModifiedTexts == null)
            ModifiedTexts = new string[TextsToHide.Length];
    }

    void OnEnable()
    {
        base.OnEnable();
        TextAlpha = 0;

        // Collapsed layout: a zero-width middle at the centre with both edge pieces touching it,
        // the same as UpdateAnchors(0).
        m_Middle.anchorMin = new Vector2(0.5f, 0.0f);
        m_Middle.anchorMax = new Vector2(0.5f, 1.0f);

        m_Right.anchorMin = new Vector2(0.5f, 0);
        m_Right.anchorMax = new Vector2(0.5f + m_Anchor, 1.0f);

        m_Left.anchorMin = new Vector2(0.5f - m_Anchor, 0);
        m_Left.anchorMax = new Vector2(0.5f, 1);

    }

    /// <summary>
    /// Only one phase runs per frame, checked in this order: fade-in, unfold, fold, fade-out. Base
    /// Update is not called, so this method drives the base fades itself.
    /// </summary>
    void Update ()
    {
        if(m_IsShowing)
        {
            UpdateShowing();

            // On the frame the base fade-in completes, the texts are set to TextAlpha (0 after
            // OnEnable) and the unfold starts.
            if(!m_IsShowing)
            {
                for(int i = 0; i < TextsToHide.Length; i++)
                {
                    Color c = TextsToHide[i].color;
                    c.a = TextAlpha;
                    TextsToHide[i].color = c;
                }
                Delate = true;
            }
        }
        else if(Delate)
        {
            UpdateDelate();
        }
        else if(Retract)
        {
            UpdateRetract();
        }
        else if(m_IsHiding)
        {
            UpdateHiding();
        }
    }

    void UpdateDelate()
    {
        Timer += 2.0f * Time.deltaTime;
        // The clamp lets the exact equality test below end the phase. Example: with m_Anchor 0.1
        // the target is 0.4, reached after 0.2 s at 2 units per second, and texts fade in at 15
        // per second once Timer passes 0.3.
        if(Timer >= 0.5f - m_Anchor)
        {
            Timer = 0.5f - m_Anchor;
        }
        UpdateAnchors(Timer);
        if(Timer > 0.3f && TextsToHide.Length > 0)
        {
            TextAlpha = Mathf.Min(1.0f, TextAlpha + 15 * Time.deltaTime);
            for(int i = 0; i < TextsToHide.Length; i++)
            {
                Color c = TextsToHide[i].color;
                c.a = TextAlpha;
                TextsToHide[i].color = c;
            }
        }

        // An exact comparison works because Timer was just assigned this same expression.
        if(Timer == 0.5f - m_Anchor)
        {
            Timer = 0.0f;
            Delate = false;
        }
    }

    void UpdateRetract()
    {
        Timer -= 2.0f * Time.deltaTime;
        if(Timer <= 0.0f)
        {
            Timer = 0.0f;
        }
        UpdateAnchors(Timer);
        // Texts start fading out once Timer drops below 0.2, while the pieces are still closing.
        if(Timer < 0.2f&& TextsToHide.Length > 0)
        {
            TextAlpha = Mathf.Max(0.0f, TextAlpha - 15 * Time.deltaTime);
            for(int i = 0; i < TextsToHide.Length; i++)
            {
                Color c = TextsToHide[i].color;
                c.a = TextAlpha;
                TextsToHide[i].color = c;
            }
        }

        // Timer was clamped to exactly 0 above. Setting m_IsHiding hands control to the base
        // fade-out, which starts from Timer 0.
        if(Timer == 0)
        {
            Timer = 0.0f;
            Retract = false;
            m_IsHiding = true;
        }
    }

    /// <summary>
    /// t is the half-width of the middle panel, and each edge piece keeps width m_Anchor against
    /// its side. Only x changes; y anchors span 0 to 1.
    /// </summary>
    void UpdateAnchors(float t)
    {
        Vector2 Min = Vector2.zero;
        Vector2 Max = Vector2.one;
        Min.x = 0.5f - t;
        Max.x = 0.5f + t;
        m_Middle.anchorMin = Min;
        m_Middle.anchorMax = Max;
        Min.x = 0.5f + t;
        Max.x = Min.x + m_Anchor;
        m_Right.anchorMin = Min;
        m_Right.anchorMax = Max;
        Max.x = 0.5f - t;
        Min.x = Max.x - m_Anchor;
        m_Left.anchorMin = Min;
        m_Left.anchorMax = Max;
    }

    public override void SetShowing()
    {
        if(!isVisible)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            GameManager.Phase = LastPhase;
            // The fold starts from the fully open width, and both the close sound and CloseSound
            // at priority 2 are requested.
            Timer = 0.5f - m_Anchor;
            Retract = true;
            SoundManager.SPlayAudioClip(JustCloseSound);
            SoundManager.SPlayAudioClip(CloseSound, 2);
        }
    }

    public void Confirm(bool Yes)
    {
        if(Parent != null)
        {
            if(Yes)
            {
                // With DontRequireReceiver nothing happens if Parent has no OnClickedPopUp
                // receiver. Confirm does not close the pop-up itself.
                Parent.SendMessage("OnClickedPopUp", true, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                Parent.SendMessage("OnClickedPopUp", false, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void ReplaceText(string Rpc)
    {
        // Allocated here too, so ReplaceText works if called before Awake has run.
        if(ModifiedTexts == null)
            ModifiedTexts = new string[TextsToHide.Length];

        // Only the first matching text changes. The template is saved in ModifiedTexts, so later
        // calls rebuild from it rather than from filled text. Example: "Lose xxx?" with "3"
        // becomes "Lose 3?", and a later call with "5" gives "Lose 5?".
        for(int i = 0; i < TextsToHide.Length; ++i)
        {
            if(TextsToHide[i].text.Contains("xxx"))
            {
                ModifiedTexts[i] = TextsToHide[i].text;
                TextsToHide[i].text = TextsToHide[i].text.Replace("xxx",Rpc);
                break;
            }
            else if(!string.IsNullOrEmpty(ModifiedTexts[i]) && ModifiedTexts[i].Contains("xxx"))
            {
                TextsToHide[i].text = ModifiedTexts[i].Replace("xxx", Rpc);
                break;
            }
        }
    }

    public void SetText(string str, int Id = 0)
    {
        // Id defaults to the first text and indexes TextsToHide directly.
        TextsToHide[Id].text = str;
    }
}

/*
 * Base fade behaviour for menus. When the object is enabled, it zeroes the alpha of every child
 * Graphic, records the current game phase, switches GameManager.Phase to INMenu, and then Update
 * raises alpha at FadeSpeed per second until the menu is visible. SetShowing while visible
 * restores the recorded phase and fades alpha down, after which the object deactivates itself.
 * While hidden, SetShowing only activates the object, which runs OnEnable. Subclasses read
 * m_IsShowing, m_IsHiding and isVisible.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuComponent : MonoBehaviour {

    public bool DontStartInMenu;

    /// <summary>
    /// Alpha units per second; at 4 a fade takes 0.25 s.
    /// </summary>
    public float FadeSpeed = 4.0f;

    /// <summary>
    /// Filled once in Awake, so Graphics added to children later are not faded.
    /// </summary>
    Graphic[] Graphics;

    protected bool m_IsShowing = false;
    protected bool m_IsHiding = false;
    protected bool isVisible = false;

    public string JustOpenSound = "Button_Clicked";
    public string JustCloseSound = "Button_Clicked";


    public string CloseSound = "Parchment_Scrolls";
    public string OpeningSound = "Parchment_Scrolls";

    protected float Timer;

    /// <summary>
    /// Phase to restore on close, captured in OnEnable before it is overwritten with INMenu.
    /// </summary>
    protected GameManager.GPhase LastPhase;

    protected void Awake ()
    {
        Graphics = GetComponentsInChildren<Graphic>();
    }

    protected void Update ()
    {
        if(m_IsShowing)
        {
            UpdateShowing();
        }
        else if(m_IsHiding)
        {
            UpdateHiding();
        }

    }
    public virtual void SetShowing()
    {
        if(!isVisible)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            GameManager.Phase = LastPhase;
            m_IsHiding = true;
            SoundManager.SPlayAudioClip(JustCloseSound);
        }

    }

    protected void OnEnable()
    {
        // A menu flagged DontStartInMenu deactivates itself at once when enabled outside InGame,
        // so no fade, phase change or sound happens.
        if(DontStartInMenu && GameManager.Phase != GameManager.GPhase.InGame)
        {
            gameObject.SetActive(false);
            return;
        }
        Color color = Color.white;
        for(int i = 0; i < Graphics.Length; i ++)
        {
            color = Graphics[i].color;
            color.a = 0;
            Graphics[i].color = color;
        }

        m_IsShowing = true;
        m_IsHiding = false;
        isVisible = false;

        // LastPhase must be read before Phase is set to INMenu, or closing would restore INMenu.
        LastPhase = GameManager.Phase;
        GameManager.Phase = GameManager.GPhase.INMenu;

        SoundManager.SPlayAudioClip(JustOpenSound);

    }

    protected void UpdateShowing()
    {
        
        // Timer is shared by showing and hiding and reset to 0 when each finishes, so every fade
        // starts from zero.
        Timer += FadeSpeed * Time.deltaTime;
        Color color = Color.white;

        if (Timer < 1.0f)
        {
            for(int i = 0; i < Graphics.Length; i ++)
            {
                color = Graphics[i].color;
                color.a = Timer;
                Graphics[i].color = color;
            }
            
        }
        else
        {
            // OpeningSound is requested with priority 2 only once the fade-in has completed.
            SoundManager.SPlayAudioClip(OpeningSound, 2);
            isVisible = true;
            m_IsShowing = false;
            Timer = 0.0f;

            for(int i = 0; i < Graphics.Length; i ++)
            {
                color = Graphics[i].color;
                color.a = 1.0f;
                Graphics[i].color = color;
            }
        }
    }

    protected void UpdateHiding()
    {
        Timer += FadeSpeed * Time.deltaTime;
        Color color = Color.white;

        if (Timer < 1.0f)
        {
            for(int i = 0; i < Graphics.Length; i ++)
            {
                color = Graphics[i].color;
                color.a = 1.0f -  Timer;
                Graphics[i].color = color;
            }
            
        }
        else
        {
            isVisible = false;
            m_IsHiding = false;
            Timer = 0.0f;

            for(int i = 0; i < Graphics.Length; i ++)
            {
                color = Graphics[i].color;
                color.a = 0;
                Graphics[i].color = color;
            }

            // Deactivating ends the cycle; a later SetShowing reactivates the object and OnEnable
            // starts a new fade-in.
            this.gameObject.SetActive(false);
        }
    }

}

/*
 * Slides a button panel up from the bottom of its parent when a boule is chosen, and lets one
 * button press set that boule's character. ActivateBoard enables the object and calls init, which
 * collapses the panel to zero height. Update then grows the top anchor to MaxAnchor and enables
 * the buttons; after AlterHarf it shrinks the panel back and deactivates the object. PowerManager
 * is told the power-up is over whether or not a boule is held.
 */
using UnityEngine;
using UnityEngine.UI;

public class Clavier : MonoBehaviour
{
    /// <summary>
    /// Target anchorMax.y as a fraction of the parent's height; the panel opens at one unit per
    /// second, so 0.4 takes 0.4 s.
    /// </summary>
    public float MaxAnchor;

    private Button[] MyButtons;
    private PowerUpManager PowerManager;
    private RectTransform BG_Rec;

    private bool develop;
    private bool Retract;

    Boule CurrentBoule;

    void Awake()
    {

    }

    void init()
    {
        // Components are looked up only on the first activation and reused on later ones.
        if (BG_Rec == null)
        {
            BG_Rec = transform as RectTransform;
            MyButtons = GetComponentsInChildren<Button>();
            PowerManager = FindObjectOfType<PowerUpManager>();
        }

        foreach (Button B in MyButtons)
        {
            B.interactable = false;
        }
        Vector2 anch = BG_Rec.anchorMin;
        anch.y = 0;
        BG_Rec.anchorMin = anch;
        anch = BG_Rec.anchorMax;
        anch.y = 0;
        BG_Rec.anchorMax = anch;

        develop = true;
        Retract = false;
    }

    // Update is called once per frame
    void Update()
    {

        if (develop)
        {
            Vector2 anch = BG_Rec.anchorMax;
            anch.y += Time.deltaTime;
            if (anch.y >= MaxAnchor)
            {
                foreach (Button B in MyButtons)
                {
                    B.interactable = true;
                }
                anch.y = MaxAnchor;
                develop = false;
            }
            BG_Rec.anchorMax = anch;

        }
        else if (Retract)
        {
            Vector2 anch = BG_Rec.anchorMax;
            anch.y -= Time.deltaTime;
            if (anch.y <= 0)
            {
                anch.y = 0;
                Retract = false;
                gameObject.SetActive(false);
            }
            BG_Rec.anchorMax = anch;
        }
    }

    // Called by : pwrAlter
    public void ActivateBoard(Boule _bb)
    {
        gameObject.SetActive(true);
        CurrentBoule = _bb;
        init();

        // son ; 1 est l'id du son
        SoundManager.SPlayAudioClip("KeyBoard_Appear", 1);
    }

    // Called By : Normal buttons
    public void AlterHarf(string harf)
    {
        if (CurrentBoule)
        {
            CurrentBoule.SetBoulChar(harf);
            PowerManager.PowerUpDone();
        }
        else
        {
            PowerManager.PowerUpDone();
        }
        if (CurrentBoule)
            CurrentBoule.SelectBoule(false);
        CurrentBoule = null;
        Retract = true;
        // Buttons go off at once so a second press cannot act during the slide-down.
        foreach (Button B in MyButtons)
        {
            B.interactable = false;
        }

        // son ; 1 est l'id du son
        SoundManager.SPlayAudioClip("KeyBoard_Appear", 1);
    }
}

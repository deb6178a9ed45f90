/*
 * Second step of the switch power-up, created by PowerSwitch with SwitchedBoule set. It spins in
 * place and, when dragged onto a different boule, swaps the two boules' BouleChar values,
 * deselects both and ends the power-up. Dropping it back on SwitchedBoule only resets it so it can
 * be dragged again.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TemporarySwitch : PowerUnit
{
    public Sprite IconeSprite;
    public Sprite ReplaceSprite;

    public Boule SwitchedBoule;
    Sprite OriginalSprite;
    bool mustDestroy;

    // Use this for initialization
    void Start()
    {
        base.Start();

        Image Im = GetComponent<Image>();
        // Captures the sprite assigned at creation so Reinit can restore it after ReplaceSprite
        // was shown.
        OriginalSprite = Im.sprite;
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        transform.Rotate(Vector3.forward * 240 * Time.deltaTime, Space.Self);

        if (m_DraggingIcon)
        {
            // The drag icon spins the opposite way at the same 240 degrees per second.
            m_DraggingIcon.transform.Rotate(-Vector3.forward * 240 * Time.deltaTime, Space.Self);
        }
    }

    protected override void GuivePowerUp()
    {
        CurrentBoule.SelectBoule(true);
        // Set first, so a Reinit from here on destroys this object instead of keeping it.
        mustDestroy = true;

        // on evite le cas ou l'on switch avec soi-meme
        if (SwitchedBoule != null && CurrentBoule != null)
        {
            // The hit boule takes SwitchedBoule's character, and SwitchedBoule takes the old one
            // held in tmp.
            string tmp = CurrentBoule.BouleChar;
            CurrentBoule.SetBoulChar(SwitchedBoule.BouleChar);
            SwitchedBoule.SetBoulChar(tmp);

            CurrentBoule.SelectBoule(false);
            SwitchedBoule.SelectBoule(false);
            PwrManager.PowerUpDone();
        }
        else
        {
            PwrManager.PowerUpDone();
        }
        // On reinitialise tous
        base.GuivePowerUp();
    }


    override public void SetExplose(Vector3 Pos, Boule _bb)
    {
        // on evite le cas ou l'on switch avec soi-meme
        if (_bb != SwitchedBoule)
        {
            Animator Anim = GetComponent<Animator>();
            Anim.Play("Explose");
            Image I = GetComponent<Image>();
            // The static image is hidden so only the animation shows.
            I.enabled = false;

            base.SetExplose(Pos, _bb);

        }
        else // Sinon on reinitialise le power up
        {
            Reinit();
        }
    }

    override protected void Reinit()
    {
        base.Reinit();
        if (ReplaceSprite != null)
        {
            Image I = GetComponent<Image>();
            I.sprite = OriginalSprite;
        }

        // Only a used switch is destroyed; a reset from a failed or same-boule drop keeps it.
        if (mustDestroy)
        {
            Destroy(gameObject);
        }
    }

    override protected void Failed()
    {
        Reinit();
    }


    override protected void CreateIcone()
    {

        Canvas C = FindInParents<Canvas>(gameObject);
        if (C == null)
            return;

        m_DraggingIcon = new GameObject("icon");
        m_DraggingIcon.transform.SetParent(transform.parent, false);
        m_DraggingIcon.transform.SetAsLastSibling();

        var image = m_DraggingIcon.AddComponent<Image>();
        if (IconeSprite == null)
        {
            image.sprite = GetComponent<Image>().sprite;
        }
        else
        {
            image.sprite = IconeSprite;
        }

        // While dragging, this object shows ReplaceSprite; Reinit puts OriginalSprite back.
        if (ReplaceSprite != null)
        {
            Image I = GetComponent<Image>();
            I.sprite = ReplaceSprite;
        }


        RectTransform Tr = this.transform as RectTransform;
        RectTransform Tm = m_DraggingIcon.transform as RectTransform;

        Tm.anchorMin = Tr.anchorMin;
        Tm.anchorMax = Tr.anchorMax;
        Tm.sizeDelta = Tr.sizeDelta;
    }
}

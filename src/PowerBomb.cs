/*
 * Bomb power-up with two variants chosen by NbBomb. A value of 1 uses tmpNumberBomb1, unlocks at
 * ProgressLevel 1 and calls Explose(2) on the hit boule; any other value uses tmpNumberBomb5,
 * unlocks at 2 and calls ExploseAllNeighbors(5). Unlike the alter and switch power-ups, it ends
 * the power-up at once with PowerUpDone.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PowerBomb : PowerUnit
{

    public int NbBomb = 1;

    // Use this for initialization
    void Start()
    {

        base.Start();
        // AffectAll makes PowerUpManager switch to the MovePowerAll phase when this is dragged.
        AffectAll = true;

        if (NbBomb == 1)
        {
            if (GameManager.ProgressLevel < 1)
            {
                gameObject.SetActive(false);
                IsLocked = true;
            }
            else
            {
                UpdateNumbre(ref GameManager.tmpNumberBomb1);
            }
        }
        else
        {
            if (GameManager.ProgressLevel < 2)
            {
                gameObject.SetActive(false);
                IsLocked = true;
            }
            else
            {
                UpdateNumbre(ref GameManager.tmpNumberBomb5);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }


    protected override void GuivePowerUp()
    {
        if (NbBomb == 1)
        {
            CurrentBoule.Explose(2);

            GameManager.tmpNumberBomb1--;
            UpdateNumbre(ref GameManager.tmpNumberBomb1);

        }
        else
        {
            CurrentBoule.ExploseAllNeighbors(5);

            GameManager.tmpNumberBomb5--;
            UpdateNumbre(ref GameManager.tmpNumberBomb5);
        }
        PwrManager.PowerUpDone();

        base.GuivePowerUp();
    }
}

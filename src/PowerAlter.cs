/*
 * Power-up that, once ProgressLevel reaches 6, opens the Board over the hit boule and spends one
 * tmpNumberAlter charge. It does not end the power-up itself; Board.AlterHarf calls PowerUpDone
 * after a character button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PowerAlter : PowerUnit
{

    public Clavier Board;

    // Use this for initialization
    void Start()
    {

        base.Start();

        if (GameManager.ProgressLevel < 6)
        {
            gameObject.SetActive(false);
            IsLocked = true;
        }
        else
        {
            UpdateNumbre(ref GameManager.tmpNumberAlter);
        }
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }

    protected override void GuivePowerUp()
    {
        CurrentBoule.SelectBoule(true);
        Board.ActivateBoard(CurrentBoule);

        GameManager.tmpNumberAlter--;
        UpdateNumbre(ref GameManager.tmpNumberAlter);

        base.GuivePowerUp();
    }
}

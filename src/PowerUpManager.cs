/*
 * Central state for the power-up bar. It holds the power-up being dragged, maps it to a
 * GameManager phase, forwards boule hits to it, updates charge counts, and plays drag, retract and
 * explosion sounds through one AudioSource. Power units register through SetCurrentPowerUp and
 * finish through PowerUpDone, which returns the phase to InGame.
 */
using UnityEngine;
using UnityEngine.UI;


public class PowerUpManager : MonoBehaviour
{
    public PowerUnit[] PowerUps;

    public AudioSource AudioSrc;
    public AudioClip ClipDrag;
    public AudioClip ClipRetract;

    PowerUnit CurrentPower;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void BouleHited(Boule _PowerBoule)
    {
        // Hits are ignored unless a power-up is current and still moving; the world position is
        // turned into screen coordinates for the UI power-up.
        if (CurrentPower && CurrentPower.IsPowerUpMoving())
        {
            Vector3 vp = Camera.main.WorldToScreenPoint(_PowerBoule.transform.position);
            CurrentPower.SetExplose(vp, _PowerBoule);
        }
    }

    public void SetCurrentPowerUp(PowerUnit PwrUp)
    {
        CurrentPower = PwrUp;
        // Passing null clears the current power-up but leaves the phase as it was.
        if (PwrUp)
        {
            if (PwrUp.AffectAll)
                GameManager.Phase = GameManager.GPhase.MovePowerAll;
            else
                GameManager.Phase = GameManager.GPhase.MovePower;
        }
    }

    public void PowerUpDone()
    {
        GameManager.Phase = GameManager.GPhase.InGame;
        CurrentPower = null;
    }

    public PowerUnit GetWorkingPowerUp()
    {
        return CurrentPower;
    }

    /// <summary>
    /// Id picks both the counter and the PowerUps slot, so the array must be ordered bomb1, bomb5,
    /// switch, alter. For example, Id 2 with Nb 3 adds three switch charges and refreshes slot 2;
    /// other Ids change nothing.
    /// </summary>
    public void UpdatePowerNumber(int Id, int Nb)
    {
        if (Id == 0)
        {
            GameManager.tmpNumberBomb1 += Nb;
            PowerUps[0].UpdateNumbre(ref GameManager.tmpNumberBomb1);
        }
        else if (Id == 1)
        {
            GameManager.tmpNumberBomb5 += Nb;
            PowerUps[1].UpdateNumbre(ref GameManager.tmpNumberBomb5);
        }
        else if (Id == 2)
        {
            GameManager.tmpNumberSwitch += Nb;
            PowerUps[2].UpdateNumbre(ref GameManager.tmpNumberSwitch);
        }
        else if (Id == 3)
        {
            GameManager.tmpNumberAlter += Nb;
            PowerUps[3].UpdateNumbre(ref GameManager.tmpNumberAlter);
        }
    }

    public void PlayDrag()
    {
        // SoundOn acts as the sound toggle for every power-up sound in this class.
        if (GameManager.FirstTime[GameManager.SoundOn])
        {
            AudioSrc.loop = true;
            AudioSrc.clip = ClipDrag;
            AudioSrc.Play();
        }
    }

    public void StopDrag()
    {
        AudioSrc.loop = false;
        AudioSrc.Stop();
    }

    public void PlayRetract()
    {
        if (GameManager.FirstTime[GameManager.SoundOn])
        {
            AudioSrc.loop = false;
            AudioSrc.PlayOneShot(ClipRetract);
        }
    }

    public void PlayExplose(AudioClip _ExpAudioClip)
    {
        if (GameManager.FirstTime[GameManager.SoundOn])
        {
            AudioSrc.loop = false;
            AudioSrc.PlayOneShot(_ExpAudioClip);
        }
    }
}

/*
 * Moves a UI object between its layout position and one screen height above it. The object drops
 * in on enable, can bounce, and rises away when hidden before DisableObject runs. Update runs at
 * most one of showing, bouncing or hiding per frame, in that priority. The shop phase gates the
 * public calls: SetShowing only works in INMenu, OnEnable switches to InShope, and SetHiding only
 * works in InShope and switches to InGame. Subclasses call base.Awake, OnEnable and Update
 * directly because these methods aren't virtual.
 */
using UnityEngine;

public class SpringComponent : MonoBehaviour 
{
    /// <summary>
    /// Speed is in pixels per second for a 600-pixel-high screen, rescaled in Awake. At height 1200
    /// it becomes 900, so the full drop takes about 1.33 s at any resolution.
    /// </summary>
    public float speed = 450.0f;
    public bool CanSpring = true;
    public string OpenSound;
    public string RebondSound;

    /// <summary>
    /// Layout position captured in Awake. Every movement is an offset from it.
    /// </summary>
    protected Vector3 StartPos;
    protected float OffsetY;

    [HideInInspector]
    public bool IsShowing = false;

    protected bool IsHiding = false;
    private bool IsInSpring = false;
    private int SpringPhase = 0;
    private float Timer = 0;
    private float speedRegress = 0.99999f;


    // Use this for initialization
    protected void Awake()
    {
        StartPos = transform.position;
        OffsetY = Screen.height;
        speed *= (OffsetY / 600);

        Vector3 pos = StartPos;
        pos.y += OffsetY;
        transform.position = pos;
    }

    protected void OnEnable()
    {
        Vector3 pos = StartPos;
        pos.y += OffsetY;
        transform.position = pos;
        IsShowing = true;
        IsHiding = false;
        GameManager.Phase = GameManager.GPhase.InShope;
    }
    
    // Update is called once per frame
    protected void Update () 
    {
	    if(IsShowing)
	    {
	        UpdateShowing();
	    }
        else if(IsInSpring)
	    {
	        PlaySpring();
	    }
        else if(IsHiding)
	    {
            UpdateHiding();
	    }
	}

	private void UpdateShowing()
	{
        Timer += speed * Time.deltaTime;
        if (Timer < OffsetY)
        {
            Vector3 pos = StartPos;
            pos.y += OffsetY - Timer;
            transform.position = pos;
        }
		else
		{
			IsShowing = false;
			// With CanSpring false, the object stops at its start position without bouncing.
			IsInSpring = CanSpring;
			Timer = 0;
			transform.position = StartPos;
		}
	}

	private void PlaySpring()
	{
		// Bounce path: phase 0 sinks to 5% of OffsetY below start, phase 1 rises 12% to end 7%
		// above, and phase 2 falls back to start at a lower speed.
		if (SpringPhase == 0)
		{
			Timer += speed * 0.6f * Time.deltaTime;
			if (Timer < OffsetY * 0.05f)
			{
				Vector3 pos = StartPos;
				pos.y -= Timer;
				transform.position = pos;
			}
			else
			{
				SpringPhase = 1;
				Timer = 0;
				Vector3 pos = StartPos;
				pos.y -= OffsetY * 0.05f;
				transform.position = pos;
                SoundManager.SPlayAudioClip(RebondSound, 2, false, 10);
            }
		}
		else if (SpringPhase == 1)
		{
			Timer += speedRegress * speed * 0.6f * Time.deltaTime;
			// Squaring every 60th of a second, at any frame rate, makes speedRegress fall toward 0
			// quickly, so each bounce slows; a bounce whose speed is spent ends where it would have,
			// and speedRegress is reset to 0.99999 when each phase ends.
			speedRegress = Mathf.Pow(speedRegress, Mathf.Pow(2, 60 * Time.deltaTime));
			// The phase ends when the distance is covered or the speed is spent, and both cases
			// snap to the same end position.
			if (Timer < OffsetY * 0.12f && speedRegress > 0.01f)
			{
				Vector3 pos = StartPos;
				pos.y -= OffsetY * 0.05f;
				pos.y += Timer;
				transform.position = pos;
			}
			else
			{
				speedRegress = 0.99999f;
				SpringPhase = 2;
				Timer = 0;
				Vector3 pos = StartPos;
				pos.y += OffsetY * 0.07f;
				transform.position = pos;
			}
		}
		else if (SpringPhase == 2)
		{
			Timer += speedRegress * speed * 0.4f * Time.deltaTime;
			speedRegress = Mathf.Pow(speedRegress, Mathf.Pow(2, 60 * Time.deltaTime));
			if (Timer < OffsetY * 0.07f && speedRegress > 0.01f)
			{
				Vector3 pos = StartPos;
				pos.y += OffsetY * 0.07f;
				pos.y -= Timer;
				transform.position = pos;
			}
			else
			{
				speedRegress = 0.99999f;
				SpringPhase = 0;
				IsInSpring = false;
				Timer = 0;
				transform.position = StartPos;
                // The rebound sound plays at the bottom of both the first sink and the final
                // settle.
                SoundManager.SPlayAudioClip(RebondSound, 2, false, 10);
            }
		}
	}

	private void UpdateHiding()
	{
        Timer += speed * Time.deltaTime;
        if (Timer < OffsetY)
        {
            Vector3 pos = StartPos;
            pos.y += Timer;
            transform.position = pos;
        }
		else
		{
			IsHiding = false;
			Timer = 0;
			DisableObject();
		}
	}

    protected virtual void DisableObject()
    {
        Vector3 pos = StartPos;
        // The next OnEnable repositions the object from StartPos, so this position only matters
        // while it is inactive.
        pos.y = OffsetY;
        transform.position = pos;
		gameObject.SetActive(false);
    }

	public void SetHiding()
	{
        if(GameManager.Phase == GameManager.GPhase.InShope)
        {
            // Switching to InGame makes repeat calls no-ops and stops Shop.BuyItem from acting.
            IsHiding = true;
            SoundManager.SPlayAudioClip("Button_Clicked", 1, false, 10);
            GameManager.Phase = GameManager.GPhase.InGame;
        }
	}

	public void SetShowing()
	{
        if(GameManager.Phase == GameManager.GPhase.INMenu)
        {
			// Activation triggers OnEnable, which starts the drop-in and switches to the shop
			// phase.
			gameObject.SetActive(true);
            SoundManager.SPlayAudioClip("Button_Clicked", 1, false, 10);
            SoundManager.SPlayAudioClip(OpenSound, 2, false, 10);
        }
	}
}

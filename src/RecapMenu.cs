/*
 * Runs the end-of-level recap: on enable every child graphic is made transparent, the score is
 * shown and the level bonuses are computed. Update first waits for the SFX to finish, then fades
 * the graphics in, opens the spring background and grows up to two bonus icons one after another.
 * UnlockNewLevel then writes progress, gold and power-up totals into GameManager. A guard flag
 * keeps that write from running a second time through StopCounting or OnDestroy. The navigation
 * buttons start a frame countdown in m_QuitMap that ends in a level load.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecapMenu : MonoBehaviour 
{
	public Text ScoreText;
	public Image BlackBG;
	public Text[] BonusText;
	public Image[] BonusImg;
	public Sprite[] BonusSprites;
	public SpringComponent SpringBG;
	public GoodWordSFX SFX;

	private bool m_IsShowing = true;
	private LevelManager LvlManager;
	private Graphic[] Graphics;
	private float Timer = 0;
	/// <summary>
	/// A negative value means the next bonus slot has not started its grow animation.
	/// </summary>
	private float BonusTimer = -1;
	private bool m_UpdateBonus = false;
	private bool WaitForSFX = true;

	private int NbBomb1 = 0;
	private int NbBomb5 = 0;
	private int NbSwitcher = 0;
	private int NbAlter = 0;
	private int CurrentBonus = 0;
    /// <summary>
    /// Update calls left before loading; 0 means no load is pending.
    /// </summary>
    private int m_QuitMap = 0;
    private bool m_GoToWorld = false;

	private Vector3 InitialBonusImgScale;
	private Vector3 InitialBonusTxtScale;
    /// <summary>
    /// Progress level before UnlockNewLevel raised it, passed to LoadNextLevel. It stays 0 when the
    /// replay branch runs.
    /// </summary>
    private int LastLevel = 0;

	// Use this for initialization
	void Awake () 
	{
		Graphics = GetComponentsInChildren<Graphic>();
		GameManager.Phase = GameManager.GPhase.INMenu;
		LvlManager = FindObjectOfType<LevelManager>();

		// Every bonus slot is scaled relative to slot 0's original scales.
		InitialBonusImgScale = BonusImg[0].transform.localScale;
		InitialBonusTxtScale = BonusText[0].transform.localScale;
	}

	void OnEnable()
	{
		Color tmpColor = Color.white;
		// Each enable starts from full transparency; UpdateShowing fades the graphics back in.
		for(int i = 0; i < Graphics.Length; i++)
		{
			tmpColor = Graphics[i].color;
			tmpColor.a = 0;
			Graphics[i].color = tmpColor;
		}

		m_IsShowing = true;
		ScoreText.text = GameManager.tmpGoldScore.ToString();
		m_UpdateBonus = true;

		// CalculateBonus can call UnlockNewLevel at once, which clears m_UpdateBonus and skips the
		// bonus animation.
		CalculateBonus();

        SoundManager.SPlayMusicClip(4, false, -1.0f);
	}

	// Update is called once per frame
	void Update ()
	{
		if(WaitForSFX)
		{
			if(SFX.SfxFinished())
            {
				WaitForSFX = false;
			}
			// The early return also holds the quit countdown until the SFX has finished.
			return;
		}

		if(m_IsShowing)
		{
			UpdateShowing();
		}
		else if(m_UpdateBonus)
		{
			UpdateBonus();
		}

        if(m_QuitMap > 0)
        {
            m_QuitMap--;
            if(m_QuitMap <= 0)
            {
                if (m_GoToWorld)
                {
                    LvlManager.LoadLevel("World Map", false);
                }
                else
                {
                    LvlManager.LoadNextLevel(LastLevel);
                }
			}
        }
	}

	private void UpdateShowing()
	{
		// With the factor 4 the fade lasts a quarter second. BlackBG stops updating once Timer
		// passes 0.5, so it keeps a value of at most 0.5 while the other graphics reach about 1.
		Timer += 4 * Time.deltaTime;
		Color tmpColor = Color.white;
		if (Timer < 1)
		{
			for (int i = 0; i < Graphics.Length; i++)
			{
				if(Graphics[i] != BlackBG || Timer <= 0.5f)
				{
					tmpColor = Graphics[i].color;
					tmpColor.a = Timer;
					Graphics[i].color = tmpColor;
				}
			}
		}
		else if (!SpringBG.gameObject.activeSelf)
		{
            SpringBG.gameObject.SetActive(true);
			for (int i = 0; i < Graphics.Length; i++)
			{
				if(Graphics[i] == BlackBG)
				{
					tmpColor = Graphics[i].color;
					tmpColor.a = 0.5f;
					Graphics[i].color = tmpColor;
				}
				else
				{
					tmpColor = Graphics[i].color;
					tmpColor.a = 1;
					Graphics[i].color = tmpColor;
				}
			}
		}
		else if (!SpringBG.IsShowing)
		{
			m_IsShowing = false;
			Timer = 0;
            SoundManager.SPlayMusicClip(5, true, 1.0f);
		}
	}

	/// <summary>
	/// Awards apply only when this is the furthest level and GameFinished is unset. LevelNbr is the
	/// level's last digit: even digits from 2 give a Bomb5, and any level from 1 up gives two
	/// Bomb1.
	/// </summary>
	private void CalculateBonus()
	{
		NbBomb1 = 0;
		NbBomb5 = 0;
		NbSwitcher = 0;
		NbAlter = 0;

		if (!GameManager.FirstTime[GameManager.GameFinished] && GameManager.CurrentLevel == GameManager.ProgressLevel)
		{
			// Example: at level 14, digit 4 gives one Bomb5 plus two Bomb1. At level 27, digit 7
			// gives one Alter plus two Bomb1. The digit sets for Alter, Switcher and Bomb5 don't
			// overlap, so at most one of them is nonzero and two bonus slots are enough.
			int LevelNbr = GameManager.CurrentLevel % 10;

			// Alter and Switcher are given from their unlock levels on (6 and 4): digits 1 and 7
			// give an Alter, digits 3 and 5 a Switcher.
			if (GameManager.CurrentLevel >= 6)
			{
				if (LevelNbr == 1 || LevelNbr == 7)
				{
					NbAlter = 1;
				}
			}
			if (GameManager.CurrentLevel >= 4)
			{
				if (LevelNbr == 3 || LevelNbr == 5)
				{
					NbSwitcher = 1;
				}
			}
			if (LevelNbr >= 2 && LevelNbr % 2 == 0)
			{
				NbBomb5 = 1;
			}

			if (GameManager.CurrentLevel >= 1)
			{
				NbBomb1 = 2;
			}
			else
			{
				// Level 0 earns no bonus, so progress is committed immediately.
				UnlockNewLevel();
			}
		}
		else
		{
			UnlockNewLevel();
		}
	}

	/// <summary>
	/// Slot 0 always shows the Bomb1 count. Slot 1 shows any other bonus. Each slot grows from 0.25
	/// to full scale as BonusTimer rises by 4 per second, about 0.19 s. After the last slot,
	/// UnlockNewLevel commits the results.
	/// </summary>
	private void UpdateBonus()
	{
		if(BonusTimer < 0)
		{
			BonusTimer = 0.25f;
            SoundManager.SPlayAudioClip("Blurp", 3, false, 10);
		}

		BonusTimer += 4 * Time.deltaTime;
		if(BonusTimer < 1)
		{
			// This branch only runs on the first pass: it fills slot 0 and enables it.
			// BonusImg[0].enabled then stays true.
			if(CurrentBonus == 0 && !BonusImg[0].enabled)
			{
				BonusText[CurrentBonus].text = "+ " + NbBomb1.ToString();

				BonusText[CurrentBonus].transform.localScale = InitialBonusTxtScale * 0.25f;
				BonusImg[CurrentBonus].transform.localScale = InitialBonusImgScale * 0.25f;
				BonusImg[CurrentBonus].enabled = true;
				BonusTimer = 0.25f;
			}
			else
			{
				BonusText[CurrentBonus].transform.localScale = InitialBonusTxtScale * BonusTimer;
				BonusImg[CurrentBonus].transform.localScale = InitialBonusImgScale * BonusTimer;
			}
		}
		else
		{
			BonusTimer = -1;
			BonusText[CurrentBonus].transform.localScale = InitialBonusTxtScale;
			BonusImg[CurrentBonus].transform.localScale = InitialBonusImgScale;

			CurrentBonus++;
			// The bound of 2 caps the display at two slots. With no second bonus, the commit
			// follows right after slot 0.
			if(CurrentBonus < 2 && (NbAlter != 0 || NbSwitcher != 0 || NbBomb5 != 0))
			{
				BonusText[CurrentBonus].transform.localScale = InitialBonusTxtScale * 0.25f;
				BonusImg[CurrentBonus].transform.localScale = InitialBonusImgScale * 0.25f;

				if(NbAlter != 0)
				{
					BonusImg[CurrentBonus].sprite = BonusSprites[1];
					BonusText[CurrentBonus].text = "+ " + NbAlter.ToString();
				}
				else if(NbSwitcher != 0)
				{
					BonusImg[CurrentBonus].sprite = BonusSprites[0];
					BonusText[CurrentBonus].text = "+ " + NbSwitcher.ToString();
				}
				else
				{
					// The Bomb5 case keeps whatever sprite BonusImg[1] already has.
					BonusText[CurrentBonus].text = "+ " + NbBomb5.ToString();
				}
				BonusImg[CurrentBonus].enabled = true;
			}
			else
			{
				UnlockNewLevel();
			}
		}
	}

	public void StopCounting()
	{
		// Skips any remaining animation. After the commit, the shown score is switched to the
		// saved GoldScore.
		if(m_UpdateBonus)
        {
			UnlockNewLevel();
			ScoreText.text = GameManager.GoldScore.ToString();
		}
	}

	private void UnlockNewLevel()
	{
		m_UpdateBonus = false;
		// Replaying an earlier level leaves progress alone and only moves CurrentLevel forward,
		// capped at 49 (48 becomes 49, and 49 stays 49).
		if (GameManager.CurrentLevel >= GameManager.ProgressLevel)
		{
			bool LocalFirstTime = GameManager.FirstTime[GameManager.GameFinished];
            LastLevel = GameManager.ProgressLevel;
			GameManager.SetProgressLevel(GameManager.ProgressLevel + 1);
			GameManager.CurrentLevel = GameManager.ProgressLevel;

			// Sets NewIsland when SetProgressLevel changed GameFinished, or when the new
			// progress level is a multiple of 10, such as 9 to 10.
			if(LocalFirstTime != GameManager.FirstTime[GameManager.GameFinished] || (LastLevel < GameManager.ProgressLevel && GameManager.ProgressLevel % 10 == 0))
			{
				GameManager.FirstTime[GameManager.NewIsland] = true;
			}
		}
        else
        {
            GameManager.CurrentLevel = Mathf.Min(49, GameManager.CurrentLevel + 1);
        }

		// The in-level temporary totals plus the awarded bonuses become the saved totals, and a
		// save is requested.
		GameManager.GoldScore = GameManager.tmpGoldScore;
		GameManager.NumberBomb1 = GameManager.tmpNumberBomb1 + NbBomb1;
		GameManager.NumberBomb5 = GameManager.tmpNumberBomb5 + NbBomb5;
		GameManager.NumberSwitch = GameManager.tmpNumberSwitch + NbSwitcher;
		GameManager.NumberAlter = GameManager.tmpNumberAlter + NbAlter;
        GameManager.SaveGame = true;

		// Only the first unearned threshold in this chain is checked. For example, 200000 gold
		// with achievement 0 unearned shows only achievement 0 on this commit.
		if (GameManager.GoldScore > 10000 && !AchievementManager.Achievements[0])
		{
			// If a level load is already counting down, it is pushed to 10 Update calls away.
			if(m_QuitMap != 0)
				m_QuitMap = 10;
			AchievementManager.ShowAchievement(0);
		}
		else if (GameManager.GoldScore > 100000 && !AchievementManager.Achievements[1])
		{
			if (m_QuitMap != 0)
				m_QuitMap = 10;
			AchievementManager.ShowAchievement(1);
		}
		else if (GameManager.GoldScore > 1000000 && !AchievementManager.Achievements[2])
		{
			if (m_QuitMap != 0)
				m_QuitMap = 10;
			AchievementManager.ShowAchievement(2);
		}


	}

	public void GoToNextLevel()
	{
		// A pending load ignores further clicks. m_QuitMap is set before StopCounting, so an
		// achievement raised during the commit can stretch the countdown to 10.
		if(LvlManager && m_QuitMap == 0)
		{
			m_QuitMap = 1;
			StopCounting();
			m_GoToWorld = false;
			SoundManager.SPlayAudioClip("Button_Clicked", 1, false, 10);
        }
    }

	public void GoToWordMap()
	{
		if(LvlManager && m_QuitMap == 0)
		{
			m_QuitMap = 1;
			StopCounting();
			m_GoToWorld = true;
			SoundManager.SPlayAudioClip("Button_Clicked", 1, false, 10);
        }
    }

	private void OnDestroy()
	{
		// Leaving the scene before the bonus animation ends still commits progress and totals.
		if(m_UpdateBonus)
		{
			UnlockNewLevel();
		}
	}
}

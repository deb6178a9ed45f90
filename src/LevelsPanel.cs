/*
 * Shows and hides the level-select panel for one island behind a black Background overlay.
 * ShowLevels and HideLevels record the target state and start a fade to black. At full black,
 * FadeOut switches the level buttons and the menu button, then chains into FadeIn, which clears
 * the overlay and deactivates the panel if it is being hidden. LoadCorrespandingLevel turns a
 * button index into a global level number and loads "Map 1".
 */
using UnityEngine.UI;
using UnityEngine;

public class LevelsPanel : MonoBehaviour {
	public float speed = 4;
	public GameObject[] Levels = new GameObject[10];
	public GameObject MenuBtn;
	public LevelManager LevelLoader;
	public Image Background;
	public GameObject AllLevels;
	
	private bool m_ShowPanel = false;
	private bool startFadeIn = false;
	private bool startFadeOut = false;
	private Image m_Image;
	private float Timer = 0;
	
	private Island ProgressIsland;

    private PuzzleHandler PZ;

	// Use this for initialization
	void Awake () {
		m_Image = GetComponent<Image>();
		m_Image.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(startFadeIn)
			FadeIn();
		else if(startFadeOut)
			FadeOut();
	}
	
	/// <summary>
	/// Levels and the asker's Titles must each hold at least 10 entries. For island 2 at progress
	/// 23, buttons for levels 20–23 are enabled and 24–29 are disabled.
	/// </summary>
	public void ShowLevels(Island Asker, bool val) {
		m_ShowPanel = val;
		if (val) {
			gameObject.SetActive(true);
			// The panel content stays hidden until FadeOut reaches full black.
			m_Image.enabled = false;
			AllLevels.SetActive(false);
		}
		if (Asker != null) {
			ProgressIsland = Asker;
			int GameId = ProgressIsland.Id * 10;
			for (int i = 0; i < 10; i ++) {
				Button bt = Levels[i].GetComponent<Button>();
				if (bt) {
					Text BtTxt = bt.GetComponentInChildren<Text>();
					BtTxt.text = Asker.Titles[i];
				
					if (GameId + i <= GameManager.ProgressLevel) {
						bt.interactable = true;
					}
					else {
						bt.interactable = false;
					}
				}
			}
		}
		startFadeOut = true;
		Background.gameObject.SetActive(true);
	}
	
	public void HideLevels() {
		m_ShowPanel = false;
		startFadeOut = true;
		Background.gameObject.SetActive(true);
	}

	/// <summary>
	/// levelId is a button index from 0 to 9, so island 3, button 4 gives level 34. Nothing loads
	/// unless a PuzzleHandler exists and an island was set by an earlier ShowLevels call.
	/// </summary>
	public void LoadCorrespandingLevel(int levelId) {
        PZ = FindObjectOfType<PuzzleHandler>();
		if (PZ && ProgressIsland) {
			int GameId = ProgressIsland.Id * 10 + levelId;
			PZ.SetCurrentPuzzle(GameId);
            if (LevelLoader) {
				GameManager.CurrentLevel = GameId;
				LevelLoader.LoadLevel("Map 1", true);
			}
		}
	}
	
	private void FadeIn()
	{
		Timer += speed * Time.deltaTime;
		Color newCol = Color.black;
		if(Timer < 1)
		{
			newCol.a = 1 - Timer;
			Background.color = newCol;
		}
		else
		{
			startFadeIn = false;
			Timer = 0;
			newCol.a = 0;
			Background.color = newCol;
			if (!m_ShowPanel) {
				gameObject.SetActive(false);
			}
			Background.gameObject.SetActive(false);
		}
	}

	private void FadeOut()
	{
		Timer += speed * Time.deltaTime;
		Color newCol = Color.black;
		if(Timer < 1)
		{
			newCol.a = Timer;
			Background.color = newCol;
		}
		else
		{
			startFadeOut = false;
			// Reaching black starts the fade back, which always follows.
			startFadeIn = true;
			Timer = 0;
			newCol.a = 1;
			Background.color = newCol;
			if (m_ShowPanel) {
				m_Image.enabled = true;
				AllLevels.SetActive(true);
				// While the panel is shown, the overlay stops catching clicks; when the panel is
				// hidden, the overlay catches them again.
				Background.raycastTarget = false;
				MenuBtn.SetActive(false);
            }
			else {
				m_Image.enabled = false;
				AllLevels.SetActive(false);
				Background.raycastTarget = true;
				MenuBtn.SetActive(true);
			}
		}
	}
}

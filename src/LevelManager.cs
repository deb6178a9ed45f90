/*
 * Fades a persistent loading canvas and loads scenes asynchronously. Start finds the canvas named
 * LoadingCanvas, keeps it across scene loads and fades it in from black; with StartMap set, the
 * end of that fade loads "Initial Map". LoadLevel snapshots the GameManager counts into their tmp
 * fields, starts a fade to black, fades the sound and begins an async load with activation held
 * back. Update activates the new scene once the fade-out is done and LoadTimer has run out,
 * showing an interstitial first if one was requested.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour {
	public bool StartMap;

	private bool startFadeIn = true;
	private bool startFadeOut = false;
	/// <summary>
	/// Seconds counted down only while a load is pending and no fade-out is running.
	/// </summary>
	private float LoadTimer = 2;
	private float Timer = 0;
	private Image Background;
	private LoadingAnimation LAnim;
	private AsyncOperation ao;
	private string LevelName;
	[HideInInspector]
	public bool IsLoading;

	private bool showAds;

    private Canvas m_Canvas;
	// Use this for initialization
	void Start () {
        //Appel de l'objet fade
        startFadeIn = true;
		startFadeOut = false;
		Canvas[] canvases = FindObjectsOfType<Canvas>();
        
		foreach(Canvas c in canvases) {
			if (c.name.Equals("LoadingCanvas")) {
				m_Canvas = c;
				m_Canvas.gameObject.SetActive(true);
				DontDestroyOnLoad(m_Canvas.gameObject);
				Transform Child = m_Canvas.transform.FindChild("BlackBG");
				Background = Child.GetComponent<Image>();
				Transform CA = m_Canvas.transform.FindChild("LoadingAnimation");
				if (CA) {
					LAnim = CA.gameObject.GetComponent<LoadingAnimation>();
					if (!StartMap) {
						LAnim.SetShowing(false);
					}
				}
			}
		}
		// With no BlackBG image, Update skips both fades, so the StartMap load, which FadeIn
		// triggers, does not happen either.
		if (!Background) {
			startFadeIn = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Activation waits for the fade-out to finish, then for LoadTimer to reach zero.
		if (!startFadeOut && ao != null) {
			if (LoadTimer > 0) {
				LoadTimer -= Time.deltaTime;
			}
			else if (!ao.allowSceneActivation) {
				if (showAds) {
					AdsManager.Instance.ShowInterstitial ();
					showAds = false;
				}
				ao.allowSceneActivation = true;
			}
            
        }
        if (!Background) {
            return;
        }
		if(startFadeIn)
			FadeIn();
		else if(startFadeOut)
			FadeOut();
		
	}

    private void FadeIn()
	{
		// At 4 per second, alpha goes from 1 to 0 in about 0.25 s.
		Timer += 4 * Time.deltaTime;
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
			m_Canvas.gameObject.SetActive(false);
			if (StartMap) {
				StartMap = false;
				LoadLevel("Initial Map", false);
			}
		}
	}

	private void FadeOut()
	{
		Timer += 4 * Time.deltaTime;
		Color newCol = Color.black;
		if(Timer < 1)
		{
			newCol.a = Timer;
			Background.color = newCol;
		}
		else
		{
			// The loading animation appears only once the screen is fully black.
			LAnim.SetShowing(true);
			startFadeOut = false;
			Timer = 0;
			newCol.a = 1;
			Background.color = newCol;
		}
	}

	public void LoadLevelRunTime(string Level) {
		LoadLevel(Level, false);
	}

	public void LoadLevel(string Level, bool _showads = false) {
		GameManager.Phase = GameManager.GPhase.InGame;
		
		GameManager.tmpGoldScore = GameManager.GoldScore;
		GameManager.tmpNumberBomb1 = GameManager.NumberBomb1;
		GameManager.tmpNumberBomb5 = GameManager.NumberBomb5;
		GameManager.tmpNumberSwitch = GameManager.NumberSwitch;
		GameManager.tmpNumberAlter = GameManager.NumberAlter;

		showAds = _showads;

		//Appel de l'objet fade
		if (m_Canvas) {
			startFadeOut = true;
			m_Canvas.gameObject.SetActive(true);
		}

        //Lancement post FadeOut
        SoundManager.SStartFade(false);

        LevelName = Level;
        IsLoading = true;
        StartCoroutine(LoadNewLevelAsync());
	}
	
	public void LoadNextLevel(int lastLevel) {
		// Returns to "World Map" after level 49 or whenever CurrentLevel is a multiple of 10; for
		// example 20 goes to the map and 23 loads "Map 1" with an ad.
		if (lastLevel == 49 || GameManager.CurrentLevel % 10 == 0) {
			LoadLevel("World Map", false);
		}
		else {
			PuzzleHandler PZ = FindObjectOfType<PuzzleHandler>();
			if (PZ) {
				PZ.SetCurrentPuzzle(GameManager.CurrentLevel);
			}
			LoadLevel("Map 1", true);
		}
	}

	IEnumerator LoadNewLevelAsync()
	{
        ao = SceneManager.LoadSceneAsync(LevelName);
		// Unity holds a scene loaded this way short of activation until Update sets the flag back
		// to true.
		ao.allowSceneActivation = false;
        yield return ao;
    }
}

/*
 * Shows the clue word and its description and runs the paid hint flow. StartLoghz places one Text
 * per character, right to left, in a centred container and hides the odd-indexed letters; it also
 * starts Update widening the background back from half width. StartHint opens a hint pop-up, and
 * confirming it spends 500 gold to reveal one hidden letter. Short of gold, the not-enough pop-up
 * leads to a rewarded video, or to a no-internet pop-up when offline. Each pop-up is created on
 * first use and then reused.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

public class LoghzHandler : MonoBehaviour {

	BouleManager Manager;

	public GameObject TextLoghz;
	public Text Description;
	public float speed = 1.0f;
	public GameObject LoghzBG;
	public GameObject EmptyTextContainer;
	bool mLoghzStarted = false;

	public GameObject HintPopUpPrefab;
	public GameObject NoEnoughPopUpPrefab;
	public GameObject NoInternetPrefab;
	public GameObject SomeProblemPrefab;
	public Button HintButton;

	GameObject HintPopUp = null;
	GameObject NoEnoughPopUp = null;
	GameObject NoInternet = null;
	GameObject SomeProblem = null;

	private Text[] LgTexts;
	Vector2 BG_anchorMax;
	RectTransform BG_Rec;

	// Use this for initialization
	void Awake () {
	
		Manager = FindObjectOfType<BouleManager> ();
		BG_Rec = (RectTransform)LoghzBG.transform;
		// The full anchorMax is stored and its x halved, so the background starts at half width;
		// Update grows it back to the stored value.
		BG_anchorMax = BG_Rec.anchorMax;
		Vector2 v2 = BG_anchorMax;
		v2.x = v2.x * 0.5f;
		BG_Rec.anchorMax = v2;
	}
	
	// Update is called once per frame
	void Update () {
		if (mLoghzStarted)
		{
			Vector2 anchor = BG_Rec.anchorMax;
			anchor.x = anchor.x + (speed * Time.deltaTime);
			BG_Rec.anchorMax = anchor;

			// On reaching the stored width, the anchor is clamped to it and the animation stops.
			if (BG_Rec.anchorMax.x >= BG_anchorMax.x)
			{
				BG_Rec.anchorMax = BG_anchorMax;
				mLoghzStarted = false;
			}
		}
	}

	public void StartLoghz(string Lghz, string Desc)
	{
		mLoghzStarted = true;
		LoghzBG.SetActive (true);
		
		Description.text = ArabicFixer.Fix (Desc, false, false);

		SetPuzzledStr (Lghz);
	}

	public float TextUnitAnchor = 0.04f;
	string SetPuzzledStr(string lghz)
	{
		int nb = lghz.Length;
		LgTexts = new Text[nb];
		// The container is centred and is TextUnitAnchor wide per letter: 5 letters give 0.2, so
		// its anchors run from 0.4 to 0.6.
		float LeftAnchor = (1.0f - (TextUnitAnchor * nb)) * 0.5f;
		float RightAnchor = 1.0f - LeftAnchor;

		RectTransform rcont = (RectTransform)EmptyTextContainer.transform;
		Vector2 v2 = rcont.anchorMax;
		v2.x = RightAnchor;
		rcont.anchorMax = v2;
		v2 = rcont.anchorMin;
		v2.x = LeftAnchor;
		rcont.anchorMin = v2;

		int tmpInd = 1;
		int DeVise = 0;
		float DeviseWidth = 1.0f / nb;
		char[] BouleChars = new char[nb];
		
		for (int i = 0; i < nb; i++)
		{
			GameObject TextGO = Instantiate (TextLoghz
		                                  , transform.position, Quaternion.identity);
			TextGO.transform.SetParent (EmptyTextContainer.transform, false);
			LgTexts[i] = TextGO.GetComponentInChildren<Text> ();
			RectTransform rtra = (RectTransform)TextGO.transform;
			Vector2 anchorMax = rtra.anchorMax;
			Vector2 anchorMin = rtra.anchorMin;
			anchorMin.y = 0;
			anchorMax.y = 1.0f;

			/*Left and Right have been permutated because of Arabic Alphabet there is 
			 * no need to use ArabicFixer.Fix()*/

			anchorMax.x = 1.0f - (i * DeviseWidth);
			// Slots run from the right edge: with 5 letters, slot 0 spans 0.8 to 1.0 of the
			// container.
			anchorMin.x = 1.0f - ((i + 1) * DeviseWidth);


			rtra.anchorMax = anchorMax;
			rtra.offsetMax = Vector2.zero;
			rtra.anchorMin = anchorMin;
			rtra.offsetMin = Vector2.zero;

			
			// Every odd index is hidden, since DeVise never exceeds nb / 2 there; with 6 letters,
			// indices 1, 3 and 5 start hidden.
			if ( i == tmpInd && DeVise <= (nb / 2)) // Condition des caches
			{
				LgTexts[i].text = new string (lghz[i], 1);
				LgTexts[i].enabled = false;
				DeVise++;
				tmpInd += 2;
			}
			else 
			{
				LgTexts[i].text = new string (lghz[i], 1);
			}
		}

		return new string(BouleChars);
	}

	public void StartHint()
	{
		// Hints are only offered during the InGame phase.
		if (GameManager.Phase != GameManager.GPhase.InGame)
			return;
		if (HintPopUp == null)
		{
			HintPopUp = Instantiate (HintPopUpPrefab
			                       , transform.position, Quaternion.identity);

			// Pop-ups are placed beside this object under its parent; zero offsets then stretch
			// them to fill their anchors.
			HintPopUp.transform.SetParent(transform.parent, false);
		}
		if (HintPopUp != null)
		{
			RectTransform reHint = HintPopUp.transform as RectTransform;
			reHint.offsetMax = Vector2.zero;
			reHint.offsetMin = Vector2.zero;
			
			PopUp popUp = HintPopUp.GetComponent<PopUp>();
			popUp.Parent = gameObject;

			popUp.SetShowing();
		}
	}

	void StartNoEnoughPopUp()
	{
		if (NoEnoughPopUp == null)
		{
			NoEnoughPopUp = Instantiate (NoEnoughPopUpPrefab
			                             , transform.position, Quaternion.identity);
			
			NoEnoughPopUp.transform.SetParent(transform.parent, false);
		}
		if (NoEnoughPopUp != null)
		{
			RectTransform reHint = NoEnoughPopUp.transform as RectTransform;
			reHint.offsetMax = Vector2.zero;
			reHint.offsetMin = Vector2.zero;
			
			PopUp popUp = NoEnoughPopUp.GetComponent<PopUp>();
			popUp.Parent = gameObject;

			popUp.SetShowing();
		}
	}

	void ShowNoInternetPopUp()
	{
		if (NoInternet == null)
		{
			NoInternet = Instantiate (NoInternetPrefab
			                             , transform.position, Quaternion.identity);
			
			NoInternet.transform.SetParent(transform.parent, false);
		}
		if (NoInternet != null)
		{
			RectTransform reHint = NoInternet.transform as RectTransform;
			reHint.offsetMax = Vector2.zero;
			reHint.offsetMin = Vector2.zero;
			
			PopUp popUp = NoInternet.GetComponent<PopUp>();
			
			popUp.SetShowing();
		}
	}

	void ShowSomeProblemPopUp()
	{
		if (SomeProblem == null)
		{
			SomeProblem = Instantiate (SomeProblemPrefab
			                          , transform.position, Quaternion.identity);
			
			SomeProblem.transform.SetParent(transform.parent, false);

		}
		if (SomeProblem != null)
		{
			RectTransform reHint = SomeProblem.transform as RectTransform;
			reHint.offsetMax = Vector2.zero;
			reHint.offsetMin = Vector2.zero;
			
			PopUp popUp = SomeProblem.GetComponent<PopUp>();
			
			popUp.SetShowing();
		}
	}

	public void OnClickedPopUp(bool Confirm)
	{
		if ((HintPopUp != null) && HintPopUp.activeSelf)
		{	
			if (Confirm)
			{
				PopUp popUp = HintPopUp.GetComponent<PopUp>();
				popUp.SetShowing();
			
				// A hint costs 500 gold.
				if (GameManager.tmpGoldScore >= 500)
				{
					Manager.UpdateScore (-500, false);

					// nbText counts the letters hidden before the reveal, and only the first of
					// them is shown. When the count was 1, the last hidden letter is now visible,
					// so the hint button is disabled.
					int nbText = 0;
					for (int i = 0; i < LgTexts.Length; i++)
					{
						if (!LgTexts[i].enabled)
						{			
							if (nbText == 0)
							{
								LgTexts[i].enabled = true;
							}
							nbText++;
						}
					}

					if(nbText == 1)
						HintButton.interactable = false;
				}
				else
				{
					StartNoEnoughPopUp();
				}
			}
		}
		else if ((NoEnoughPopUp != null) && NoEnoughPopUp.activeSelf && Confirm)
		{
			PopUp popUp = NoEnoughPopUp.GetComponent<PopUp>();
			popUp.SetShowing();
			
			// With no network reachability, the no-internet pop-up replaces the rewarded video.
			if (!CheckInternet())
			{
				ShowNoInternetPopUp();
			}
			else
			{
				AdsManager.SShowRewardBasedVideo(gameObject);

			}
		}
	}
	
	bool CheckInternet()
	{
		// Only NotReachable counts as offline; carrier or local network reachability passes.
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;
		return true;
	}

	public void ShowAllHorouf()
	{
		// Reveals every hidden letter without charging gold.
		for (int i = 0; i < LgTexts.Length; i++)
		{
			if (!LgTexts[i].enabled)
			{
				LgTexts[i].enabled = true;
			}
		}
	}

	public void OnRewardedVideoResponse(int val)
	{
		// Response 0 grants 1000 gold, 1 shows the no-internet pop-up, and any other value shows
		// the generic problem pop-up.
		if (val == 0)
		{
			Manager.UpdateScore (1000, false);
		}
		else if (val == 1)
		{
			ShowNoInternetPopUp();
		}
		else
		{
			ShowSomeProblemPopUp();
		}
	}

}

/*
 * Drives one island on the world map, which covers levels Id*10 to Id*10+9 and counts as unlocked
 * once ProgressLevel/10 reaches Id. When the NewIsland flag is set, Start picks either the unlock
 * animation, for the island just reached, or the end-of-game popup, for island 4 once the game is
 * finished. After a five-frame wait, Update moves the player marker along AllPos in quadratic
 * Bezier segments. It then shows a popup, clears the NewIsland flag and requests a save. Clicks
 * open LevelsPanel for an unlocked island and the locked popup otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Facebook.Unity;


[RequireComponent(typeof(Image))]
public class Island : MonoBehaviour, IPointerClickHandler {
	public int Id;
	public LevelsPanel Levels;
	public GameObject PalyerIndice;
	public GameObject[] AllPos;
	public GameObject PopUpLocked;
	public GameObject PopUpFaceBook;
	public GameObject PopUpFaceBookEnd;
	public Button MenuButton;
	public string[] Titles;
	
	private int WaitFrames = 5;
	private int NbPos;
	private int CurPos;
	private bool PlayAnimDeblock;
	private bool FinishGame;
	private float BezierTimer;
	
	//Share Variables
	private static int ShareId = 6;
	
	// Use this for initialization
	void Start () {
		// With progress 23, 23/10 = 2, so islands 0, 1 and 2 count as unlocked.
		if (GameManager.ProgressLevel / 10 >= Id) {
			if (AllPos != null && AllPos.Length > 0) {
				NbPos = AllPos.Length;
				if (GameManager.FirstTime[GameManager.NewIsland]) {
					if (Id == 4 && GameManager.FirstTime[GameManager.GameFinished]) {
						PlayAnimDeblock = true;
						// ShareId is static and shared by every island, so the last island whose
						// Start assigns it decides what ShareOnFacebook sends; island 2 assigns 6
						// + 2 = 8.
						ShareId = 11;
						FinishGame = true;
					}
					else if (GameManager.ProgressLevel / 10 == Id) {
						GameManager.Phase = GameManager.GPhase.InAnim;
						PlayAnimDeblock = true;
						ShareId = 6 + Id;
						PalyerIndice.transform.position = AllPos[0].transform.position;
					}
					if (PlayAnimDeblock) {
						AchievementManager.ShowAchievement(ShareId);
						MenuButton.interactable = false;
					}
				}
				else
				if (Id + 1 > GameManager.ProgressLevel / 10) {
					// Given the unlock test above, this holds only for the island whose Id equals
					// ProgressLevel/10, so the marker rests at its last point.
					PalyerIndice.transform.position = AllPos[NbPos - 1].transform.position;
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Nothing runs for five frames; on the last waited frame an unlock animation starts music
		// clip 1.
		if (WaitFrames > 0) {
			WaitFrames --;
			if (WaitFrames <= 0) {
				if (PlayAnimDeblock && !FinishGame) {
                    SoundManager.SPlayMusicClip(1, true);
				}
			}
			return;
		}
		if (PlayAnimDeblock) {
			if (FinishGame) {
					PopUp PU = PopUpFaceBookEnd.GetComponent<PopUp>();
					PU.SetShowing();
					PlayAnimDeblock = false;
					GameManager.FirstTime[GameManager.NewIsland] = false;
					GameManager.SaveGame = true;
			}
			else if (NbPos > 0 && CurPos < NbPos - 2) {
				if (BezierTimer < 1) {
					BezierTimer += Time.deltaTime;
					if (BezierTimer >= 1) {
						BezierTimer = 1;
					}
					PalyerIndice.transform.position = GetBezierPos(BezierTimer, AllPos[CurPos].transform.position, AllPos[CurPos + 1].transform.position, AllPos[CurPos + 2].transform.position);
					// The timer was clamped to exactly 1 just above, so this equality test is
					// reliable.
					if (BezierTimer == 1) {
						BezierTimer = 0;
						CurPos += 2;
					}
				}
			}
			else {
				GameManager.Phase = GameManager.GPhase.InGame;
				PopUp PU = PopUpFaceBook.GetComponent<PopUp>();
				string txt = "بﺮﻌﻟا ةﺮﻳﺰﺟ";
				// The text shown depends on Id; islands 0 and 1 keep the first string.
				if (Id == 2) {
					txt = "تارﺎﻀﺤﻟا ةﺮﻳﺰﺟ";
				}
				else if (Id == 3) {
					txt = "مﻮﻠﻌﻟا ةﺮﻳﺰﺟ";
				}
				if (Id == 4) {
					txt = "ﺔﻓﺎﻘﺜﻟا ةﺮﻳﺰﺟ";
				}
				PU.ReplaceText (txt);
				PU.SetShowing ();
				PlayAnimDeblock = false;
				GameManager.FirstTime [GameManager.NewIsland] = false;
                SoundManager.SPlayMusicClip(0, true);
				GameManager.SaveGame = true;
			}
		}
		// The menu button is usable only in the InGame phase and is written only when its state
		// differs.
		if (MenuButton.interactable != (GameManager.Phase == GameManager.GPhase.InGame)) {
			MenuButton.interactable = (GameManager.Phase == GameManager.GPhase.InGame);
		}
	}
	
	void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
		if (GameManager.Phase == GameManager.GPhase.InGame) {
			if (GameManager.ProgressLevel / 10 >= Id && !PlayAnimDeblock) {
                SoundManager.SPlayAudioClip("Button_Clicked", 1);
                Levels.ShowLevels(this, true);
			}
			else {
				PopUp PU = PopUpLocked.GetComponent<PopUp>();
				PU.SetShowing();
			}
		}
	}

    private Vector3 GetBezierPos(float t, Vector3 P0, Vector3 P1, Vector3 P2)
    {
		// The curve passes through P0 at t = 0 and through P2 at t = 1; at t = 0.5 it is 0.25·P0 +
		// 0.5·P1 + 0.25·P2, so P1 bends the path without being reached.
		return (Mathf.Pow((1 - t),2) * P0 + 2 * t * (1 - t) * P1 + Mathf.Pow(t, 2) * P2);
    }

	public void ShareOnFacebook() {
		FBManager.ShareAchievement(ShareId);
	}
}

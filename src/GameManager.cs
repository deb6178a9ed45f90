/*
 * Holds game-wide state as static fields that other scripts read and write directly: the current
 * phase, gold, level progress, item counts and a row of flags. The first instance to run Start
 * becomes the persistent singleton. It loads saved values from PlayerPrefs, unpacks the flags from
 * one saved integer, and copies the counts into the tmp fields; any later copy destroys itself.
 * Saving is deferred: callers set SaveGame, and the next Update writes everything back and repacks
 * the flags. On quit or pause, while progress is below 49, reminder notifications are scheduled
 * under one ID, which start and resume cancel.
 */
using UnityEngine;
using NotificationId = System.Int32;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Island sets InAnim during its unlock animation and accepts clicks only in InGame;
	/// LevelManager.LoadLevel resets the phase to InGame.
	/// </summary>
	public enum GPhase {InGame, MovePower, MovePowerAll, InShope, InAnim, INMenu}
	public static GPhase Phase = GPhase.InGame;
	
	public static bool SaveGame = false;
	public static int GoldScore = 0;
	public static int tmpGoldScore = 0;
	public static int ProgressLevel = 0;
	public static int CurrentLevel = 0;

	/// <summary>
	/// These are indices into FirstTime, and each index is also the bit position used when the
	/// flags are packed into BoolSave, so renumbering them changes how existing saves are read.
	/// </summary>
	public const int NewIsland = 0;
	public const int FirstTuto = 1;
	public const int FirstBomb1 = 2;
	public const int FirstBomb5 = 3;
	public const int FirstSwitch = 4;
	public const int FirstAlter = 5;
	public const int FirstRock = 6;
	public const int FirstGlace = 7;
	public const int GameFinished = 8;
	public const int MusicOn = 9;
	public const int SoundOn = 10;
	/// <summary>
	/// Needs one entry per index constant above. These defaults only last until a BoolSave key
	/// exists, because Start then overwrites every entry from the saved bits.
	/// </summary>
	public static bool[] FirstTime = {false, false, false, false, false, false, false, false, false, true, true};
    
	public static int NumberBomb1 = 1;
	public static int NumberBomb5 = 1;
	public static int NumberSwitch = 1;
	public static int NumberAlter = 1;
	
	public static int tmpNumberBomb1 = 1;
	public static int tmpNumberBomb5 = 1;
	public static int tmpNumberSwitch = 1;
	public static int tmpNumberAlter = 1;
	
	//SaveID
	private static int BoolSave = 0;

	//Singleton
	private static GameManager Instance = null;
	
	// Use this for initialization
	void Start () {
		if (Instance != null)        // if Instance already exists and it's not this:
        {
			Destroy(gameObject); // then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.
		} else {
			Instance = this;
			DontDestroyOnLoad(gameObject);
			
			// Gold, progress and BoolSave are taken from storage only when positive, and item
			// counts only when zero or more; otherwise the field defaults stay.
			if (PlayerPrefs.HasKey("GoldScore")) {
				int StockScore = PlayerPrefs.GetInt("GoldScore");
				if (StockScore > 0) {
					GoldScore = StockScore;
				}
			}
			if (PlayerPrefs.HasKey("ProgressLevel")) {
				int StockLevel = PlayerPrefs.GetInt("ProgressLevel");
				if (StockLevel > 0) {
					ProgressLevel = StockLevel;
				}
			}
			if (PlayerPrefs.HasKey("NumberBomb1")) {
				int StockBomb1 = PlayerPrefs.GetInt("NumberBomb1");
				if (StockBomb1 >= 0) {
					NumberBomb1 = StockBomb1;
				}
			}
			if (PlayerPrefs.HasKey("NumberBomb5")) {
				int StockBomb5 = PlayerPrefs.GetInt("NumberBomb5");
				if (StockBomb5 >= 0) {
					NumberBomb5 = StockBomb5;
				}
			}
			if (PlayerPrefs.HasKey("NumberSwitch")) {
				int StockNumberSwitch = PlayerPrefs.GetInt("NumberSwitch");
				if (StockNumberSwitch >= 0) {
					NumberSwitch = StockNumberSwitch;
				}
			}
			if (PlayerPrefs.HasKey("NumberAlter")) {
				int StockNumberAlter = PlayerPrefs.GetInt("NumberAlter");
				if (StockNumberAlter >= 0) {
					NumberAlter = StockNumberAlter;
				}
			}
			if (PlayerPrefs.HasKey("BoolSave")) {
				int StockBoolSave = PlayerPrefs.GetInt("BoolSave");
				if (StockBoolSave > 0) {
					BoolSave = StockBoolSave;
				}
			}
			
			int tmpInt = 1;
			// Runs only when BoolSave was saved, so a first launch keeps the array defaults; a
			// stored 1536 leaves only indices 9 and 10 true.
			for (int i = 0; i < FirstTime.Length; i ++) {
				tmpInt = 1 << i;
				if (PlayerPrefs.HasKey("BoolSave")) {
					FirstTime[i] = (BoolSave & tmpInt) != 0;
				}
			}
			
			tmpGoldScore = GoldScore;
			tmpNumberBomb1 = NumberBomb1;
			tmpNumberBomb5 = NumberBomb5;
			tmpNumberSwitch = NumberSwitch;
			tmpNumberAlter = NumberAlter;

            // Clears reminders that were scheduled when the app was last quit or paused.
            LocalNotification.CancelNotification(AlarmID);
        }
	}
	
	// Update is called once per frame
	void Update () {
		if (SaveGame) {
			SaveGame = false;
			PlayerPrefs.SetInt("GoldScore", GoldScore);
			PlayerPrefs.SetInt("ProgressLevel", ProgressLevel);
			PlayerPrefs.SetInt("NumberBomb1", NumberBomb1);
			PlayerPrefs.SetInt("NumberBomb5", NumberBomb5);
			PlayerPrefs.SetInt("NumberSwitch", NumberSwitch);
			PlayerPrefs.SetInt("NumberAlter", NumberAlter);
			
			// Rebuilt from zero so that flags cleared since the last save do not keep their old
			// bits.
			BoolSave = 0;
			int tmpInt = 1;
			for (int i = 0; i < FirstTime.Length; i ++) {
				tmpInt = 1 << i;
				if (FirstTime[i]) {
					BoolSave |= tmpInt;
				}
			}
			PlayerPrefs.SetInt("BoolSave", BoolSave);
		}
	}
	
	/// <summary>
	/// Progress only ever rises. Any level above 49 marks the game finished and is clamped: a
	/// request for 50 at progress 49 sets the flag and leaves progress at 49, while a request for
	/// 30 at progress 35 changes nothing.
	/// </summary>
	public static void SetProgressLevel(int levelId) {
		if (ProgressLevel < levelId) {
			if (levelId > 49) {
				FirstTime[GameFinished] = true;
				levelId = 49;         //limit to last level number for now
			}
			ProgressLevel = levelId;
		}
	}

    /// <summary>
    /// All three reminders and both cancel calls share this single ID.
    /// </summary>
    private const NotificationId AlarmID = 1;

    void OnApplicationQuit()
    {
        if (ProgressLevel < 49)
        {
            string text = ".لا يزال امامك الكثير من المستويات لحلها";
            // The delays are in seconds: 86400 (one day), 259200 (three days) and 604800 (seven
            // days).
            LocalNotification.SendNotification(AlarmID, 1 * 24 * 60 * 60, "كلمات متكسرة", text, new Color32(0xff, 0x44, 0x44, 255));
            LocalNotification.SendNotification(AlarmID, 3 * 24 * 60 * 60, "كلمات متكسرة", text, new Color32(0xff, 0x44, 0x44, 255));
            LocalNotification.SendNotification(AlarmID, 7 * 24 * 60 * 60, "كلمات متكسرة", text, new Color32(0xff, 0x44, 0x44, 255));
        }
    }

    /// <summary>
    /// Schedules the same reminders as on quit, here when the app is paused, and clears them as
    /// the start does when it comes back.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (!pauseStatus)
        {
            LocalNotification.CancelNotification(AlarmID);
        }
        else if (ProgressLevel < 49)
        {
            string text = ".لا يزال امامك الكثير من المستويات لحلها";
            LocalNotification.SendNotification(AlarmID, 1 * 24 * 60 * 60, "كلمات متكسرة", text, new Color32(0xff, 0x44, 0x44, 255));
            LocalNotification.SendNotification(AlarmID, 3 * 24 * 60 * 60, "كلمات متكسرة", text, new Color32(0xff, 0x44, 0x44, 255));
            LocalNotification.SendNotification(AlarmID, 7 * 24 * 60 * 60, "كلمات متكسرة", text, new Color32(0xff, 0x44, 0x44, 255));
        }
    }
}

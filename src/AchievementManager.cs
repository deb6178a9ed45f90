/*
 * Tracks 12 achievements, and separately 12 shared flags, each saved in PlayerPrefs as one int
 * bitmask, and shows a popup when an achievement is earned. The first instance's Start copies its
 * inspector prefab and strings into statics, loads both masks and expands them into the bool
 * arrays. The static methods rely on that Start having run.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour 
{
    static string[] S_AchiementStr = new string[12];
	static AchievementManager Instance = null;
	public string[] AchiementStr;

	public static bool[] Achievements = new bool[12];
	public static bool[] FBAchievements = new bool[12];
	public GameObject AchievementPrefab;
	static int BoolAchievements = 0;
	static int BoolFBAchievements = 0;
	static AchieveElement m_Achievement = null;
	static GameObject S_AchievementPrefab;

	void Start () 
	{
		// Only the first instance survives scene loads; any later copy destroys itself so the
		// statics stay as the first one set them.
		if (Instance != null) {
			Destroy (this.gameObject);
			return;
		} else {
			Instance = this;
			DontDestroyOnLoad (this.gameObject);
			S_AchievementPrefab = AchievementPrefab;
			S_AchiementStr = AchiementStr;
			if (PlayerPrefs.HasKey ("BoolAchievements")) {
				int BA = PlayerPrefs.GetInt ("BoolAchievements");
				if (BA > 0) {
					BoolAchievements = BA;
				}
			}
			if (PlayerPrefs.HasKey ("BoolFBAchievements")) {
				int BFBA = PlayerPrefs.GetInt ("BoolFBAchievements");
				if (BFBA > 0) {
					BoolFBAchievements = BFBA;
				}
			}

			// Bit i maps to entry i, so a saved mask of 5 (binary 101) marks entries 0 and 2 true.
			int mask = 1;
			for(int i = 0; i < 12; i++)
			{
				if((BoolAchievements & mask) != 0)
				{
					Achievements [i] = true;
				} else 
				{
					Achievements [i] = false;
				}
				mask <<= 1;
			}
			mask = 1;
			for(int i = 0; i < 12; i++)
			{
				if((BoolFBAchievements & mask) != 0)
				{
					FBAchievements [i] = true;
				} else 
				{
					FBAchievements [i] = false;
				}
				mask <<= 1;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	/// <summary>
	/// Id indexes the 12-entry arrays and picks the bit, so Id 3 ORs in 8; the mask is saved right
	/// away, before the popup is shown.
	/// </summary>
	public static void ShowAchievement(int Id)
	{
		Achievements[Id] = true;
		int mask = 1;
		mask <<= Id;
		BoolAchievements |= mask;
		PlayerPrefs.SetInt ("BoolAchievements", BoolAchievements);
		CreatGraphic (Id);
	}

	/// <summary>
	/// Uses the same bit scheme as ShowAchievement for the shared set, but shows nothing.
	/// </summary>
	public static void ShareAchievement(int Id)
	{
		FBAchievements[Id] = true;
		int mask = 1;
		mask <<= Id;
		BoolFBAchievements |= mask;
		PlayerPrefs.SetInt ("BoolFBAchievements", BoolFBAchievements);
	}

	/// <summary>
	/// Builds the popup once from the prefab, keeps it across scenes, and caches the AchieveElement
	/// on its first child for reuse.
	/// </summary>
	static void CreatGraphic(int Id)
	{
		if(m_Achievement == null)
		{
			GameObject asObj =Instantiate(S_AchievementPrefab, Vector3.zero, Quaternion.identity);
			Transform t = asObj.transform.GetChild (0);
			DontDestroyOnLoad (asObj);
			if(t)
			{
				m_Achievement = t.gameObject.GetComponent<AchieveElement> ();
				m_Achievement.transform.SetAsLastSibling ();            
			}
		}
		if(m_Achievement)
		{
            RectTransform rt = m_Achievement.transform as RectTransform;
            // With a banner ad showing, the popup spans 82–92% of screen height instead of the top
            // 10%.
            if (AdsManager.IsBannerShown)
            {
                rt.anchorMin = new Vector2(0.2f, 0.82f);
                rt.anchorMax = new Vector2(0.8f, 0.92f);
            }
            else
            {
                rt.anchorMin = new Vector2(0.2f, 0.9f);
                rt.anchorMax = new Vector2(0.8f, 1f);
            }
            // Zero offsets make the rect fill exactly its anchor box.
            rt.sizeDelta = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
            m_Achievement.gameObject.SetActive(true);
			m_Achievement.SetText(S_AchiementStr[Id]);
		}
	}
}

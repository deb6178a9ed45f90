/*
 * Runs the power-up shop panel. It sells four items, with IDs 0 to 3 costing 100, 500, 1000 and
 * 10000 gold and unlocking at progress levels 1, 2, 4 and 6. With no BouleManager assigned it
 * works on GameManager's saved totals; otherwise purchases go through BouleManager and
 * PowerUpManager, and the labels show GameManager's temporary counts. BuyItem opens a locked,
 * confirm or not-enough pop-up, and OnClickedPopUp acts on whichever of the confirm, not-enough
 * and ad-offer pop-ups is active. Confirming not-enough leads to an ad offer, and
 * OnRewardedVideoResponse handles the video result. Each pop-up is instantiated once under this
 * panel and reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : SpringComponent
{
	public GameObject PopUpConfirmationPerfab;
	public GameObject PopUpNotEnoughPerfab;
	public GameObject PopUpLockedPrefab;
    public GameObject PopUpShowAdsPerfab;
    public GameObject NoInternetPrefab;
	public GameObject SomeProblemPrefab;
	/// <summary>
	/// A null Manager is how the panel tells it is in the main menu.
	/// </summary>
	public BouleManager Manager;
	public PowerUpManager PwrManager;
	public Text Golds;
	public Sprite Lock;
    public GameObject ShopBG;
	public Text[] TextPowerUps;
    public Button[] BuyPowerUpsBtns;
	

	private GameObject PopUpConfirmation;
	private GameObject PopUpNotEnough;
    private GameObject PopUpLocked;
    private GameObject PopUpShowAds;
    private GameObject NoInternet;
	private GameObject SomeProblem;

	private bool IsInMainMenu;
	/// <summary>
	/// Gold amount shown in Golds, adjusted alongside whichever gold total the current mode
	/// updates.
	/// </summary>
	private int LocaScore;
	/// <summary>
	/// Last selection from BuyItem, read back when the confirm pop-up is answered.
	/// </summary>
	private int ItemId = 0;
	private int ItemCost = 100;

	void Awake()
	{
		base.Awake();
		IsInMainMenu = Manager == null;

        // The nesting adds more locks at lower levels. At ProgressLevel 3 items 2 and 3 are
        // locked; at 0 all four are.
        if (GameManager.ProgressLevel < 6)
        {
            CreateLockIcone(3);
            if (GameManager.ProgressLevel < 4)
            {
                CreateLockIcone(2);
                if (GameManager.ProgressLevel < 2)
                {
                    CreateLockIcone(1);
                    if (GameManager.ProgressLevel < 1)
                    {
                        CreateLockIcone(0);
                    }
                }
            }
        }
    }

	void OnEnable()
	{
		base.OnEnable();
		if(IsInMainMenu)
		{
			LocaScore = GameManager.GoldScore;
			TextPowerUps[0].text = GameManager.NumberBomb1.ToString();
			TextPowerUps[1].text = GameManager.NumberBomb5.ToString();
			TextPowerUps[2].text = GameManager.NumberSwitch.ToString();
			TextPowerUps[3].text = GameManager.NumberAlter.ToString();
		}
		else
		{
			LocaScore = GameManager.tmpGoldScore;
			TextPowerUps[0].text = GameManager.tmpNumberBomb1.ToString();
			TextPowerUps[1].text = GameManager.tmpNumberBomb5.ToString();
			TextPowerUps[2].text = GameManager.tmpNumberSwitch.ToString();
			TextPowerUps[3].text = GameManager.tmpNumberAlter.ToString();
		}
		Golds.text = LocaScore.ToString();
		GameManager.Phase = GameManager.GPhase.InShope;
	}

	// Update is called once per frame
	void Update () 
	{
		base.Update();
    }

	public void BuyItem(int Id)
	{
        // Clicks are ignored outside the shop phase, for example after SetHiding has switched the
        // phase to InGame.
        if (GameManager.Phase != GameManager.GPhase.InShope)
        {
            return;
        }

        ItemId = Id;
		bool Locked = false;

		// An ID outside 0 to 3 keeps the previous ItemCost and is never treated as locked.
		if (ItemId == 0)
		{
			ItemCost = 100;
			if (GameManager.ProgressLevel < 1)
			{
				Locked = true;
			}
		}
		else if (ItemId == 1)
		{
			ItemCost = 500;
			if (GameManager.ProgressLevel < 2)
			{
				Locked = true;
			}
		}
		else if (ItemId == 2)
		{
			ItemCost = 1000;
			if (GameManager.ProgressLevel < 4)
			{
				Locked = true;
			}
		}
		else if (ItemId == 3)
		{
			ItemCost = 10000;
			if (GameManager.ProgressLevel < 6)
			{
				Locked = true;
			}
		}

        // The lock check comes before the price check, so a locked item never reaches the confirm
        // pop-up.
        if (Locked)
		{
			if (PopUpLocked == null)
			{
				PopUpLocked = Instantiate(PopUpLockedPrefab, transform.position, Quaternion.identity);
                PopUpLocked.transform.SetParent (transform, false);
			}

			if(PopUpLocked != null)
			{
                RectTransform Rect_Trans = PopUpLocked.transform as RectTransform;
                Rect_Trans.offsetMax = Vector2.zero;
                Rect_Trans.offsetMin = Vector2.zero;

                PopUp Pop = PopUpLocked.GetComponent<PopUp>();
				Pop.SetShowing();
			}
		}
		else if (ItemCost <= LocaScore)
		{
			if (PopUpConfirmation == null)
			{
				PopUpConfirmation = Instantiate(PopUpConfirmationPerfab, transform.position, Quaternion.identity);
                PopUpConfirmation.transform.SetParent(transform, false);
            }

			if(PopUpConfirmation != null)
			{
                RectTransform Rect_Trans = PopUpConfirmation.transform as RectTransform;
                Rect_Trans.offsetMax = Vector2.zero;
                Rect_Trans.offsetMin = Vector2.zero;

                PopUp Pop = PopUpConfirmation.GetComponent<PopUp>();
				Pop.Parent = gameObject;
				// The not-enough branch below passes the item cost the same way.
				Pop.ReplaceText (ItemCost.ToString ());
				Pop.SetShowing();
			}
		}
		else
		{
			if (PopUpNotEnough == null)
			{
				PopUpNotEnough = Instantiate(PopUpNotEnoughPerfab, transform.position, Quaternion.identity);
                PopUpNotEnough.transform.SetParent(transform, false);
            }

			if(PopUpNotEnough != null)
			{
                RectTransform Rect_Trans = PopUpNotEnough.transform as RectTransform;
                Rect_Trans.offsetMax = Vector2.zero;
                Rect_Trans.offsetMin = Vector2.zero;

                PopUp Pop = PopUpNotEnough.GetComponent<PopUp>();
				Pop.Parent = gameObject;
				Pop.ReplaceText (ItemCost.ToString ());
				Pop.SetShowing();
			}
		}
	}

	/// <summary>
	/// Dispatches by whichever pop-up is active; SetShowing on the open pop-up closes it
	/// before the purchase is applied.
	/// </summary>
	public void OnClickedPopUp(bool Confirm)
	{
		// The first active pop-up in this order is handled. Confirm false does nothing in every
		// branch.
		if(PopUpConfirmation != null && PopUpConfirmation.activeSelf)
		{
			if(Confirm)
			{
				PopUp Pop = PopUpConfirmation.GetComponent<PopUp>();
				Pop.SetShowing();
			
				// The local gold amount drops in both modes, so the Golds label matches either
				// total.
				LocaScore -= ItemCost;
				if(IsInMainMenu)
				{
					GameManager.GoldScore -= ItemCost;
					if(ItemId == 0)
					{
						GameManager.NumberBomb1++;
                        TextPowerUps[0].text = GameManager.NumberBomb1.ToString();
                    }
					else if(ItemId == 1)
					{
						GameManager.NumberBomb5++;
                        TextPowerUps[1].text = GameManager.NumberBomb5.ToString();
                    }
					else if(ItemId == 2)
					{
						GameManager.NumberSwitch++;
                        TextPowerUps[2].text = GameManager.NumberSwitch.ToString();
                    }
					else if(ItemId == 3)
					{
						GameManager.NumberAlter++;
                        TextPowerUps[3].text = GameManager.NumberAlter.ToString();
                    }

                    GameManager.SaveGame = true;
				}
				else
				{
					// In a level, gold and counts change through the managers, and the label then
					// reads GameManager's temporary counts.
					Manager.UpdateScore(-ItemCost, false);
					PwrManager.UpdatePowerNumber(ItemId, 1);

					if (ItemId == 0)
					{
						TextPowerUps[0].text = GameManager.tmpNumberBomb1.ToString();
					}
					else if (ItemId == 1)
					{
						TextPowerUps[1].text = GameManager.tmpNumberBomb5.ToString();
					}
					else if (ItemId == 2)
					{
						TextPowerUps[2].text = GameManager.tmpNumberSwitch.ToString();
					}
					else if (ItemId == 3)
					{
						TextPowerUps[3].text = GameManager.tmpNumberAlter.ToString();
					}
				}

				Golds.text = LocaScore.ToString();
            }
		}
		else if(PopUpNotEnough != null && PopUpNotEnough.activeSelf)
		{
			if(Confirm)
			{
				PopUp Pop = PopUpNotEnough.GetComponent<PopUp>();
				Pop.SetShowing();

                // Confirming the not-enough pop-up turns it into the rewarded-ad offer.
                AddGolds();
			}
		}
        else if(PopUpShowAds != null && PopUpShowAds.activeSelf)
        {
            if (Confirm)
            {
                PopUp Pop = PopUpShowAds.GetComponent<PopUp>();
                Pop.SetShowing();

                // A video is requested only while the device reports some network reachability.
                if(!CheckInternet())
                {
                    ShowNoInternetPopUp();
                }
                else
                {
                    AdsManager.SShowRewardBasedVideo(gameObject);
                }
            }
        }
	}

    /// <summary>
    /// Adds a Lock image over item row Id on ShopBG and disables that item's buy button and count
    /// label. Id 0 uses the default anchors, and IDs 1 to 3 replace them.
    /// </summary>
    private void CreateLockIcone(int Id)
    {
        GameObject Lock_Obj = new GameObject("LockIcon");
        Lock_Obj.transform.SetParent(ShopBG.transform, false);

        Image im = Lock_Obj.AddComponent<Image>();
        im.sprite = Lock;

        RectTransform lockRect = Lock_Obj.transform as RectTransform;
        Vector2 Min = new Vector2(0.1044819f, 0.7456803f);
        Vector2 Max = new Vector2(0.284f, 0.8482662f);

        BuyPowerUpsBtns[Id].interactable = false;
        TextPowerUps[Id].enabled = false;

        if (Id == 1)
        {
            Min = new Vector2(0.1055612f, 0.5614577f);
            Max = new Vector2(0.2854389f, 0.6636395f);
        }
        else if (Id == 2)
        {
            Min = new Vector2(0.09943885f, 0.3573606f);
            Max = new Vector2(0.2788058f, 0.4596803f);
        }
        else if (Id == 3)
        {
            Min = new Vector2(0.09943885f, 0.1752561f);
            Max = new Vector2(0.2788058f, 0.2776803f);
        }

        lockRect.anchorMin = Min;
        lockRect.anchorMax = Max;
        // A zero sizeDelta makes the icon exactly fill the anchor box.
        lockRect.sizeDelta = Vector2.zero;
    }

    public void AddGolds()
    {
        if (PopUpShowAds == null)
        {
            PopUpShowAds = Instantiate(PopUpShowAdsPerfab, transform.position, Quaternion.identity);
            PopUpShowAds.transform.SetParent(transform, false);
        }

        if (PopUpShowAds != null)
        {
            RectTransform Rect_Trans = PopUpShowAds.transform as RectTransform;
            Rect_Trans.offsetMax = Vector2.zero;
            Rect_Trans.offsetMin = Vector2.zero;

            PopUp Pop = PopUpShowAds.GetComponent<PopUp>();
            Pop.Parent = gameObject;
            Pop.SetShowing();
        }
    }

    private void ShowNoInternetPopUp()
    {
        if (NoInternet == null)
        {
            NoInternet = Instantiate(NoInternetPrefab, transform.position, Quaternion.identity);
            NoInternet.transform.SetParent(transform, false);
        }

        if (NoInternet != null)
        {
            RectTransform Rect_Trans = NoInternet.transform as RectTransform;
            Rect_Trans.offsetMax = Vector2.zero;
            Rect_Trans.offsetMin = Vector2.zero;

            PopUp Pop = NoInternet.GetComponent<PopUp>();
            Pop.SetShowing();
        }
    }

	private void ShowSomeProblemPopUp()
    {
        if (SomeProblem == null)
        {
            SomeProblem = Instantiate(SomeProblemPrefab, transform.position, Quaternion.identity);
            SomeProblem.transform.SetParent(transform, false);
        }

        if (SomeProblem != null)
        {
            RectTransform Rect_Trans = SomeProblem.transform as RectTransform;
            Rect_Trans.offsetMax = Vector2.zero;
            Rect_Trans.offsetMin = Vector2.zero;

            PopUp Pop = SomeProblem.GetComponent<PopUp>();
            Pop.SetShowing();
        }
    }

    private bool CheckInternet()
    {
        // Any reachability other than NotReachable counts as online.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }

    public void OnRewardedVideoResponse(int val)
    {
        // A value of 0 grants 1000 gold, 1 shows the no-internet pop-up, and any other value shows
        // the generic problem pop-up.
        if(val == 0)
        {
            LocaScore += 1000;
            // In the main menu the saved gold changes directly and a save is requested. In a level
            // it goes through BouleManager.
            if (IsInMainMenu)
            {
                GameManager.GoldScore += 1000;
                GameManager.SaveGame = true;
            }
            else
            {
                Manager.UpdateScore(1000, false);
            }

            Golds.text = LocaScore.ToString();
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

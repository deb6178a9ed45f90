/*
 * Animates the letters of a found word in two phases. StartSfx shows one Image and Text pair per
 * Boule at that ball's screen position. Update then moves the letters into a centred row half a
 * screen height above the start while scaling them from 0.5 to 1. After that it drops them back to
 * the starting height while fading them to alpha 0.25, and finally deactivates the object.
 * SfxFinished lets callers wait for the end of the second phase.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodWordSFX : MonoBehaviour {

	Text [] Texts;
	Image [] Images;
	Vector3 InitialPosition;
	Vector3 MiddlePosition;
	Vector3 InitialScale;
	bool ShowSFX1 = false;
	bool ShowSFX2 = false;
	bool startFromMiddle = true;
	int NbActifText;

	public float MoveSpeed = 1.2f;
	public float ScaleSpeed = 1.0f;
	public float FadeSpeed = 1.0f;

	float InterText = -1;
	float ScaleFact = 0.5f;
	float AlphaColor = 1.0f;

	void Awake()
	{
		Initialize ();
	}

	void Initialize()
	{
		// InterText of -1 marks the first call. Awake and every StartSfx call this, so position,
		// spacing and speed scaling are captured once and later calls only hide the children.
		if (InterText == -1)
		{
			
			InitialPosition = transform.position;
			MiddlePosition = InitialPosition;
			MiddlePosition.y += Screen.height * 0.5f;

			// Letter spacing is 8% of screen width, e.g. 80 pixels on a 1000-pixel-wide screen.
			InterText = Screen.width * 0.08f;

			Texts = GetComponentsInChildren <Text>();
			Images = GetComponentsInChildren <Image>();
			
			for (int i = 0; i < Images.Length; i++)
			{
				Images[i].gameObject.SetActive(false);
				Texts[i].gameObject.SetActive(false);
			}

			InitialScale = Images[0].transform.localScale;
			// MoveSpeed becomes pixels per second: 1.2 screen heights per second by default.
			MoveSpeed *= Screen.height;
		}
		else
		{	
			for (int i = 0; i < Images.Length; i++)
			{
				Images[i].gameObject.SetActive(false);
				Texts[i].gameObject.SetActive(false);
			}
		}
	}

	// Update is called once per frame
	void Update () {

		if (ShowSFX1)
		{
			ShowSFX1 = false;
			// li is the centre slot. With 3 letters li = 1 and the offsets are +1, 0 and -1
			// spacings, so letter 0 goes right; with 4 letters li = 2 and the offsets are 1.5,
			// 0.5, -0.5 and -1.5.
			int li = NbActifText / 2;
			if (ScaleFact < 1)
			{
				ShowSFX1 = true;
				ScaleFact += ScaleSpeed * Time.deltaTime;
				if (ScaleFact > 1)
					ScaleFact = 1.0f;
			}

			Vector3 LinePos = MiddlePosition;

			for (int i = 0; i < NbActifText; i++)
			{
				LinePos = MiddlePosition;
				if (startFromMiddle)
					LinePos.x += (li - i) * InterText;
				else
					LinePos.x += (li - 0.5f - i) * InterText;

				Images[i].transform.position = Vector3.MoveTowards(Images[i].transform.position, LinePos, MoveSpeed * Time.deltaTime);
				Images[i].transform.localScale = InitialScale * ScaleFact;

				// Phase 1 stays on while any letter has not reached its place in the row.
				if ((Images[i].transform.position - LinePos).magnitude > 0)
				{
					ShowSFX1 = true;
				}
			}

			if (!ShowSFX1)
				Debug.Log ("ShowSFX1 == 1");
				
		}
		else if (ShowSFX2)
		{
			// Phase two only starts once phase one has cleared ShowSFX1, even though StartSfx sets
			// both flags.
			ShowSFX2 = false;
			if (AlphaColor > 0.25f)
			{
				AlphaColor -= FadeSpeed * Time.deltaTime;
				if (AlphaColor < 0.25f)
					AlphaColor = 0.25f;
			}
			for (int i = 0; i < NbActifText; i++)
			{
				Vector3 LinePos = Images[i].transform.position;
				LinePos.y = InitialPosition.y;
				
				Images[i].transform.position = Vector3.MoveTowards (Images[i].transform.position, LinePos, MoveSpeed * Time.deltaTime);

				// A letter counts as arrived once it is within one frame's step of its target.
				if ((Images[i].transform.position - LinePos).magnitude > (MoveSpeed * Time.deltaTime))
				{	
					ShowSFX2 = true;
				}
				Color col = Images[i].color;
				col.a = AlphaColor;
				Images[i].color = col;

				col = Texts[i].color;
				col.a = AlphaColor;
				Texts[i].color = col;
			}

			if (!ShowSFX2)
			{
				for (int i = 0; i < NbActifText; i++)
					Images[i].gameObject.SetActive(false);
				gameObject.SetActive(false);
			}
		}
	}

	public void StartSfx(Boule[] _Boules)
	{
		gameObject.SetActive(true);

		Initialize();

		ScaleFact = 0.5f;
		AlphaColor = 1.0f;

		ShowSFX1 = true;
		ShowSFX2 = true;
		NbActifText = _Boules.Length;
		startFromMiddle = (NbActifText % 2) == 1;

		for (int i = 0; i < NbActifText; i++)
		{
			Images[i].gameObject.SetActive(true);
			Texts[i].gameObject.SetActive(true);
			Texts[i].text = _Boules[i].BouleChar;
			Vector3 UIPos = Camera.main.WorldToScreenPoint(_Boules[i].transform.position);
			Images[i].transform.position = UIPos;
			Images[i].transform.localScale = InitialScale * ScaleFact;
			Color col = Images[i].color;
			col.a = 1.0f;
			Images[i].color = col;

			col = Texts[i].color;
			col.a = 1.0f;
			Texts[i].color = col;
		}

		SoundManager.SPlayAudioClip ("Correct Answer", 10, false, 10);
	}

	public bool SfxFinished()
	{
		return !ShowSFX2 || !gameObject.activeSelf;
	}
}

/*
 * Moves a score label from a world point toward a reference object on screen, growing and fading
 * it in, then fading it out. SetInitPos places and fills the label, OnEnable aims it from wherever
 * it stands, and Update moves it; once it passes above the target it asks the manager to
 * synchronize the score and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreFX : MonoBehaviour
{
	public GameObject		RefScoreObject;
	private Text			m_Text;
	private BouleManager	m_Manager;

	public float DepSpeed = 200.0f;
	private float localSpeed = 1.0f;

	private float			FadeTimer;
	private Vector3			InitialScale;
	private bool			IsFadeIn = true;
	private Vector3			Direction;

	void Awake()
	{
		if (m_Text == null)
			m_Text = GetComponentInChildren<Text>();

		InitialScale = this.transform.localScale;

		// Scales speed to screen height relative to 600 px: on a 1200 px screen, 200 becomes 400.
		DepSpeed *= (Screen.height / 600.0f);
	}
	void OnEnable()
	{
		this.transform.localScale = InitialScale;
		FadeTimer = 0.0f;
		IsFadeIn = true;
		Direction = RefScoreObject.transform.position - this.transform.position;
		// Distance measured in half-screen-heights; because speed is multiplied by it, travel time
		// stays near H / (2 * DepSpeed) whatever the distance, unless the 0.4 floor in Update
		// applies.
		localSpeed = Direction.magnitude / (Screen.height * 0.5f);
		Direction.Normalize();
	}
	void Update()
	{
		float speed = Mathf.Max(DepSpeed * this.localSpeed, DepSpeed * 0.4f);
		this.transform.position += this.Direction * speed * Time.deltaTime;

		if (this.transform.position.y > RefScoreObject.transform.position.y )
		{
			if (m_Manager != null)
				m_Manager.SynchronizeScore();

			SoundManager.SPlayAudioClip("Coins_Dropping", 4, false, 10);
			this.gameObject.SetActive(false);

			return;
		}

		// Each fade phase lasts localSpeed seconds; the fade-out stops changing alpha once the
		// timer passes 0.75, leaving alpha at 0.25.
		FadeTimer += (1.0f / localSpeed) * Time.deltaTime;
		if (FadeTimer < 1.0f)
		{
			Color col = m_Text.color;
			if (IsFadeIn)
			{
				this.transform.localScale = ((1.0f + FadeTimer) * InitialScale);
				col.a = FadeTimer;
				m_Text.color = col;
			}
			else
			{
				if (FadeTimer < 0.75f)
				{
					col.a = 1.0f - FadeTimer;
					m_Text.color = col;
				}
			}
		}
		else if (IsFadeIn)
		{
			FadeTimer = 0.0f;
			IsFadeIn = false;
		}
	}
	public void SetInitPos(Vector3 Pos, int score, BouleManager _Manager)
	{
		if (m_Text == null)
			m_Text = GetComponentInChildren<Text>();

		if (m_Manager == null)
			m_Manager = _Manager;

		Vector3 screenPos = Camera.main.WorldToScreenPoint(Pos);
		this.transform.position = screenPos;
		m_Text.text = score.ToString();
	}
}

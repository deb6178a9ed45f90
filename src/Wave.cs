/*
 * Moves an image repeatedly from a start point by the distance to RefPos, growing it and fading it
 * in and then out, and can play a seagull sound at random intervals.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wave : MonoBehaviour {
	public GameObject RefPos;
	public float Speed = 5f;
	public float StartSize = 0.75f;
	public float Recul = 10;
	public float randomPlaySound = -5f;

	private UnityEngine.UI.Image m_Image;
	
	private Vector3 StartPos;
	private float MaxDist = 50;
	private float Dist = 0;
	private float Alpha = 0;
	private Vector3 InitialScale;
	private float ScaleSpeed = 1;
	// Use this for initialization
	void Start () {
		MaxDist = (RefPos.transform.position - transform.position).magnitude;
		// Recul is a multiple of that distance; the default 10 pushes the start back along
		// transform.right by ten times it.
		Recul = MaxDist * Recul;
		// For example, MaxDist 200, Speed 5 and a screen height of 1200 give 100/200·5 = 2.5, then
		// ×2 = 5 units per second.
		Speed = 100f / MaxDist * Speed;
		Speed *= (Screen.height / 600f);
	
		StartPos = transform.position;
		StartPos += transform.right * Recul;
		transform.position = StartPos;
		
		InitialScale = transform.localScale;
		
		// The scale grows linearly from StartSize at the start to the full initial scale at
		// MaxDist; the default 0.75 adds 0.25 over the trip.
		ScaleSpeed = (1 - StartSize) / MaxDist;

		m_Image = GetComponent<UnityEngine.UI.Image>();

		// A value of -5 turns the sound off; any other value is replaced by a random first delay
		// of 2 to 4 s.
		if (randomPlaySound != -5f) {
			randomPlaySound = Random.Range(2f, 4f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		Dist += Speed * Time.deltaTime;
		if (Dist < MaxDist) {
			transform.position = StartPos - transform.right * Dist;
			transform.localScale = (StartSize + Dist * ScaleSpeed) * InitialScale;
			// The image fades in over the first 75% of the trip and fades out over the rest, at 1
			// alpha per second.
			if (Dist < MaxDist * 0.75f) {
				if (Alpha < 1) {
					Alpha += 1 * Time.deltaTime;
					Color newCol = m_Image.color;
					newCol.a = Alpha;
					m_Image.color = newCol;
				}
			}
			else {
				if (Alpha > 0) {
					Alpha -= 1 * Time.deltaTime;
					Color newCol = m_Image.color;
					newCol.a = Alpha;
					m_Image.color = newCol;
				}
			}
		}
		else {
			// Alpha is not reset, so the next pass fades from whatever value it reached.
			Dist = 0;
			transform.position = StartPos;
			transform.localScale = InitialScale;
		}

		if (randomPlaySound != -5f) {
			randomPlaySound -= Time.deltaTime;
			if (randomPlaySound <= 0) {
                SoundManager.SPlayAudioClip("Seagulls", 1);
				// After the first sound, it repeats every 15 to 20 s.
				randomPlaySound = Random.Range(15f, 20f);
			}
		}
	}
}

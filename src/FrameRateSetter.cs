using UnityEngine;

public class FrameRateSetter : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		// Set in Awake so the cap applies before any Start or Update runs.
		Application.targetFrameRate = 60; // The rate you want
	}
}

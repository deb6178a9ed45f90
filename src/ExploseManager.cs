/*
 * Spawns the explosion prefab matching a colour name at the screen position of a world point, as a
 * child of this object; a name that matches none of the five colours spawns nothing.
 */
using UnityEngine;

public class ExploseManager : MonoBehaviour {


	public GameObject GOYellow;
	public GameObject GORed;
	public GameObject GOPurple;
	public GameObject GOPink;
	public GameObject GOBlue;

	void Start () {
	}
	
	void Update () {
	}

	public void Explose(Vector3 Pos, string color)
	{
		// World points become screen pixels because the spawned objects live under this UI
		// transform.
		Vector3 ScreenPos = Camera.main.WorldToScreenPoint(Pos);

		if (color == "yellow") {
			GameObject GO = Instantiate (GOYellow, ScreenPos, Quaternion.identity);
			// Parenting without keeping the world position applies the prefab's local values, so
			// the screen position is set again afterwards.
			GO.transform.SetParent(transform, false);
			GO.transform.position = ScreenPos;
		}
		else if (color == "red") {
			GameObject GO = Instantiate (GORed, ScreenPos, Quaternion.identity);
			GO.transform.SetParent(transform, false);
			GO.transform.position = ScreenPos;
		}
		else if (color == "purple") {
			GameObject GO = Instantiate (GOPurple, ScreenPos, Quaternion.identity);
			GO.transform.SetParent(transform, false);
			GO.transform.position = ScreenPos;
		}
		else if (color == "pink") {
			GameObject GO = Instantiate (GOPink, ScreenPos, Quaternion.identity);
			GO.transform.SetParent(transform, false);
			GO.transform.position = ScreenPos;
		}
		else if (color == "blue") {
			GameObject GO = Instantiate (GOBlue, ScreenPos, Quaternion.identity);
			GO.transform.SetParent(transform, false);
			GO.transform.position = ScreenPos;
		}
	}
}

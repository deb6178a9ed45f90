/*
 * Spawns line prefabs between pairs of points and keeps them in creation order, so they can be
 * removed last-first or all at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectionDrawer : MonoBehaviour
{
	public	GameObject			Line;

	private List<GameObject>	CreatedLines = new List<GameObject>(20);

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
	public void DrawLinesBetwen( Vector3 _Start, Vector3 _end )
	{
		Vector3 Pos = (_Start + _end) * 0.5f;
		Pos.z = 0.5f;

		Vector3 Vec =  (_end - _Start);
		// Turns the prefab's right axis onto the segment; zeroing the Y Euler angle keeps only the
		// X and Z rotation.
		Quaternion rotation = Quaternion.FromToRotation(transform.right, Vec.normalized);

		Vector3 Angle = rotation.eulerAngles;
		Angle.y = 0.0f;
		rotation.eulerAngles = Angle;

		GameObject go = Instantiate(Line, Pos, rotation);
		CreatedLines.Add(go);
	}
	public void removeLastLine()
	{
		if (CreatedLines.Count > 0)
		{
			Destroy(CreatedLines[CreatedLines.Count - 1]);
			CreatedLines.RemoveAt(CreatedLines.Count - 1);
		}
	}

	public void removeAllLines()
	{
		for (int i = 0; i < CreatedLines.Count; ++i)
			Destroy(CreatedLines[i]);

		CreatedLines.Clear();
	}
}

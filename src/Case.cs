/*
 * Grid cell that, on Start, reads its rocked, nulled, glaced and sentenced flags for its CaseId
 * from the scene's PuzzleHandler and sets its hit count. When the cell is blocked, it also spawns
 * an obstacle or glace prefab as a child. SetHited passes hits to that child's Obstacle and marks
 * the cell ready once the obstacle's count reaches zero.
 */
using UnityEngine;

public class Case : MonoBehaviour {

	public bool IsReady = true;
	public bool IsGlaced;
	public bool IsSentenced;
	public bool IsNull;
	public GameObject ObstaclePrefab;
	public GameObject GlacePrefab;
	public string GlacedHarf;
	public int CaseId;
	public int NbHit = 1;
	Obstacle ObstacleObj;
	PuzzleHandler PzHandler;

	// Use this for initialization
	void Start () {
		PzHandler = FindObjectOfType<PuzzleHandler> ();
		if (PzHandler != null) {
			IsReady = !PzHandler.IsCaseRockedByID (CaseId);
			IsNull = PzHandler.IsCaseNulledByID (CaseId);
			IsGlaced = PzHandler.IsCaseGalcedByID (CaseId);
			if(IsGlaced)
				GlacedHarf = PzHandler.GetCurrentGlacedHarfAtId ();
			IsSentenced = PzHandler.IsCaseStencedByID (CaseId);
		}
	
		// A null cell gets NbHit -1, which makes SetHited return at once, and its mesh is hidden.
		if (IsNull) {
			NbHit = -1;
			IsReady = false;
			MeshRenderer mRender = GetComponentInChildren <MeshRenderer>();
			if(mRender)
				mRender.enabled = false;
		}
		else {

			if (IsGlaced) {
				NbHit = 3;
				IsReady = false;
			}
			else
				NbHit = 2;

			if (!IsReady) {
				GameObject tmpObject = null;
				if (!IsGlaced) {
					tmpObject = Instantiate (ObstaclePrefab
			                         , transform.position, Quaternion.identity);
				}
				else {
					tmpObject = Instantiate (GlacePrefab
					                                 , transform.position, Quaternion.identity);
				}
				Vector3 pos = transform.position;
				// The spawned child sits 1.5 units lower on z than the cell.
				pos.z -= 1.5f;
				tmpObject.transform.position = pos;
				tmpObject.transform.SetParent(transform);
				ObstacleObj = tmpObject.GetComponent<Obstacle>();
				// The Obstacle starts with this cell's count: 3 when glaced, 2 otherwise.
				ObstacleObj.NbHit = NbHit;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetHited(int hit)
	{
		if (NbHit < 0)
			return;
		
		NbHit = ObstacleObj.SetHited (hit);
		if (ObstacleObj.NbHit <= 0)
		{
			IsReady = true;
		}
	}
}

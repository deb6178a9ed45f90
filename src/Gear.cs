using UnityEngine;

public class Gear : MonoBehaviour {

	public float Speed = 4;
	Vector3 Rot = Vector3.zero;
	// Use this for initialization
	void Start () {
		// Speed is read only once here, and the gear turns that many degrees per frame around z.
		Rot.z = Speed;
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Rot);	
	}
}

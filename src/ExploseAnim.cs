/*
 * Plays a UI explosion: each frame it grows the object's scale and lowers its image alpha, and it
 * destroys the object once the Animator's layer-0 state has played through.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExploseAnim : MonoBehaviour {

	Animator m_Animator;
	Image m_Image;

	public float Speed = 0.01f;
	public float AlphaSpeed = 0.01f;
	float ScaleFactor = 1.0f;
	float AlphaFactor = 1.0f;

	// Use this for initialization
	void Start () {
		m_Animator = GetComponent<Animator> ();
		m_Image = GetComponent<Image> ();
	}
	
	// Update is called once per frame
	void Update () {

		AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0); 
		if (stateInfo.normalizedTime >= 1.0f)
		{
			Destroy(this.gameObject);
		}
		else {
			ScaleFactor += Speed * Time.deltaTime;
			// The scale is multiplied by a rising factor every frame, so the growth compounds.
			transform.localScale *= ScaleFactor;

			AlphaFactor -= AlphaSpeed * Time.deltaTime;
			m_Image.color = new Color(1.0f, 1.0f, 1.0f, AlphaFactor);
		}
	}
}

using UnityEngine;
using ArabicSupport;

/// <summary>
/// A letter ball. The player's touch reaches it as the engine's mouse messages; while a power-up
/// is dragged, entering it hands it to the power-up.
/// </summary>
public class Boule : MonoBehaviour
{
	public TextMesh			HarfText;
	public MeshRenderer		Render;
	// One material per colour, in the order of Colors.
	public Material[]		Materials;

	[HideInInspector]
	public BouleManager		Manager;
	[HideInInspector]
	public string			BouleChar;
	[HideInInspector]
	public string			BouleColor;
	[HideInInspector]
	public bool				IsMoving;
	[HideInInspector]
	public int				LastBouleID = -1;
	[HideInInspector]
	public bool				IsBouleGlaced;

	// The colours that ExploseManager knows.
	static string[] Colors = {"yellow", "red", "purple", "pink", "blue"};

	private Vector3			Target;
	private Vector3			InitialScale;

	void Awake ()
	{
		int c = Random.Range(0, Colors.Length);
		BouleColor = Colors[c];
		if (c < Materials.Length)
			Render.material = Materials[c];
		InitialScale = transform.localScale;
	}

	void Update ()
	{
		if (IsMoving)
		{
			transform.position = Vector3.MoveTowards(transform.position, Target, Manager.Speed * Time.deltaTime);
			if ((transform.position - Target).magnitude < 0.001f)
				IsMoving = false;
		}
	}

	public void MoveTo(Vector3 pos)
	{
		Target = pos;
		IsMoving = true;
	}

	public void SetBoulChar(string harf)
	{
		BouleChar = harf;
		HarfText.text = ArabicFixer.Fix(harf, false, false);
	}

	public void SelectBoule(bool val)
	{
		transform.localScale = val ? InitialScale * 1.25f : InitialScale;
	}

	public void Explose(int hit)
	{
		Manager.ExploseBoule(this, hit);
	}

	public void ExploseAllNeighbors(int hit)
	{
		Manager.ExploseNeighbors(this, hit);
	}

	void OnMouseDown ()
	{
		Manager.BouleDown(this);
	}

	void OnMouseEnter ()
	{
		if (GameManager.Phase == GameManager.GPhase.MovePower || GameManager.Phase == GameManager.GPhase.MovePowerAll)
		{
			// A frozen ball takes no power-up.
			if (!IsBouleGlaced)
				Manager.PwrManager.BouleHited(this);
		}
		else
		{
			Manager.BouleEnter(this);
		}
	}

	void OnMouseUp ()
	{
		Manager.BouleUp();
	}
}

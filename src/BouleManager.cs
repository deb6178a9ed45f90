using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The level: one ball on every ready cell, the needed word laid on connected cells, the player's
/// swipe, the found words that burst, and the falling balls that refill the board.
/// </summary>
public class BouleManager : MonoBehaviour
{
	public GameObject		BoulePrefab;
	public PositionManager	PosManager;
	public SyntaxManager	SyntManager;
	public SelectionDrawer	Drawer;
	public ExploseManager	ExpManager;
	public ScoreFX			ScoreEffect;
	public GoodWordSFX		WordSFX;
	public RecapMenu		Recap;
	public PowerUpManager	PwrManager;
	public Text				GoldText;
	public float			Speed = 8.0f;
	public int				ScoreByHarf = 50;

	[HideInInspector]
	public Boule[]			AllBoules;

	private List<Boule>		Selected = new List<Boule>(20);
	private int[]			HoroufOccurence;
	private bool			RecapShown;

	void Start ()
	{
		PosManager.SetManager(this);
		SyntManager.SetManager(this);
		HoroufOccurence = new int[SyntaxManager.Horouf.Length];
		AllBoules = new Boule[PosManager.NbPosiotions];

		// The score effect was awoken with the scene; it stays hidden until a word is found.
		ScoreEffect.gameObject.SetActive(false);
		SynchronizeScore();

		for (int i = 0; i < AllBoules.Length; i++)
		{
			if (PosManager.PositionFree(i) && !PosManager.PositionSentenced(i))
				AllBoules[i] = CreateBoule(i, GetRandomHarf(), false);
		}
		// A frozen ball sits on each iced cell with the cell's letter, and cannot be chosen.
		foreach (Case c in PosManager.GlacedCases)
		{
			AllBoules[c.CaseId] = CreateBoule(c.CaseId, c.GlacedHarf, false);
			AllBoules[c.CaseId].IsBouleGlaced = true;
		}
		LayNeededWord();
	}

	void Update ()
	{
		if (AllBoules == null)
			return;

		if (!UpdateFalling() && Selected.Count == 0 && GameManager.Phase == GameManager.GPhase.InGame)
		{
			// Once the board is still, the needed word must be there to be found.
			string word = GetNeededWord();
			if (word != null && !IsWordOnBoard(word))
				LayNeededWord();
		}

		if (SyntManager.SyntaxFull && !RecapShown && WordSFX.SfxFinished())
		{
			RecapShown = true;
			Recap.gameObject.SetActive(true);
		}
	}

	Boule CreateBoule(int id, string harf, bool fromAbove)
	{
		GameObject go = Instantiate(BoulePrefab, PosManager.GetAvailablePos(id, fromAbove), Quaternion.identity);
		go.transform.SetParent(transform);
		Boule b = go.GetComponent<Boule>();
		b.Manager = this;
		b.SetBoulChar(harf);
		if (fromAbove)
			b.MoveTo(PosManager.GetAvailablePos(id, false));
		return b;
	}

	string GetRandomHarf()
	{
		// Letters of the words still to find come more often.
		int nb = SyntManager.UpdateHoroufOccurence(ref HoroufOccurence);
		int r = Random.Range(0, nb);
		for (int j = 0; j < HoroufOccurence.Length; j++)
		{
			r -= HoroufOccurence[j];
			if (r < 0)
				return SyntaxManager.Horouf[j];
		}
		return SyntaxManager.Horouf[0];
	}

	/// <summary>
	/// Moves balls down into the empty cells and drops new ones from above into the top row.
	/// Returns true while anything moves.
	/// </summary>
	bool UpdateFalling()
	{
		bool moving = false;
		for (int i = AllBoules.Length - 1; i >= 0; i--)
		{
			if (AllBoules[i] != null)
			{
				moving |= AllBoules[i].IsMoving;
				continue;
			}
			if (!PosManager.PositionFree(i) || PosManager.PositionSentenced(i))
				continue;

			int from = PosManager.GetPreferedId(i);
			if (from == -2)
			{
				AllBoules[i] = CreateBoule(i, GetRandomHarf(), true);
				moving = true;
			}
			else if (from >= 0)
			{
				Boule b = AllBoules[from];
				AllBoules[from] = null;
				AllBoules[i] = b;
				b.LastBouleID = from;
				b.MoveTo(PosManager.GetAvailablePos(i, false));
				moving = true;
			}
		}
		return moving;
	}

	string GetNeededWord()
	{
		for (int i = 0; i < SyntManager.Words.Length; i++)
		{
			if (SyntManager.Strings[i] != "Full")
				return SyntManager.Strings[i];
		}
		return null;
	}

	/// <summary>
	/// Gives the needed word's letters to balls on connected cells, letter by letter as the syntax
	/// manager asks for them; a path that runs into a dead end is tried again elsewhere.
	/// </summary>
	bool LayNeededWord()
	{
		Boule[] Board = AllBoules;
		for (int Try = 0; Try < 100; Try++)
		{
			// The path is chosen on an empty board, so that each cell is taken once.
			AllBoules = new Boule[Board.Length];
			List<int> Ids = new List<int>();
			List<string> Harfs = new List<string>();
			bool inFront = true;
			string curr = string.Empty;
			int harf = SyntManager.GetNeededString(curr, ref inFront);
			while (harf >= 0 && harf < 1000)
			{
				int last = Ids.Count == 0 ? -1 : (inFront ? Ids[Ids.Count - 1] : Ids[0]);
				int pos = PosManager.GetFirtsWordsPostionId(last);
				if (pos == -1 || Board[pos] == null || (last != -1 && !PosManager.IsPositionConnected(last, pos)))
					break;

				AllBoules[pos] = Board[pos];
				string h = SyntaxManager.Horouf[harf % 100];
				Ids.Insert(inFront ? Ids.Count : 0, pos);
				Harfs.Insert(inFront ? Harfs.Count : 0, h);
				curr = inFront ? curr + h : h + curr;
				if (harf >= 100)
				{
					AllBoules = Board;
					for (int i = 0; i < Ids.Count; i++)
						Board[Ids[i]].SetBoulChar(Harfs[i]);
					return true;
				}
				harf = SyntManager.GetNeededString(curr, ref inFront);
			}
		}
		AllBoules = Board;
		return false;
	}

	bool IsWordOnBoard(string word)
	{
		List<int> Path = new List<int>();
		for (int i = 0; i < AllBoules.Length; i++)
		{
			if (IsWordFrom(i, word, Path))
				return true;
		}
		return false;
	}

	bool IsWordFrom(int id, string word, List<int> Path)
	{
		Boule b = AllBoules[id];
		if (b == null || b.IsBouleGlaced || Path.Contains(id) || b.BouleChar != word[Path.Count].ToString())
			return false;
		if (Path.Count == word.Length - 1)
			return true;

		Path.Add(id);
		for (int i = 0; i < 8; i++)
		{
			int next = PosManager.PosExiste(id, i);
			if (next != -1 && PosManager.IsPositionConnected(id, next) && IsWordFrom(next, word, Path))
				return true;
		}
		Path.RemoveAt(Path.Count - 1);
		return false;
	}

	int GetBouleId(Boule b)
	{
		return System.Array.IndexOf(AllBoules, b);
	}

	// Called by : Boule, on the engine's mouse messages
	public void BouleDown(Boule b)
	{
		if (GameManager.Phase != GameManager.GPhase.InGame || b.IsBouleGlaced || b.IsMoving)
			return;

		ClearSelection();
		Selected.Add(b);
		b.SelectBoule(true);
	}

	public void BouleEnter(Boule b)
	{
		if (Selected.Count == 0 || b.IsBouleGlaced || b.IsMoving)
			return;

		Boule last = Selected[Selected.Count - 1];
		// Going back onto the ball before the last one undoes the last step.
		if (Selected.Count > 1 && Selected[Selected.Count - 2] == b)
		{
			last.SelectBoule(false);
			Selected.RemoveAt(Selected.Count - 1);
			Drawer.removeLastLine();
			return;
		}
		if (Selected.Contains(b) || !PosManager.IsPositionConnected(GetBouleId(last), GetBouleId(b)))
			return;

		Drawer.DrawLinesBetwen(last.transform.position, b.transform.position);
		Selected.Add(b);
		b.SelectBoule(true);
	}

	public void BouleUp()
	{
		if (Selected.Count == 0)
			return;

		string word = string.Empty;
		foreach (Boule b in Selected)
			word += b.BouleChar;

		Boule[] Found = Selected.ToArray();
		ClearSelection();
		if (SyntManager.TerminateWord(word))
		{
			int score = Found.Length * ScoreByHarf;
			ScoreEffect.gameObject.SetActive(false);
			ScoreEffect.SetInitPos(Found[Found.Length / 2].transform.position, score, this);
			ScoreEffect.gameObject.SetActive(true);
			UpdateScore(score, true);

			WordSFX.StartSfx(Found);
			foreach (Boule b in Found)
				b.Explose(1);
		}
		else if (!SyntManager.isStringInWords(word))
		{
			SoundManager.SPlayAudioClip("Wrong_Word", 2);
		}
	}

	void ClearSelection()
	{
		foreach (Boule b in Selected)
			b.SelectBoule(false);
		Selected.Clear();
		Drawer.removeAllLines();
	}

	/// <summary>
	/// Bursts a ball and hits the obstacles beside its cell.
	/// </summary>
	public void ExploseBoule(Boule b, int hit)
	{
		int id = GetBouleId(b);
		if (id == -1)
			return;

		AllBoules[id] = null;
		ExpManager.Explose(b.transform.position, b.BouleColor);
		PosManager.DestroyNearObstacle(id, hit);
		Destroy(b.gameObject);
		SoundManager.SPlayAudioClip("Boule_Explose", 3, true);
	}

	public void ExploseNeighbors(Boule b, int hit)
	{
		int id = GetBouleId(b);
		if (id == -1)
			return;

		for (int i = 0; i < 8; i++)
		{
			int other = PosManager.PosExiste(id, i);
			if (other != -1 && AllBoules[other] != null && !AllBoules[other].IsBouleGlaced)
				ExploseBoule(AllBoules[other], hit);
		}
		ExploseBoule(b, hit);
	}

	/// <summary>
	/// Changes tmpGoldScore; the gold text follows at once, or when the score effect arrives.
	/// </summary>
	public void UpdateScore(int val, bool withFX)
	{
		GameManager.tmpGoldScore += val;
		if (!withFX)
			SynchronizeScore();
	}

	public void SynchronizeScore()
	{
		GoldText.text = GameManager.tmpGoldScore.ToString();
	}

	// Called by : PositionManager, when the ice on a cell breaks and frees its ball
	public void SetHarfDeglaced(string harf)
	{
		if (SyntManager.isStringInWords(harf))
			SoundManager.SPlayAudioClip("Harf_Freed", 3);
	}
}

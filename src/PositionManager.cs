/*
 * Models the board as the child Case components, indexed in rows of LineCount cells, where
 * LineCount is MaxFirstIds + 1. Start caches each cell's x/y position and the glaced cells.
 * PosExiste turns a cell and a direction code into a ready neighbour index, and GetPreferedId,
 * IsPositionConnected and GetFirtsWordsPostionId combine it with the balls in Manager.AllBoules to
 * pick cells. DestroyNearObstacle hits the blocked neighbours of a cell, and SetReady and
 * SetStenced then update the glace and IsSentenced flags. SetManager has to be called before any
 * method that reads Manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionManager : MonoBehaviour {

	private Vector2[] AvailablePos;
	BouleManager Manager;
	Case [] cases;
	public float Inter = 1;
	int LineCount = 7;
	[HideInInspector]
	public int NbPosiotions;
	public int MaxFirstIds = 3;
	[HideInInspector]
	public List<Case> GlacedCases = new List<Case>(4);
	// Use this for initialization
	void Start () {

		cases = GetComponentsInChildren <Case> ();
		NbPosiotions = cases.Length;

		AvailablePos = new Vector2[NbPosiotions];

		for (int i = 0; i < NbPosiotions; i++)
		{
			Vector3 pos = cases[i].transform.position;
			if (cases[i].IsGlaced)
				GlacedCases.Add (cases[i]);
			AvailablePos[i] = new Vector2 (pos.x, pos.y);
		}

		// Rows hold MaxFirstIds + 1 cells, replacing the initial 7; with the default of 3, rows
		// are 4 wide.
		LineCount = MaxFirstIds + 1;
	}

	public bool IsAnyGlaced()
	{
		return GlacedCases.Count > 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Returns -2 for first-row indices, -1 when nothing qualifies, and otherwise a cell index:
	/// first the cell above, else a cell at index +1 or -1.
	/// </summary>
	public int GetPreferedId(int idx)
	{
		if (idx <= MaxFirstIds)
		{
			return -2;
		}

		int pos = PosExiste (idx, 0);
		if (pos != -1)
		{
			if (PositionSentenced (pos) || !PositionFree (pos))
				pos = -1;
		}

		// A free, unsentenced cell above that holds a resting ball wins; a moving ball there gives
		// -1.
		if (pos != -1)
		{
			if (Manager.AllBoules[pos] != null)
			{
				if (!Manager.AllBoules[pos].IsMoving)
				{
					return pos;
				}
				return -1;
			}
			else
			{
				if (pos <= MaxFirstIds)
				{
					return -1;
				}

				// With the cell above empty, the walk goes up the column past sentenced cells. A
				// free cell holding a ball, or a first-row cell, gives -1, and a blocked or
				// missing cell ends the walk.
				while (pos > MaxFirstIds)
				{
					pos = PosExiste(pos, 0);
					if (pos != -1 && PositionFree(pos) && !PositionSentenced(pos))
					{
						if (Manager.AllBoules[pos] != null || pos <= MaxFirstIds)
						{
							return -1;
						}
					}
				}
			}
		}
		
		// X1 and Y1 are the ready cells at index +1 and -1, and X2 and Y2 are the ones above them;
		// sentenced cells are dropped.
		int X1 = PosExiste(idx, 2);
		if (X1 != -1 && PositionSentenced (X1))
			X1 = -1;
		
		int X2 = PosExiste(idx, 1);
		if (X2 != -1 && PositionSentenced (X2))
			X2 = -1;
		
		int Y1 = PosExiste (idx, 6);
		if (Y1 != -1 && PositionSentenced (Y1))
			Y1 = -1;

		int Y2 = PosExiste(idx, 7);
		if (Y2 != -1 && PositionSentenced (Y2))
			Y2 = -1;

		// A side is taken when its cell and the one above both hold resting balls and the side
		// ball's LastBouleID differs from idx; the +1 side is tried first. A single side cell is
		// only considered when neither pair is complete.
		if ((X1 != -1 && X2 != -1) || (Y1 != -1 && Y2 != -1))
		{
			if (X1 != -1 && X2 != -1
			    && Manager.AllBoules[X1] != null && Manager.AllBoules[X2] != null
			    && !Manager.AllBoules[X1].IsMoving && !Manager.AllBoules[X2].IsMoving
			    && Manager.AllBoules[X1].LastBouleID != idx)
			{
				return X1;
			}
			else if (Y1 != -1 && Y2 != -1
			         && Manager.AllBoules[Y1] != null && Manager.AllBoules[Y2] != null
			         && !Manager.AllBoules[Y1].IsMoving && !Manager.AllBoules[Y2].IsMoving
			         && Manager.AllBoules[Y1].LastBouleID != idx)
			{
				return Y1;
			}
		}
		else if (X1 != -1 || Y1 != -1)
		{
			if (X1 != -1 
			    && Manager.AllBoules[X1] != null 
			    && !Manager.AllBoules[X1].IsMoving
			    && Manager.AllBoules[X1].LastBouleID != idx)
			{
				return X1;
			}
			else if (Y1 != -1
			         && Manager.AllBoules[Y1] != null 
			         && !Manager.AllBoules[Y1].IsMoving
			         && Manager.AllBoules[Y1].LastBouleID != idx)
			{
				return Y1;
			}
		}


		return -1;
	}

	public int PosExiste(int ind, int Decalage)
	{
		int newInd = ind;
		
		// Even direction codes are straight (0 up, 2 index +1, 4 down, 6 index -1), and odd codes
		// combine the two around them. For example, with rows of 4, cell 5 and code 1 give 5 - 4 +
		// 1 = 2.
		if (Decalage == 0 || Decalage == 1 || Decalage == 7)// vers le Haut
		{
			if (ind < LineCount)
				return -1;
			else
				newInd -= LineCount;
		}
		
		if (Decalage == 1 || Decalage == 2 || Decalage == 3)// vers la gauche
		{
			if (ind % LineCount == MaxFirstIds)
				return -1;
			else
				newInd ++;
		}
		
		if (Decalage == 3 || Decalage == 4 || Decalage == 5)// vers le bas
		{
			if (ind >= (NbPosiotions - LineCount))
				return -1;
			else
				newInd += LineCount;
		}
		
		if (Decalage == 5 || Decalage == 6 || Decalage == 7)// vers la droite
		{
			if (ind % LineCount == 0)
				return -1;
			else
				newInd --;
		}

		// Cells that are not ready count as missing.
		if (!cases[newInd].IsReady)
		{
			newInd = -1;
		}
		
		return newInd;
	}

	public void SetManager(BouleManager manager)
	{
		Manager = manager;
	}

	public Vector3 GetAvailablePos(int id, bool decaled)
	{
		Vector3 ret = new Vector3(AvailablePos[id].x
		           , AvailablePos[id].y, 0);
		
		if (decaled)
			ret.y += Inter;
		
		return ret;
	}

	public bool IsPositionConnected(int Id1, int Id2)
	{

		// Straight neighbours always connect. A diagonal one connects only when one of the two
		// straight cells beside it exists; for example, code 7 checks codes 6 and 0.
		for (int i = 0; i < 8; i++)
		{
			if (Id2 == PosExiste (Id1, i))
			{
				if ((i % 2) == 1)
				{
					int i1 = i - 1;
					int i2 = (i + 1) % 8;
					int p1 = PosExiste (Id1, i1);
					int p2 = PosExiste (Id1, i2);
					if ((p1 != -1) || (p2 != -1))
						return true;
					return false;
				}
				return true;
			}
		}
		return false;
	}
	
	public int GetFirtsWordsPostionId(int index)
	{
		// used in debug mode or when there is only one peoper word
		if (index == -1)
		{
			// Random.Range with ints excludes the upper bound. The scan then steps forward,
			// wrapping at the end, to the first ready, unsentenced cell.
			int idx = Random.Range (MaxFirstIds + 10
			                         , NbPosiotions - 21);
			
			while (!cases[idx].IsReady || cases[idx].IsSentenced)
			{
				idx = (idx + 1) % NbPosiotions;
			}
			
			return idx;
		}

		// A random start in 0..6 rotates the order in which the eight directions are tried; the
		// first existing neighbour without a ball and not sentenced is returned.
		int A = Random.Range (0, 7);
		for (int i = A; i < (A + 8); i++)
		{
			int j = i % 8;
			int k = PosExiste (index, j);
			if (k != -1 && Manager.AllBoules [k] == null && !cases [k].IsSentenced )
				return k;
		}
		
		return -1;
	}

	public bool PositionFree(int Idx)
	{
		if (cases[Idx].IsReady)
		{
			return true;
		}
		return false;
	}

	public bool PositionSentenced(int Idx)
	{
		if (cases[Idx].IsSentenced)
		{
			return true;
		}
		return false;
	}

	public void DestroyNearObstacle(int Idx, int hit)
	{
		for (int i = 0; i < 4; i++)
		{
			int otherIdx = -1;
			bool CheckForIsolation = false;
			// Top
			if (i == 0)
			{
				// Only the cell above is later checked for isolation; the other neighbours are
				// unsentenced whenever they become ready.
				CheckForIsolation = true;
				if (Idx >= LineCount)
					otherIdx = Idx - LineCount;
			}
			// right
			if (i == 1 && Idx%LineCount < MaxFirstIds)
			{
				otherIdx = Idx + 1;
			}
			// bot
			if (i == 2 && Idx < (NbPosiotions - LineCount))
			{
				otherIdx = Idx + LineCount;
			}
			// left
			if (i == 3 && Idx % LineCount > 0)
			{
				otherIdx = Idx - 1;
			}

			if (otherIdx != -1 && !cases [otherIdx].IsReady)
			{
				SetReady (otherIdx, CheckForIsolation, hit);
			}
		}
	}

	void SetReady(int Idx, bool CheckStence, int hit)
	{
		// The hit is applied first, and the rest runs only once the case has become ready.
		cases [Idx].SetHited (hit);

		if (!cases [Idx].IsReady)
			return;

		if (cases [Idx].IsGlaced)
		{
			cases [Idx].IsGlaced = false;
			GlacedCases.Remove (cases [Idx]);
			Manager.AllBoules[Idx].IsBouleGlaced = false;
			// A deglaced cell also clears the flag on its ball and reports that ball's character
			// to the manager.
			Manager.SetHarfDeglaced (Manager.AllBoules[Idx].BouleChar);
		}

		if (!CheckStence)
		{
			SetStenced (Idx, false);
			return;
		}

		int count = 0;

		for (int i = 0; i < 3; i++)
		{
			int otherIdx = -1;
			switch (i)
			{
			case 0:
				// Top
				if (Idx >= LineCount)
					otherIdx = Idx - LineCount;
				break;
			case 1:
				// right
				if (Idx%LineCount < MaxFirstIds)
				{
					otherIdx = Idx + 1;
				}
				break;
			case 2:
			{
				// left
				if (Idx % LineCount > 0)
				{
					otherIdx = Idx - 1;
				}
			}
				break;
			}

			if (otherIdx != -1 && cases [otherIdx].IsReady && !cases [otherIdx].IsSentenced )
			{
				count++;
			}
		}

		// The cell becomes sentenced when none of the cells above, at +1 or at -1 is ready and
		// unsentenced.
		if (count == 0)
		{
			SetStenced (Idx, true);
		}
		else
		{
			SetStenced (Idx, false);
		}
	}

	void SetStenced(int Idx, bool val)
	{
		cases[Idx].IsSentenced = val;

		if (!val)
		{
			for (int i = 0; i < 3; i++)
			{
				int otherIdx = -1;
				switch (i)
				{
				case 0: 
					// right
					if (Idx%LineCount < MaxFirstIds)
					{
						otherIdx = Idx + 1;
					}
					break;
				case 1:
					// bot
					if (Idx < (NbPosiotions - LineCount))
					{
						otherIdx = Idx + LineCount;
					}
					break;
				case 2:
					// left
					if (Idx % LineCount > 0)
					{
						otherIdx = Idx - 1;
					}
					break;
				}
				
				// Clearing spreads through sentenced ready cells at +1, below and at -1. Each cell
				// is cleared before the recursion, so no cell is visited twice.
				if (otherIdx != -1 
				    && cases [otherIdx].IsReady 
				    && cases [otherIdx].IsSentenced)
				{
					SetStenced (otherIdx, false);
				}
			}
		}
	}
}

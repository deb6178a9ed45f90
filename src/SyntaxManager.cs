/*
 * Tracks ten target words that the player builds letter by letter, reporting which letter extends
 * a partial string and marking words complete. Strings holds the words plus one extra entry, and a
 * finished word is replaced by the marker "Full", which the searches skip. Words display the first
 * ten entries, CText shows the next word, and LoghzBG starts when one word remains.
 */
using System.Text.RegularExpressions;
using ArabicSupport;
using UnityEngine.UI;
using UnityEngine;

public class SyntaxManager : MonoBehaviour
{
	public		string[]		Strings;
	public		Word[]			Words;
	public		Text			 CText;
	public		LoghzHandler	 LoghzBG;

	[HideInInspector]
	public		bool			SyntaxFull;

	private		BouleManager	Manager;
	private		PuzzleHandler	PzHandler;

	private		int				NbOfWords = 10;
	private		int				NbOfTerminedWords;
	private		int				CurrentNeededWordId;

	/// <summary>
	/// The index of a matching entry here is the letter id that GetNeededString returns.
	/// </summary>
	public static string[] Horouf = new string[]{
		"ع","ح","ق","ا", "ى", "ب", "د", "ض", "ظ","ذ", "ف", "غ", "ه","ء",
		"ئ", "ؤ", "ج", "ك", "خ", "ل", "م","ن", "ر", "ص", "ش","س",
		"ط","ث" ,"ت","ة","و", "ي","ز" };

	void Start ()
	{
		PzHandler = FindObjectOfType<PuzzleHandler>();

		// Fills entries 0 to 10 from the puzzle handler when one exists, otherwise keeps the
		// inspector values; only the first ten get a Word.
		for (int k = 0; k < NbOfWords + 1; ++k )
		{
			if (PzHandler)
				Strings[k] =  PzHandler.GetCurrentTextAt(k) ;

			if (k < NbOfWords)
			{
				// For these levels, chosen words get a space at a fixed index for display only;
				// Strings keeps the unspaced text used for matching.
				if (GameManager.CurrentLevel == 37)
				{
					if (k == 7 || k == 8)
					{
						string tmpS = Strings[k];
						if (k == 7)
							tmpS = tmpS.Insert(3, " ");
						else
							tmpS = tmpS.Insert(2, " ");
						Words[k].SetString(tmpS);
						continue;
					}
				}
				else if (GameManager.CurrentLevel == 35)
				{
					if (k == 6 || k == 7 || k == 8)
					{
						string tmpS = Strings[k];
						if (k == 6)
							tmpS = tmpS.Insert(6, " ");
						else if (k == 7)
							tmpS = tmpS.Insert(7, " ");
						else
							tmpS = tmpS.Insert(5, " ");
						Words[k].SetString(tmpS);
						continue;
					}
				}
				else if (GameManager.CurrentLevel == 31)
				{
					if (k == 7 || k == 8)
					{
						string tmpS = Strings[k];
						if (k == 7)
							tmpS = tmpS.Insert(5, " ");
						else
							tmpS = tmpS.Insert(3, " ");
						Words[k].SetString(tmpS);
						continue;
					}
				}
				else if (GameManager.CurrentLevel == 9)
				{
					if (k == 6 || k == 7)
					{
						string tmpS = Strings[k];
						tmpS = tmpS.Insert(3, " ");
						Words[k].SetString(tmpS);
						continue;
					}
				}

				Words[k].SetString(Strings[k]);
			}
		}
		CText.text = Words[0].MyString;
	}
	void Update ()
	{
	}
	public int GetIdOfStringInWords (string ch)
	{
		int retValue = -1;
		// Scans circularly from the current word: with CurrentNeededWordId 8 the order is 8, 9, 0
		// … 7. A word merely containing ch returns at once, while an exact match only records
		// 1000, so a later partial match still wins.
		for (int i = CurrentNeededWordId; i < CurrentNeededWordId + NbOfWords; ++i)
		{
			int _i = i % NbOfWords;
			if (Strings[_i] != "Full" && Strings[_i].Contains(ch))
			{
				if (Strings[_i] == ch )
					retValue = 1000;
				else
					return _i;
			}
		}
		if (retValue == -1)
			print("retvalue == -1 ch = " + ch);
		return retValue;
	}
	public bool isStringInWords(string ch)
	{
		for (int i = 0; i < NbOfWords; ++i)
		{
			if ( Strings [i] != "Full" && Strings[i].Contains(ch) )
				return true;
		}
		return false;
	}
	public bool TerminateWord(string w)
	{
		int CurrId = CurrentNeededWordId;
		if (Strings[CurrId] == "Full" && CurrId < NbOfWords - 1)
			CurrId ++;

		if (Strings[CurrId] != "Full" && Strings[CurrId] == w )
		{
			CurrentNeededWordId = CurrId;
			NbOfTerminedWords ++;
			Strings [CurrId] = "Full";
			Words[CurrId].SetTerminated();
			if (NbOfTerminedWords >= NbOfWords)
			{
				SyntaxFull = true;
				LoghzBG.ShowAllHorouf();
			}
			else if (NbOfTerminedWords == NbOfWords-1)
			{
				// With one word left, hands the entry at index 9 and the extra entry at index 10
				// to LoghzBG.
				LoghzBG.StartLoghz(Strings[NbOfWords-1], Strings[NbOfWords]);
			}
			else
			{
				CText.text = Words[NbOfTerminedWords].MyString;
			}
			return true;
		}
		return false;
	}
	public int GetHarfIndexByStrandChar(int strId, int CharID)
	{
		char neededChar = Strings[strId][CharID];
		for (int j = 0; j < Horouf.Length ; ++j)
		{
			// Only the first character of each table entry is compared; -1 means no entry matched.
			char hchar = Horouf[j][0];
			if (neededChar == hchar)
				return j;
		}
		return -1;
	}
	public int GetNeededString( string curr, ref bool inFront)
	{
		if (SyntaxFull)
			return -1;
			
		inFront = true;
		bool addStop = false;

		int NeededWordId = -1;
		int NeededCharId = -1;
		
		if (curr == string.Empty)// first harf to choose
		{
			CurrentNeededWordId = 0 ;
			int basics = CurrentNeededWordId;
			for (int i = basics; i < basics + NbOfWords; ++i )
			{
				int Me = i % NbOfWords;
				if (Strings[Me] != "Full")
				{
					CurrentNeededWordId = Me;
					NeededWordId = Me;
					break;
				}
			}

			int randNeededChoice = UnityEngine.Random.Range(0, 1);
			NeededCharId = randNeededChoice == 0 ? 0 : Strings[NeededWordId].Length - 1;
			
			return GetHarfIndexByStrandChar(NeededWordId, NeededCharId);
		}
		
		NeededWordId = GetIdOfStringInWords(curr);

		if (NeededWordId == 1000)
			return 1000;

		// If curr starts after the word's start, the letter before it is needed and inFront
		// becomes false; otherwise the letter after it. Adding 100 flags that this letter
		// completes the word: for word abcd and curr bcd, si is 1, the needed char is a, and a
		// plus bcd equals abcd.
		if (NeededWordId != -1)
		{
			int si = Strings[NeededWordId].IndexOf(curr);
			if (si > 0 ) 
			{
				inFront = false;
				NeededCharId = si - 1;
				if ((Strings[NeededWordId][NeededCharId]) +  curr == Strings[NeededWordId])
				{
					addStop = true;
				}
			}
			else
			{
				NeededCharId = curr.Length;
				if ( curr +  Strings[NeededWordId][NeededCharId] == Strings[NeededWordId] )
				{
				 	addStop = true;
				}
			}

			int retIndex = GetHarfIndexByStrandChar(NeededWordId, NeededCharId);
			

			if (addStop)
				return retIndex + 100;
			else
				return retIndex;
		}
		return -1;
	}

	public int UpdateHoroufOccurence(ref int[] tab)
	{
		int nb = 0;
		for (int j = 0; j < Horouf.Length; ++j)
		{
			// Each count starts at 1, then adds every occurrence in unfinished words; tab must
			// hold at least Horouf.Length entries, and the sum of all counts is returned.
			tab[j] = 1;
			for (int i = 0; i < NbOfWords; ++i)
			{
				if (Strings[i] != "Full" && Strings[i].Contains(Horouf[j]))
				{
					var matches = Regex.Matches(Strings[i], Horouf[j]);
					tab[j] += matches.Count;
				}
			}
			nb += tab[j];
		}
		return nb;
	}

	public void SetManager(BouleManager mng)
	{
		this.Manager = mng;
	}
}

/*
 * Keeps puzzle layout data across scene loads and answers per-case questions for the puzzle in
 * s_CurrentPuzzle. Start splits Datas into Count puzzles of NbWordPerSection texts each and
 * decodes the rock, null and stencil lists into one array per puzzle. The query methods then
 * search the current puzzle's array, while glace data is read straight from Datas by puzzle index.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleHandler : MonoBehaviour
{

    public PuzzleData Datas;

    int NbWordPerSection = 11;
    int Count;

    int[][] RockIds;    // Ids des cases rock
    int[][] NullIds;    // Ids des cases impossible a atteindre
    int[][] StencedIds; // Ids des textes affiches en majuscule seulement

    public string[] PuzzleNames;

    /// <summary>
    /// Static, so the chosen puzzle survives scene loads apart from this object.
    /// </summary>
    public static int s_CurrentPuzzle = 0;

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);

        // Integer division: 25 texts give 2 puzzles, and the last 3 texts are never used.
        Count = Datas.Textes.Length / NbWordPerSection;
        RockIds = new int[Count][];
        NullIds = new int[Count][];
        StencedIds = new int[Count][];

        // on initialise les ids des rocks
        int i = 0;
        // Each list is length-prefixed per puzzle: {2, 5, 9, 0, 3, 1, 4, 7} gives puzzle 0 ids 5
        // and 9, puzzle 1 none, and puzzle 2 ids 1, 4 and 7. The list needs a record for every one
        // of the Count puzzles.
        int j = 0;
        while (i < Count)
        {
            int NbR = Datas.CaseRockIds[j];
            RockIds[i] = new int[NbR];
            for (int c = 0; c < NbR; c++)
            {
                RockIds[i][c] = Datas.CaseRockIds[j + 1 + c];
            }
            i++;
            j += NbR + 1;
        }

        // on initialise les ids des cases indisponibles
        i = 0;
        j = 0;
        while (i < Count)
        {
            int NbR = Datas.CaseNullIds[j];
            NullIds[i] = new int[NbR];
            for (int c = 0; c < NbR; c++)
            {
                NullIds[i][c] = Datas.CaseNullIds[j + 1 + c];
            }
            i++;
            j += NbR + 1;
        }

        // on initialise les ids des cases STENCILS
        i = 0;
        j = 0;
        while (i < Count)
        {
            int NbR = Datas.CaseStencedIds[j];
            StencedIds[i] = new int[NbR];
            for (int c = 0; c < NbR; c++)
            {
                StencedIds[i][c] = Datas.CaseStencedIds[j + 1 + c];
            }
            i++;
            j += NbR + 1;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetCurrentPuzzle(int val)
    {
        s_CurrentPuzzle = val;
    }

    public string GetCurrentTextAt(int index)
    {
        // Puzzle 2, index 3 reads Textes[25].
        return Datas.Textes[s_CurrentPuzzle * NbWordPerSection + index];
    }

    public bool IsCaseRockedByID(int Id)
    {
        // A puzzle beyond the decoded ones, or one with no ids, answers false.
        if (s_CurrentPuzzle < RockIds.Length && RockIds[s_CurrentPuzzle].Length > 0)
        {
            for (int i = 0; i < RockIds[s_CurrentPuzzle].Length; i++)
            {
                if (Id == RockIds[s_CurrentPuzzle][i])
                    return true;
            }
        }
        return false;
    }

    public bool IsCaseNulledByID(int Id)
    {
        if (s_CurrentPuzzle < NullIds.Length && NullIds[s_CurrentPuzzle].Length > 0)
        {
            for (int i = 0; i < NullIds[s_CurrentPuzzle].Length; i++)
            {
                if (Id == NullIds[s_CurrentPuzzle][i])
                    return true;
            }
        }
        return false;
    }

    public bool IsCaseStencedByID(int Id)
    {
        if (s_CurrentPuzzle < StencedIds.Length && StencedIds[s_CurrentPuzzle].Length > 0)
        {
            for (int i = 0; i < StencedIds[s_CurrentPuzzle].Length; i++)
            {
                if (Id == StencedIds[s_CurrentPuzzle][i])
                    return true;
            }
        }
        return false;
    }

    public bool IsCaseGalcedByID(int Id)
    {
        // Only one glace case per puzzle: CaseGlaceIds and CaseGlaceHarfs are indexed directly by
        // puzzle.
        if (Datas.CaseGlaceIds[s_CurrentPuzzle] == Id)
            return true;

        return false;
    }

    public string GetCurrentGlacedHarfAtId()
    {
        return Datas.CaseGlaceHarfs[s_CurrentPuzzle];
    }
}

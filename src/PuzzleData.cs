/*
 * Asset holding each puzzle's texts and the case id lists PuzzleHandler reads.
 */
using UnityEngine;

public class PuzzleData : ScriptableObject
{
    public string[] Textes;
    public int[] CaseRockIds;
    public int[] CaseNullIds;
    public int[] CaseStencedIds;

    public int[] CaseGlaceIds;
    public string[] CaseGlaceHarfs;
}

/*
 * Queues at most one first-time help pop-up when the scene starts, then shows the puzzle name once
 * no help pop-up is visible. Start walks the GameManager.FirstTime flags in a fixed order and
 * stops at the first one that is unset. If the progress level allows it, Start marks that flag,
 * may show an achievement and stores the tutorial index. Update waits just over 0.1 s and calls
 * StartHelp, which fills the help prefab from MyTitles and MyTextAreas at that index. Only after
 * that does the puzzle name object get activated.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Indices into PopUp.TextsToHide of the help pop-up.
/// </summary>
public enum Text_Id {Title, Text}

public class PopUpManager : MonoBehaviour 
{
    public GameObject Tuto_Prefab;
    public GameObject PuzzleNameObj;
    /// <summary>
    /// MyTextAreas and MyTitles are read at the same tutoId (0 to 6 from Start), so they stay
    /// parallel and need entries up to index 6 for every tutorial that can trigger.
    /// </summary>
    [TextArea(2, 6)]
    public string[] MyTextAreas;
    public string[] MyTitles;

    /// <summary>
    /// Set only by Start, and cleared by Update once StartHelp has run.
    /// </summary>
    private bool CheckFirstTuto = false;
    /// <summary>
    /// One-shot flag: the puzzle name is activated at most once per scene.
    /// </summary>
    private bool ShowPuzzleName = true;
    private GameObject PopUpHelp_Instance;
    private float Timer = 0;
    private int tutoId = 0;

    // Use this for initialization
    void Start () 
    {
        // The else-if chain looks only at the first unset flag. If its level check fails, for
        // example FirstBomb1 unset at ProgressLevel 0, no tutorial is shown, and the flag stays
        // unset so the check repeats on the next Start.
        if(!GameManager.FirstTime[GameManager.FirstTuto])
        {
            // The flag is marked when the tutorial is queued, so each tutorial shows only once.
            CheckFirstTuto = true;
            GameManager.FirstTime[GameManager.FirstTuto] = true;
            tutoId = 0;
        }
        else if(!GameManager.FirstTime[GameManager.FirstBomb1])
        {
            // The thresholds 1, 2, 4 and 6 are the same progress levels at which Shop unlocks
            // items 0 to 3.
            if(GameManager.ProgressLevel >= 1)
            {
                if(!AchievementManager.Achievements[3])
                {
                    AchievementManager.ShowAchievement(3);
                }
                CheckFirstTuto = true;
                GameManager.FirstTime[GameManager.FirstBomb1] = true;
                tutoId = 1;
            }
        }
        else if(!GameManager.FirstTime[GameManager.FirstBomb5])
        {
            if(GameManager.ProgressLevel >= 2)
            {
                if(!AchievementManager.Achievements[4])
                {
                    AchievementManager.ShowAchievement(4);
                }
                CheckFirstTuto = true;
                GameManager.FirstTime[GameManager.FirstBomb5] = true;
                tutoId = 2;
            }
        }
        else if(!GameManager.FirstTime[GameManager.FirstSwitch])
        {
            if(GameManager.ProgressLevel >= 4)
            {
                if(!AchievementManager.Achievements[5])
                {
                    AchievementManager.ShowAchievement(5);
                }
                CheckFirstTuto = true;
                GameManager.FirstTime[GameManager.FirstSwitch] = true;
                tutoId = 3;
            }
        }
        else if(!GameManager.FirstTime[GameManager.FirstAlter])
        {
            if(GameManager.ProgressLevel >= 6)
            {
                if(!AchievementManager.Achievements[6])
                {
                    AchievementManager.ShowAchievement(6);
                }
                CheckFirstTuto = true;
                GameManager.FirstTime[GameManager.FirstAlter] = true;
                tutoId = 4;
            }
        }
        else if(!GameManager.FirstTime[GameManager.FirstRock])
        {
            if(GameManager.ProgressLevel >= 10)
            {
                CheckFirstTuto = true;
                GameManager.FirstTime[GameManager.FirstRock] = true;
                tutoId = 5;
            }
        }
        else if(!GameManager.FirstTime[GameManager.FirstGlace])
        {
            if(GameManager.ProgressLevel >= 20)
            {
                CheckFirstTuto = true;
                GameManager.FirstTime[GameManager.FirstGlace] = true;
                tutoId = 6;
            }
        }
    }
    
    // Update is called once per frame
    void Update () 
    {
        if(CheckFirstTuto)
        {
            // Timer only advances while a tutorial is queued, which delays the pop-up by just over
            // 0.1 s after the scene starts.
            Timer += Time.deltaTime;
            if(Timer > 0.1f)
            {
                CheckFirstTuto = false;
                StartHelp();
                // Resets the index, so a later direct call to StartHelp shows tutorial 0.
                tutoId = 0;
            }
        }
        else if(ShowPuzzleName)
        {
            // Because of the else-if, the name also waits out the 0.1 s delay and stays hidden
            // until the help instance is destroyed or deactivated.
            if(PopUpHelp_Instance == null || !PopUpHelp_Instance.activeSelf)
            {
                ShowPuzzleName = false;
                PuzzleNameObj.SetActive(true);
            }
        }
    }

    public void StartHelp()
    {
        // The help pop-up is created once under this transform and reused on later calls.
        if(PopUpHelp_Instance == null)
        {
            PopUpHelp_Instance = Instantiate(Tuto_Prefab, transform.position, Quaternion.identity);
            PopUpHelp_Instance.transform.SetParent(transform, false);
        }

        if(PopUpHelp_Instance != null)
        {
            RectTransform Rect_Trans = PopUpHelp_Instance.transform as RectTransform;
            // Zero offsets make the pop-up fill its anchor rectangle inside the parent.
            Rect_Trans.offsetMax = Vector2.zero;
            Rect_Trans.offsetMin = Vector2.zero;

            PopUp Pop = PopUpHelp_Instance.GetComponent<PopUp>();
            Pop.SetText(MyTitles[tutoId], (int)Text_Id.Title);
            Pop.SetText(MyTextAreas[tutoId], (int)Text_Id.Text);
            Pop.SetShowing();
        }
    }
}

/*
 * Refreshes an achievement panel each time it is enabled. The first twelve achievements are each
 * marked as unlocked or not, and a share button is usable only when its achievement is unlocked
 * and not yet shared. Sharing goes through FBManager, and the callback disables that id's button.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementMenu : SpringComponent {

    public Button[] FBButtons;
    public GameObject[] ValidationImages;

    void Awake ()
    {
        base.Awake();
    }

    void OnEnable()
    {
        base.OnEnable();
        // The count is fixed at 12, so FBButtons, ValidationImages and both AchievementManager
        // arrays need at least twelve entries.
        for(int i = 0; i < 12; ++i)
        {
            if(!AchievementManager.Achievements[i])
            {
                ValidationImages[i].SetActive(false);
                FBButtons[i].interactable = false;
            }
            else
            {
                ValidationImages[i].SetActive(true);
                FBButtons[i].interactable = !AchievementManager.FBAchievements[i];
            }
        }
    }

    void Update ()
    {
        base.Update();
	}

    public void ShareAchievement(int Id)
    {
        if(GameManager.Phase == GameManager.GPhase.InShope)
        {
            SoundManager.SPlayAudioClip("Button_Clicked");
            FBManager.ShareAchievement(Id);
        }
    }

    public void ShareAchievementCallBack(int Id)
    {
        FBButtons[Id].interactable = false;
    }


}

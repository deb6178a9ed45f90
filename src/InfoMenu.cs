/*
 * Pages through a set of text objects one at a time with next and previous buttons. Enabling
 * resets to the first page. Each move hides the current page, shows its neighbour and shows or
 * hides the buttons at either end.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoMenu : SpringComponent {

    public GameObject[] Texts;
    public GameObject BtnNext;
    public GameObject BtnPrev;

    int NbText;
    int textIndex;

    void Awake ()
    {
        base.Awake();
        // Texts needs at least one entry, since OnEnable shows Texts[0] without checking.
        NbText = Texts.Length;
    }

    void OnEnable()
    {
        base.OnEnable();
        for(int i = 0; i < NbText ; i ++)
        {
            Texts[i].SetActive(false);
        }
        Texts[0].SetActive(true);

        textIndex = 0;
        BtnNext.SetActive(true);
        BtnPrev.SetActive(false);
    }

    void Update ()
    {
        base.Update();
	}

    public void MoveNext()
    {
        // Stops at the last page. For example, with 3 texts index 2 returns here, and the step
        // that reaches index 2 also hides BtnNext.
        if(textIndex >= NbText - 1)
            return;

        Texts[textIndex].SetActive(false);
        textIndex++;
        Texts[textIndex].SetActive(true);

        BtnPrev.SetActive(true);
        if(textIndex >= NbText - 1)
        {
            BtnNext.SetActive(false);
        }

        SoundManager.SPlayAudioClip("Button_Clicked");
    }

    public void MoveBack()
    {
        if(textIndex <= 0)
            return;

        Texts[textIndex].SetActive(false);
        textIndex--;
        Texts[textIndex].SetActive(true);

        BtnNext.SetActive(true);
        if(textIndex <= 0)
        {
            BtnPrev.SetActive(false);
        }
        SoundManager.SPlayAudioClip("Button_Clicked");
    }
}

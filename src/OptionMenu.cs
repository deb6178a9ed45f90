/*
 * Options panel that polls FBManager.IsFBConnected each frame and sets its connect label and
 * invite button to match. It also provides button handlers for connect or disconnect, invite,
 * rating, music and sound toggles and quitting. Each handler returns early unless
 * GameManager.Phase is InShope. Rating first checks network reachability; with none, it shows a
 * pop-up created from a prefab on first use and reused afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionMenu : SpringComponent {

    public Button InviteFB;
    public Text ConnectFB;

    public GameObject NoInternetPrefab;

    /// <summary>
    /// ConnectStr is shown while not connected and DisConnectStr while connected.
    /// </summary>
    string ConnectStr = "لﻮﺧﺪﻟا ﻞﻴﺠﺴﺗ";
    string DisConnectStr = "جوﺮﺨﻟا ﻞﻴﺠﺴﺗ";

    GameObject PopUpNoInternet;

    /// <summary>
    /// Last seen connection flag; Update relabels only when FBManager's value differs from it.
    /// </summary>
    bool IsFBConnected;

    void Awake ()
    {
        base.Awake();
    }
    void OnEnable()
    {
        base.OnEnable();
        IsFBConnected = FBManager.IsFBConnected;
        if(IsFBConnected)
        {
            ConnectFB.text = DisConnectStr;
            // Invite is usable only while connected.
            InviteFB.interactable = true;
        }
        else
        {
            ConnectFB.text = ConnectStr;
            InviteFB.interactable = false;
        }


    }

    void Update ()
    {
        base.Update();
        if(IsFBConnected != FBManager.IsFBConnected)
        {
            IsFBConnected = FBManager.IsFBConnected;
            if(IsFBConnected)
            {
                ConnectFB.text = DisConnectStr;
                InviteFB.interactable = true;
            }
            else
            {
                ConnectFB.text = ConnectStr;
                InviteFB.interactable = false;
            }
        }
    }

    public void FBConnectDisConnect()
    {
        if(GameManager.Phase != GameManager.GPhase.InShope)
            return;
        if(FBManager.IsFBConnected)
        {
            FBManager.DisConnectFromFB();
        }
        else
        {
            FBManager.ConnectToFB();
        }
        // The click sound plays after either a connect or a disconnect request.
        SoundManager.SPlayAudioClip("Button_Clicked");
    }

    public void FBInvite()
    {
        if(GameManager.Phase != GameManager.GPhase.InShope)
            return;

        if(FBManager.IsFBConnected)
        {
            FBManager.SendInvitation();
        }
        // The click sound plays even when not connected and no invitation is sent.
        SoundManager.SPlayAudioClip("Button_Clicked");
    }
    
    public void RateGame()
    {
        if(GameManager.Phase != GameManager.GPhase.InShope)
            return;
        if(!CheckInternet())
        {
            ShowNoInternetPopUp();
        }
        else
        {
			// Opens the store page through Application.OpenURL when some network is reachable.
			Application.OpenURL("market://details?id=com.ElriTia.WordCrushAR");
        }
        SoundManager.SPlayAudioClip("Button_Clicked");

    }

    public void ToggleMusic()
    {
        if(GameManager.Phase != GameManager.GPhase.InShope)
            return;
        SoundManager.S_ToggleMusic();
    }

    public void ToggleSound()
    {
        if(GameManager.Phase != GameManager.GPhase.InShope)
            return;
        SoundManager.S_ToggleSound();
    }

    public void ExitGame()
    {
        if(GameManager.Phase != GameManager.GPhase.InShope)
            return;
        SoundManager.SPlayAudioClip("Button_Clicked");
        Application.Quit();
    }



    void ShowNoInternetPopUp()
    {
        if(PopUpNoInternet == null)
        {
            
            // Created on first use and parented to this panel with worldPositionStays false, so it
            // takes local layout; later calls reuse the same instance.
            PopUpNoInternet =Instantiate(NoInternetPrefab, transform.position,Quaternion.identity);
            PopUpNoInternet.transform.SetParent(transform, false);


            
        }
        if(PopUpNoInternet != null)
        {
            RectTransform rt  = PopUpNoInternet.transform as RectTransform;
            // Zero offsets make the pop-up's rectangle match its anchor rectangle within the
            // panel.
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
            PopUp p = PopUpNoInternet.GetComponent<PopUp>();
            // On a hidden pop-up, SetShowing activates it and starts its opening animation; on an
            // already visible one it closes it instead.
            p.SetShowing();
        }
    }


    /// <summary>
    /// Only NotReachable counts as offline; carrier or local network reachability both return true.
    /// </summary>
    bool CheckInternet()
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }


}

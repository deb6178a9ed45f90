/*
 * Switches one button between a connect label and an invite label to match
 * FBManager.IsFBConnected. Start sets the labels, and Update polls the flag and relabels only when
 * it changes. A click sends an invitation when connected or starts a connection otherwise, and
 * only during the InGame phase.
 */
using UnityEngine;

public class FBButton : MonoBehaviour {


    public GameObject m_TextConnect;
    public GameObject m_TextInvite;

    /// <summary>
    /// Cached copy of the connection flag, so that Update touches the labels only when FBManager's
    /// value differs.
    /// </summary>
    bool IsFBConnected;


    void Start () {

        IsFBConnected = FBManager.IsFBConnected;
        if(IsFBConnected)
        {
            m_TextConnect.SetActive(false);
            m_TextInvite.SetActive(true);
        }
        else
        {
            m_TextConnect.SetActive(true);
            m_TextInvite.SetActive(false);
        }
    }
	
	void Update ()
    {
        if(IsFBConnected != FBManager.IsFBConnected)
        {
            IsFBConnected = FBManager.IsFBConnected;
            if(IsFBConnected)
            {
                m_TextConnect.SetActive(false);
                m_TextInvite.SetActive(true);
            }
            else
            {
                m_TextConnect.SetActive(true);
                m_TextInvite.SetActive(false);
            }
        }
    }



    public void FBConnectSend()
    {
        if(GameManager.Phase != GameManager.GPhase.InGame)
            return;
        if(FBManager.IsFBConnected)
        {
            FBManager.SendInvitation();
            SoundManager.SPlayAudioClip("Button_Clicked");
        }
        else
        {
            FBManager.ConnectToFB();
            SoundManager.SPlayAudioClip("Button_Clicked");
        }
    }
}

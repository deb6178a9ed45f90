/*
 * One instance per scene plays named sound effects through a fixed pool of AudioSources and
 * manages a music source. PlayAudioClip does not play at once; it reserves a pool slot with the
 * clip index, priority, optional wait step and a frame countdown, and Update later plays or drops
 * each reservation. Static wrappers forward to the instance set in Start. Music and sound switches
 * live in GameManager.FirstTime and are toggled from menus, and music volume fades in at start or
 * after SStartFade.
 */
using UnityEngine;
using UnityEngine.UI;


public class SoundManager : MonoBehaviour
{

    /// <summary>
    /// Set in Start; static methods other than SStartFade use it directly, so they require Start to
    /// have run.
    /// </summary>
    static SoundManager instance = null;

    public Image MusicOff;
    public Image SoundOff;

    public AudioSource MusicAudio;

    public AudioClip[] m_MusicClips;
    public AudioSource[] SoundAudios;
    public AudioClip[] m_AudioClips;
    /// <summary>
    /// True at start, so music volume rises from 0 to MaxMusicVolume when the scene begins.
    /// </summary>
    private bool FadeIn = true; 
    private string[] m_AudioClipNames;


	private int ClipNb;

    /// <summary>
    /// Per-slot state, indexed like SoundAudios. CurrentAudioIds holds the pending clip index or -1
    /// when free, AudioPriorities the pending priority, LastAudioPriorities the priority last
    /// started there, AudioWait the delay step, and OccupedIdWaitFrame a frame countdown.
    /// </summary>
    private int[] CurrentAudioIds;
    private int[] OccupedIdWaitFrame;
    private int[] AudioPriorities;
    private int[] LastAudioPriorities;

    private int[] AudioWait;
    /// <summary>
    /// mustWait counts queued waiting requests, and TimerWait gathers seconds while any exist. Both
    /// reset in PlayAudioClip once TimerWait passes 0.1 s.
    /// </summary>
    private int mustWait;
    private float TimerWait;

    private int NumberAudios;


    private bool FadeOut;

    private float MaxMusicVolume = 1.0f;
    private float MusicVolume;

    /// <summary>
    /// Static, so the pause flags outlive this instance while the pool arrays are rebuilt in each
    /// Start.
    /// </summary>
    private static bool MusicPaused;
    private static bool SoundPaused;

    // Use this for initialization
    void Start()
    {
        instance = this;

        NumberAudios = SoundAudios.Length;

        CurrentAudioIds = new int[NumberAudios];
        AudioPriorities = new int[NumberAudios];
        LastAudioPriorities = new int[NumberAudios];
        AudioWait = new int[NumberAudios];
        OccupedIdWaitFrame = new int[NumberAudios];
        for (int i = 0; i < NumberAudios; ++i)
        {
            CurrentAudioIds[i] = -1;
            AudioPriorities[i] = 1;
            LastAudioPriorities[i] = 1;
            AudioWait[i] = 0;
            // A default countdown of 10 frames, matching PlayAudioClip's default _IdWaitFrame.
            OccupedIdWaitFrame[i] = 10;
        }

		ClipNb = m_AudioClips.Length;
		// With no clips, the pool's AudioSources are destroyed and the rest of setup, including
		// starting the music, is skipped.
		if(ClipNb < 1)
		{
			for(int i = 0 ;  i < NumberAudios ; ++i)
			{
				Destroy(SoundAudios[i].gameObject);
			}
			return;
		}
	
		

		//get name of all sounds
		m_AudioClipNames = new string[ClipNb];
		for(int i = 0 ; i < ClipNb ; ++i)
		{
			m_AudioClipNames[i] = m_AudioClips[i].name;
		}
		// MusicOn holds the music setting and SoundOn the sound setting; false means off.
		if(!GameManager.FirstTime[GameManager.MusicOn])
			DisableSound(1, true);
		if(!GameManager.FirstTime[GameManager.SoundOn])
			DisableSound(2, true);
		
		if(MusicOff)
			MusicOff.enabled = !GameManager.FirstTime[GameManager.MusicOn];
		if(SoundOff)
			SoundOff.enabled = !GameManager.FirstTime[GameManager.SoundOn];

        // The volume set on the music source becomes the ceiling for fade-in.
        MaxMusicVolume = MusicAudio.volume;
        if (!MusicPaused && m_MusicClips != null && m_MusicClips.Length > 3)
        {
            // Clip by level: below 10 and at 50 or more the source keeps its assigned clip; 10–19
            // uses clip 0, 20–29 clip 1, 30–39 clip 2 and 40–49 clip 3.
            if (GameManager.CurrentLevel >= 10)
            {
                if (GameManager.CurrentLevel < 20)
                    MusicAudio.clip = m_MusicClips[0];
                else if (GameManager.CurrentLevel < 30)
                    MusicAudio.clip = m_MusicClips[1];
                else if (GameManager.CurrentLevel < 40)
                    MusicAudio.clip = m_MusicClips[2];
                else if (GameManager.CurrentLevel < 50)
                    MusicAudio.clip = m_MusicClips[3];

            }
            MusicAudio.Play();
        }

    }

    // Update is called once per frame
    void Update()
    {
        if(mustWait > 0)
            TimerWait += Time.deltaTime;


        for(int i = 0 ; i < NumberAudios ; ++i)
        {
            bool ClipMustBePlayed = false;
            bool CurrentClipMustBePlayed = false;

            if(CurrentAudioIds[i] != -1)
            {
                // A reservation plays when the slot is idle or its priority exceeds the last one
                // played there; otherwise the countdown ticks, and at zero the reservation is
                // dropped unplayed.
                if(!SoundAudios[i].isPlaying || AudioPriorities[i] > LastAudioPriorities[i])
                {
                    ClipMustBePlayed = true;
                }

                if(AudioWait[i] == 0)
                {
                    if(ClipMustBePlayed == false)
                    {
                        OccupedIdWaitFrame[i] -= 1;
                        if(OccupedIdWaitFrame[i] <= 0)
                        {
                            CurrentClipMustBePlayed = true;
                        }
                    }  
                }
                else //if must wait
                {
                    // A delayed request with step k holds until TimerWait reaches 0.01·k s, and
                    // its countdown does not tick meanwhile. For example, step 2 holds until 0.02
                    // s have accumulated.
                    if(TimerWait < 0.01f * AudioWait[i])
                    {
                        ClipMustBePlayed = false;

                    }
                    else 
                    {
                        if(ClipMustBePlayed == false)
                        {
                            OccupedIdWaitFrame[i] -= 1;
                            if(OccupedIdWaitFrame[i] <= 0)
                            {
                                CurrentClipMustBePlayed = true;
                            }
                        }
                    }
                }
                

                if(ClipMustBePlayed || CurrentClipMustBePlayed)
                {
                    if(ClipMustBePlayed)
                    {
                        // Stop cuts any sound still playing on the slot, so a higher-priority clip
                        // replaces it.
                        SoundAudios[i].Stop();
                        SoundAudios[i].PlayOneShot(m_AudioClips[CurrentAudioIds[i]]);
                        LastAudioPriorities[i] = AudioPriorities[i];
                    }


                    // Cleared after playing or expiring, which frees the slot for PlayAudioClip.
                    AudioWait[i] = 0;
                    CurrentAudioIds[i] = -1;
                    AudioPriorities[i] = 1;                            
                    OccupedIdWaitFrame[i] = 10;
                }

                
            }
        }
        // SStartFade sets exactly one of the two flags; fade-in is checked first.
        if(FadeIn)
            UpdateFadeIn();
        else if(FadeOut)
            UpdateFadeOut();

        
    }

    public static void SPlayAudioClip(string val,  int Prio = 1 , bool _wait = false, int _IdWaitFrame = 10)
    {
        instance.PlayAudioClip(val, Prio , _wait, _IdWaitFrame);
    }

    public void PlayAudioClip(string val,  int Prio = 1 , bool _wait = false, int _IdWaitFrame = 10)
    {
        // Requests are ignored while sound is switched off or when the name is empty.
        if(SoundPaused || string.IsNullOrEmpty(val))
            return;

        int FreeSpot = -1;

        int LeastPrio = -1;

        // One pass finds FreeSpot, the last idle slot without a reservation, and LeastPrio, the
        // slot with the lowest pending priority below the request's.
        for(int i = 0 ; i < NumberAudios;++i)
        {
            if(Prio > AudioPriorities[i]) //Compare Prios
            {

                if(LeastPrio == -1 || AudioPriorities[i] < AudioPriorities[LeastPrio])
                    LeastPrio = i;
            }

            if(!SoundAudios[i].isPlaying && CurrentAudioIds[i] == -1)
            {
                FreeSpot = i;
                
            }
        }
        

        // Looks the clip up by name; an unknown name does nothing, and with duplicate names the
        // first match is used.
        for(int i = 0; i < ClipNb; ++i)
        {
            if(m_AudioClipNames[i] == val)
            {
                
                int idUse = FreeSpot;
                // Fallback order: an idle free slot, then any slot without a reservation even if
                // still playing, then the lowest-priority pending slot, else the request is
                // dropped. Example: 4 slots all pending at priority 1 and a priority 2 request
                // take slot 0.
                if(idUse == -1)
                {
                    for(int j = 0 ; j < NumberAudios ; ++j)
                    {
                        if(CurrentAudioIds[j] == -1)
                        {
                            idUse = j;
                            break;
                        }
                    }
                    if(idUse == -1 && LeastPrio != -1)
                        idUse = LeastPrio;
                }
                


                if(idUse != -1)
                {
                    if(TimerWait > 0.1f)
                    {
                        mustWait = 0;
                        TimerWait = 0.0f;
                    }

           
                    CurrentAudioIds[idUse] = i;
                    AudioPriorities[idUse] = Prio;
                    if(_wait)
                    {
                        // Waiting requests get steps 0, 1, 2 and so on; step 0 behaves like no
                        // wait.
                        AudioWait[idUse] = mustWait; 
                        mustWait++;
                    }
                    // The number of frames the reservation survives while the slot plays a clip of
                    // equal or higher priority.
                    OccupedIdWaitFrame[idUse] = _IdWaitFrame;

                    return;
                }
            }
        }

    }
    public void PlayAudioClipOnAll(string val)
    {
        PlayAudioClip(val, 1, false, 10);
    }

    public void PlayAudioClipOnShop(string val)
    {
        if(GameManager.Phase == GameManager.GPhase.InShope)
            PlayAudioClip(val, 1, false, 10);
    }

    public void PlayAudioClipOnMenu(string val)
    {
        if(GameManager.Phase == GameManager.GPhase.INMenu)
            PlayAudioClip(val, 1, false, 10);
    }

    public void PlayAudioClipOnGame(string val)
    {
        if(GameManager.Phase == GameManager.GPhase.InGame)
            PlayAudioClip(val, 1, false, 10);
    }

    /// <summary>
    /// Type 1 is music and any other value is sound effects. Switching effects either way clears
    /// all pending reservations, then pauses or unpauses every source.
    /// </summary>
    public void DisableSound(int type, bool val)
    {
        if(type == 1)
        {
            MusicPaused = val;
            MusicAudio.enabled = !val;
            if(!val)
                MusicAudio.Play();
        }
        else
        {
            SoundPaused = val;
            for(int i = 0 ; i < NumberAudios; ++i)
            {
                CurrentAudioIds[i] = -1;
                AudioWait[i] = 0;
                if(val)
                    SoundAudios[i].Pause();
                else
                    SoundAudios[i].UnPause();
            }
                
        }
    }

    public static void S_ToggleMusic()
    {
        instance.ToggleMusic();
    }

    public void ToggleMusic()
    {
        // Flips the stored setting, passes its inverse to DisableSound and shows the off indicator
        // when music is off.
        GameManager.FirstTime[GameManager.MusicOn] = !GameManager.FirstTime[GameManager.MusicOn];
        DisableSound(1, !GameManager.FirstTime[GameManager.MusicOn]);
        if(MusicOff)
            MusicOff.enabled = !GameManager.FirstTime[GameManager.MusicOn];
    }
    public static void S_ToggleSound()
    {
        instance.ToggleSound();
    }

    public void ToggleSound()
    {
        GameManager.FirstTime[GameManager.SoundOn] = !GameManager.FirstTime[GameManager.SoundOn];
        DisableSound(2, !GameManager.FirstTime[GameManager.SoundOn]);
        if(SoundOff)
            SoundOff.enabled = !GameManager.FirstTime[GameManager.SoundOn];
    }

    /// <summary>
    /// True raises music volume toward MaxMusicVolume at 0.6 per second; false lowers music and
    /// every effect source to 0. Example: from 1.0 a fade-out takes about 1.7 s.
    /// </summary>
    public static void SStartFade(bool In)
    {
        if(instance)
        {
            instance.FadeOut = !In;
            instance.FadeIn = In;
        }
    }


    void UpdateFadeIn()
    {
        if (MusicVolume < MaxMusicVolume)
        {
            MusicVolume += 0.6f * Time.deltaTime;
            if (MusicVolume >= MaxMusicVolume)
            {
                MusicVolume = MaxMusicVolume;
                FadeIn = false;
            }
            //set music volume
            MusicAudio.volume = MusicVolume;

        }
    }
    void UpdateFadeOut()
    {
        if (MusicVolume > 0.0f)
        {
            MusicVolume -= 0.6f * Time.deltaTime;
            if(MusicVolume <= 0.0f)
            {
                MusicVolume = 0.0f;
                FadeOut = false;
            }
            //set sounds and music volumes
            for(int i = 0 ; i < NumberAudios ; ++i)
            {
                SoundAudios[i].volume = MusicVolume;
            }

            // Fade-out also sets the effect sources' volume, while fade-in sets only the music
            // source.
            MusicAudio.volume = MusicVolume;
        }
    }

    public static void SPlayMusicClip(int Id, bool _loop, float _vol = -1.0f)
    {
        // Skipped while music is off. Id must index m_MusicClips. A _vol of -1 keeps the current
        // volume; any other value sets both the fade baseline and the source volume.
        if(!MusicPaused)
        {
            instance.MusicAudio.Stop();
            instance.MusicAudio.loop = _loop;
            instance.MusicAudio.clip = instance.m_MusicClips[Id];
            instance.MusicAudio.Play();
            if(_vol != -1.0f)
            {
                instance.MusicVolume = _vol;
                instance.MusicAudio.volume = _vol;
            }
            
        }
    }

    public static bool IsMusicPlaying()
    {
        // Reports whether the music source is playing, which stays false while music is disabled.
        return instance.MusicAudio.isPlaying;
    }
}

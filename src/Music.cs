/*
 * Plays background music in three categories (menu, planning, hacking) on two AudioSources that
 * swap roles at each change. The new clip starts silent on one source and iTween fades it up,
 * while the other source fades down and is stopped by a callback. Update starts the next track of
 * the current category when the playing clip has less than crossfadeTime seconds left, and the F
 * key steps the category. Planning and hacking share one index, so moving into hacking keeps the
 * same track number and sample position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Music : MonoBehaviour {

    /// <summary>
    /// The two sources trade places at each crossfade; currentMusic is the one fading in or
    /// playing, and fadingOutMusic the one fading out or idle.
    /// </summary>
    public AudioSource currentMusic, fadingOutMusic;
    
    public List<AudioClip> MenuTracks = new List<AudioClip>();
    public List<AudioClip> PlanningTracks = new List<AudioClip>();
    public List<AudioClip> HackingTracks = new List<AudioClip>();
    
    private AudioClip nextClip;
    [System.NonSerialized]
    public int menuTrackNum = 0, playingTrackNum = 0;
    
    [System.NonSerialized]
    public float targetVolume = 0.1f;

    private MusicType currentType = MusicType.Planning;

    /// <summary>
    /// Length of each fade, and how many seconds before a clip ends the next one starts.
    /// </summary>
    private float crossfadeTime = 5f;

	// Use this for initialization
	void Start () {
        if (PlanningTracks.Count != HackingTracks.Count)
        {
            print("Planning and Hacking music track counts do not match");
        }

        // Starts on the first planning track to match currentType's initial value.
        currentMusic.clip = PlanningTracks[0];
        currentMusic.Play();
	}
	
	// Update is called once per frame
	void Update () {
        // A 120 s clip hands over once its time passes 115 s. Checking fadingOutMusic.isPlaying
        // stops a second crossfade from starting while the old source is still fading.
        if ((currentMusic.time > (currentMusic.clip.length - crossfadeTime)) && (!fadingOutMusic.isPlaying))
        {
            nextClip = GetNewTrack();
            CrossfadeToNextSong();
        }

        if (Input.GetKeyDown(KeyCode.F) && (fadingOutMusic.isPlaying))
        {
            print("nope");
        }

        // F steps Planning to Hacking to Menu to Planning; only the step into hacking keeps the
        // index and playback position.
        if (Input.GetKeyDown(KeyCode.F) && (!fadingOutMusic.isPlaying))
        {
            if(currentType == MusicType.Planning)
            {
                TransitionToHackingMusic();
            }
            else
            {
                switch(currentType)
                {
                    case MusicType.Menu:
                        {
                            currentType = MusicType.Planning;
                            break;
                        }
                    case MusicType.Hacking:
                        {
                            currentType = MusicType.Menu;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                nextClip = GetNewTrack();
                CrossfadeToNextSong();
            }
            
        }
	}

    public void TransitionToMenuMusic()
    {
        currentType = MusicType.Menu;
    }

    public void TransitionToPlanningMusic()
    {
        currentType = MusicType.Planning;
    }

    public void TransitionToHackingMusic()
    {
        currentType = MusicType.Hacking;
        // The index is not advanced, so the hacking version of the planning track now playing is
        // chosen.
        nextClip = HackingTracks[playingTrackNum];
        CrossfadeToNewPhase();
    }


    /// <summary>
    /// With 3 planning tracks and playingTrackNum 2, the index becomes 3, wraps to 0 and
    /// PlanningTracks[0] is returned; any type besides Menu and Planning takes the hacking branch.
    /// </summary>
    private AudioClip GetNewTrack()
    {
        if (currentType == MusicType.Menu)
        {
            menuTrackNum++;
            if (menuTrackNum >= MenuTracks.Count)
            {
                menuTrackNum = 0;
            }
            print("menu");
            return MenuTracks[menuTrackNum];
        }
        else if(currentType == MusicType.Planning)
        {
            playingTrackNum++;
            if (playingTrackNum >= PlanningTracks.Count)
            {
                playingTrackNum = 0;
            }
            print("planning");
            return PlanningTracks[playingTrackNum];
        }
        else
        {
            playingTrackNum++;
            if (playingTrackNum >= HackingTracks.Count)
            {
                playingTrackNum = 0;
            }
            return HackingTracks[playingTrackNum];
        }
    }

    private void CrossfadeToNextSong()
    {
        // The idle source becomes current, so the old track keeps sounding on the other source
        // while it fades.
        AudioSource temp = currentMusic;
        currentMusic = fadingOutMusic;
        fadingOutMusic = temp;

        currentMusic.clip = nextClip;
        currentMusic.volume = 0;
        currentMusic.Play();

        iTween.AudioTo(currentMusic.gameObject, iTween.Hash("audiosource", currentMusic, "time", crossfadeTime, "volume", targetVolume));
        if(fadingOutMusic.isPlaying)
        {
            iTween.AudioTo(fadingOutMusic.gameObject, iTween.Hash("audiosource", fadingOutMusic, "time", crossfadeTime, "volume", 0, "oncomplete", "StopAfterFadeOut", "oncompletetarget", gameObject));
        }
    }


    private void CrossfadeToNewPhase()
    {
        AudioSource temp = currentMusic;
        currentMusic = fadingOutMusic;
        fadingOutMusic = temp;

        currentMusic.clip = nextClip;
        // Copying the sample position lets the hacking track continue from where the planning
        // track was.
        currentMusic.timeSamples = fadingOutMusic.timeSamples;
        currentMusic.volume = 0;
        currentMusic.Play();

        iTween.AudioTo(currentMusic.gameObject, iTween.Hash("audiosource", currentMusic, "time", crossfadeTime, "volume", targetVolume));
        if (fadingOutMusic.isPlaying)
        {
            iTween.AudioTo(fadingOutMusic.gameObject, iTween.Hash("audiosource", fadingOutMusic, "time", crossfadeTime, "volume", 0, "oncomplete", "StopAfterFadeOut", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// iTween calls this when the fade-out ends; stopping the source clears the isPlaying guard
    /// that Update checks.
    /// </summary>
    private void StopAfterFadeOut()
    {
        print("stopping");
        fadingOutMusic.Stop();
        fadingOutMusic.time = 0;
    }
}

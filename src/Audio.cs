/*
 * Holds the audio sources for a character voice and the game's UI sounds, and switches a low-pass
 * and a reverb filter on or off together.
 */
using UnityEngine;

public class Audio : MonoBehaviour 
{
	//--------------INITIALIZE STUFF
	public AudioLowPassFilter lowPassFilter; 
	public AudioReverbFilter reverbFilter; 

	//----CHARACTER VOICE
	public AudioSource VoiceSource;

	//-----GAME UI SOUNDS
	public AudioSource CloseMenuSource;
	public AudioSource EnterNodeSource;
	public AudioSource ExitNodeSource;
	public AudioSource FireHackSource;
	public AudioSource FireVirusSource;
	public AudioSource MenuHoverSource;
	public AudioSource MenuSelectSource;
	public AudioSource OpenMenuSource;
	public AudioSource TubeTravelSource;

	/// <summary>
	/// Calling this again while the filters are already on leaves them unchanged.
	/// </summary>
	public void ActivateNodeAudioFilters() 
	{
		lowPassFilter.enabled = true;
		reverbFilter.enabled = true; 
	}
	
	public void DeactivateNodeAudioFilters() 
	{
		lowPassFilter.enabled = false;
		reverbFilter.enabled = false; 
	}
}

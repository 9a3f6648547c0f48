/*
 * Plays a sound clip loaded by name from the Environments/04_Beach/Sounds resources, either
 * looping (Ambient) or after random delays (Intermittent), with randomised volume and pitch.
 * CommitParameters parses the parameter string and builds the AudioSource. Finalise then sets the
 * flag that lets Update run. Each frame, Update decides whether to start playback, then overrides
 * that decision with a pause while the game is in the idle or result phase.
 */
using UnityEngine;
using System;
using System.Globalization;

public class SoundProp : SceneModifier
{
	AudioClip pAudioClip;
	AudioSource pAudioSource;
	
	GameFlow	gameFlow;
	bool		paused;
	
	bool bAmbient;
	
	float fMinVolume;
	float fMaxVolume;
	float fMinPitch;
	float fMaxPitch;
	float fMinPlayDelay;
	float fMaxPlayDelay;
	
	float fPlayDelay;
	
	bool bInitialised;
	
	//-=-=-=-=-=-=-=
	
	//-=-=-=-=-=-=-=
	public void Update()
	{
		bool bPlay;
		bool bPause;
		// Until Finalise sets bInitialised, Update does nothing, so the AudioSource built in
		// CommitParameters is not touched early.
		if (!bInitialised) return;
		
		bPlay = false;
		bPause = false;
		
		if (!pAudioSource.isPlaying)
			if (bAmbient)
				bPlay = true;
			else
			{
				// The delay counts down only while nothing is playing, so the gap is measured from
				// the end of the previous play. For example, a roll of 4 seconds starts the clip
				// about 4 seconds after it stops.
				fPlayDelay -= Time.deltaTime;
				if (fPlayDelay <= 0)
				{
					bPlay = true;
					fPlayDelay = UnityEngine.Random.Range(fMinPlayDelay,fMaxPlayDelay);		//-- randomise the game
				}
			}
		
		// During the idle and result phases, the pause overrides any play decision made above.
		if (gameFlow != null)
			if ((gameFlow.GetGamePhase() == GamePhases.iIDLE) || (gameFlow.GetGamePhase() == GamePhases.iDISPLAYGAMERESULT))
			{
				bPause = true;
				bPlay = false;																//-- cancel and prohibited from playing this activity during the specified game phases
			}
		
		if (bPause)
		{
			if ((!paused) && (pAudioSource.isPlaying))			//-- we're playing and we're told to stop... Pause the audio
			{
				pAudioSource.Pause();
				paused = true;
			}
		}
		else
		{
			if (bPlay)
			{
				// Volume and pitch are rolled only for a fresh start, not when playback is started
				// again after a pause.
				if (!paused)																										//-- Only change the volume and pitch when we aren't resuming
				{
					// For example, an SFX preference of 1 and a volume roll of 80 give 0.8.
					pAudioSource.volume = ProfileManager.GetPrefSFXVolume() * UnityEngine.Random.Range(fMinVolume,fMaxVolume) * 0.01f;	//-- play the distorted soundhack
					pAudioSource.pitch = UnityEngine.Random.Range(fMinPitch,fMaxPitch);															//-- play the distorted soundhack
				}
				
				pAudioSource.Play ();
				
				paused = false;
			}
		}
		
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override void CommitParameters()
	{
		string[] split = null;
		
		TaskManagerScript pTasker = (TaskManagerScript)GameObject.Find("ApplicationController").GetComponent(typeof(TaskManagerScript));
		gameFlow		= (GameFlow)GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow));
		
		split = sParameters.Split(("/")[0]);
		
		// Field order is clip name, Ambient or Intermittent, minimum and maximum volume, minimum
		// and maximum pitch, then minimum and maximum delay in seconds.
		fMinVolume = float.Parse(split[2], CultureInfo.InvariantCulture);
		fMaxVolume = float.Parse(split[3], CultureInfo.InvariantCulture);
		fMinPitch  = float.Parse(split[4], CultureInfo.InvariantCulture);
		fMaxPitch  = float.Parse(split[5], CultureInfo.InvariantCulture);
		
		fMinPlayDelay = float.Parse(split[6], CultureInfo.InvariantCulture);
		fMaxPlayDelay = float.Parse(split[7], CultureInfo.InvariantCulture);
		
		
		pAudioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));		
		pAudioSource.playOnAwake = false;
		
		pAudioClip = (AudioClip)Resources.Load("Environments/04_Beach/Sounds/" + split[0], typeof(AudioClip));
		
		pAudioSource.clip = pAudioClip;
		
		
		pAudioSource.bypassEffects = true;					//-- internal audio effect bypass. The other attrs for pAudioSource are available
		pAudioSource.dopplerLevel = 0.0f;
		
		// A type other than Ambient or Intermittent keeps bAmbient false and fPlayDelay at 0, so
		// the clip plays on the first Update.
		if (split[1] == "Ambient")
		{
			bAmbient = true;
			pAudioSource.loop = true;
		}
		else
			if (split[1] == "Intermittent")
			{
				bAmbient = false;
				pAudioSource.loop = false;
				fPlayDelay = UnityEngine.Random.Range(fMinPlayDelay,fMaxPlayDelay);		//-- randomise the game		
			}			
			
		pAudioSource.Stop();
		pAudioClip = null;
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override bool DestroyAfterAdd()
	{
		return false;
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override void Finalise()
	{
		
		bInitialised = true;
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public void OnDestroy()
	{
		pAudioSource.Stop();
		Destroy(pAudioSource);
		pAudioSource = null;
	}
	
}

/*
 * Plays background music and sound effects for the game through one persistent GameObject that
 * holds one looping music AudioSource and a fixed pool of effect channels. Awake builds the
 * sources, and the Load methods fill static clip tables indexed by ID enums. Play and PlayAlways
 * look clips up through GetClipForTag and pick a channel. Update starts the music once LoadMusic
 * has allowed it, eases its volume toward a target taken from the task manager's UI stage, and
 * frees channels whose sound has ended. All state is static, so Awake must run before any static
 * call.
 */
using UnityEngine;


[System.Serializable]

public class AudioManager : MonoBehaviour {

	/// <summary>
	/// Found in Awake on the ApplicationController object; GetMusicVolumeMultiplier reads it on
	/// every Update while music plays.
	/// </summary>
	public static TaskManagerScript taskMgrScript = null;
	
	/// <summary>
	/// Clip tables indexed by casting an ID enum to int; each Load method replaces the whole table,
	/// so only the last loaded set of effects is reachable.
	/// </summary>
	public static AudioData[] ambientAudioData = null;
	public static AudioData[] soundfxAudioData = null;

	private GameObject musicHost = null;
	
	/// <summary>
	/// Shares the music host object with every effect channel source.
	/// </summary>
	private static AudioSource ambientPlayer = null;
	private static int MAX_CHANNELS = 8;

	//channels for SFX, these can be modified
	private static SfxChannel[] sfxPlayerChannels = null;
	/// <summary>
	/// Scratch index used only inside Play's channel search; its value between calls carries no
	/// meaning.
	/// </summary>
	private static int workingChannel = 0;

	/// <summary>
	/// Instance values read only in Awake as the starting volumes of the sources.
	/// </summary>
	public float ambientVolume = 0.5f;
	public float soundfxVolume = 0.5f;
	/// <summary>
	/// Current eased music multiplier, moved toward GetMusicVolumeMultiplier's target a little each
	/// frame.
	/// </summary>
	public  static float ambientVolumeMultiplier = 0.5f;

	private static bool playingAmbientMusic = false;
	/// <summary>
	/// Set by LoadMusic; once true, Update restarts music whenever it is not playing.
	/// </summary>
	private static bool canPlayAmbientMusic = false;

	/// <summary>
	/// Whole seconds of music elapsed when the app was paused.
	/// </summary>
	private static int ambientPlayPos = 0;

	//MonoBehaviour Methods

	public virtual void Awake () {
	
		// Without an ApplicationController the task manager stays null.
		GameObject go = null;
		go = GameObject.Find ("ApplicationController");
		if (go) {
			taskMgrScript = ((TaskManagerScript) (go.GetComponent(typeof(TaskManagerScript))));
		}
		
		musicHost = new GameObject ("Music Player");
		musicHost.transform.position = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
		
		// The host survives scene loads, so the static AudioSource references stay valid across
		// scenes.
		Object.DontDestroyOnLoad (((Object) (musicHost)));
		
		ambientPlayer = ((AudioSource) (musicHost.AddComponent (typeof(AudioSource))));
		ambientPlayer.volume = ambientVolume;
		
		sfxPlayerChannels = new SfxChannel[8];
		
		// Every channel's AudioSource lives on the same host object as the music player.
		for (int i = 0; i < MAX_CHANNELS; i++) {
			sfxPlayerChannels [i] = new SfxChannel ();
			sfxPlayerChannels [i].m_soundSource = ((AudioSource) (musicHost.AddComponent (typeof(AudioSource))));
			sfxPlayerChannels [i].m_soundSource.volume = soundfxVolume;
		}
		
		workingChannel = 0;
	}
	
	public virtual void OnApplicationPause ( bool pause) 
	{
		if (pause) {
			//force stop and save times of any playing
			if (playingAmbientMusic) {
					// The cast drops fractions, so after resuming the music restarts up to one
					// second earlier than where it paused.
					ambientPlayPos = (int)ambientPlayer.time;
					ambientPlayer.Pause ();
			}			
				
		} else {
			//restart 
			if (playingAmbientMusic) {
				// Play is called before the seek, and the seek to the saved second follows it.
				ambientPlayer.Play ();
				ambientPlayer.time = ambientPlayPos;
			}
			
		}
	}
	
	/// <summary>
	/// Returns 0.25 while the UI stage is anything but Idle and 0.15 in every other case, including
	/// each game mode.
	/// </summary>
	public static float GetMusicVolumeMultiplier()
	{
		float volMult = 1f;

		if (taskMgrScript.GetUIStage() != UIStage.Idle) {
			volMult = 0.25f;
		} else if (taskMgrScript.GetGameModeClassic()) {
			volMult = 0.15f;	
		} else if (taskMgrScript.GetGameModeArcade()) {
			volMult = 0.15f;	
		} else if (taskMgrScript.GetGameModePassNPlay()) {
			volMult = 0.15f;	
		} else if (taskMgrScript.GetGameModeOnlineMultiplayer()) {
			volMult = 0.15f;
		}	else {
			volMult = 0.15f;	
		}

		return volMult;
	}

	public virtual void Update () 
	{
		// Music starts here on the first frame after LoadMusic, and again after any
		// StopAmbientMusic call while playback is still allowed.
		if (playingAmbientMusic == false && canPlayAmbientMusic == true) {
			StartAmbientMusic ();
		}

		if (playingAmbientMusic == true) {

			float volMult = GetMusicVolumeMultiplier ();

			// Each frame moves one percent of the remaining gap, so going from 0.15 toward 0.25
			// gives 0.151 on the next frame and a gradual fade.
			ambientVolumeMultiplier = Mathf.Lerp (ambientVolumeMultiplier, volMult, 0.01f);
			// With an audio preference of 80 and a multiplier of 0.15, the volume is 80 × 0.15 ×
			// 0.01 = 0.12.
			ambientPlayer.volume = ProfileManager.GetPrefAudioVolume() * ambientVolumeMultiplier * 0.01f;
		}
			
		// A channel whose clip ended but still holds an effect ID gets Stop, so it can be matched
		// again as free.
		for (int i = 0; i < MAX_CHANNELS; i++) {
			if (sfxPlayerChannels[i].m_effectID != 0 && !sfxPlayerChannels[i].m_soundSource.isPlaying) {
				sfxPlayerChannels[i].Stop();
			}
		}
	}
	
	/// <summary>
	/// Changes only the first channel playing this effect index; the clip lookup just checks that
	/// the index is in the table.
	/// </summary>
	public static void Volume ( AudioTag tag,  int index,  float vol) 
	{
	
		AudioClip ac = GetClipForTag (tag, index);
		
		if (ac != null) {
				if (tag == AudioTag.SOUNDFX) {
					for (int i = 0; i < MAX_CHANNELS; i++) {
						if (sfxPlayerChannels [i].m_effectID == index) {
							sfxPlayerChannels [i].m_soundSource.volume = ProfileManager.GetPrefSFXVolume () * vol * 0.01f;
							break;
						}
					}
				}
			}
	}
	
	/// <summary>
	/// For effects, nothing happens if the same index is already on a channel. Otherwise it takes
	/// the first idle channel, then the first channel not flagged must-complete, then channel 0.
	/// For example, with all eight playing and channels 0 to 2 flagged, channel 3 is cut off and
	/// reused.
	/// </summary>
	public static void Play ( AudioTag tag,  int index,  float pitch,  float volumeMultiplier,  bool mustComplete = false) 
	{
		AudioClip ac = GetClipForTag (tag, index);
		
		if (ac != null) {
				float volume = 1f;
				// The music player loops and ignores the listener volume, so only the preference
				// and the multiplier set its loudness.
				if (tag == AudioTag.AMBIENT) {
					volume = ProfileManager.GetPrefAudioVolume () * volumeMultiplier * 0.01f;
					ambientPlayer.clip = ac;
					ambientPlayer.loop = true;
					ambientPlayer.ignoreListenerVolume = true;
					ambientPlayer.volume = volume;
					ambientPlayer.Play ();
				} else if (tag == AudioTag.SOUNDFX) {
				//don't push duplicates
					for (int i = 0; i < MAX_CHANNELS; i++) {
						if (sfxPlayerChannels [i].m_effectID == index) {
							return;
						}
					}
					
					//can we add?
					//cycle through all the channels, find the first channel
					//available
					workingChannel = 0;
					for (; workingChannel < MAX_CHANNELS; workingChannel ++) {
						if (!sfxPlayerChannels[workingChannel].m_soundSource.isPlaying) {
							break;
						}
					}

					if (workingChannel >= MAX_CHANNELS) {
						workingChannel = 0;
						for (; workingChannel < MAX_CHANNELS; workingChannel ++) {
							if (sfxPlayerChannels[workingChannel].m_mustComplete == false) {
								break;
							}
						}
					}


					if (workingChannel >= MAX_CHANNELS) {
						workingChannel = 0;
					}
				
				volume = ProfileManager.GetPrefSFXVolume() * volumeMultiplier * 0.01f;
				sfxPlayerChannels [workingChannel].PlayEffect (ac, index, volume, pitch, mustComplete);
				}
			}
	}
	
	/// <summary>
	/// Skips the duplicate check and uses the first channel whose effect ID is 0; if every channel
	/// holds an ID, the sound is dropped.
	/// </summary>
	public static void PlayAlways ( AudioTag tag, int index,  float pitch,  float volumeMultiplier) 
	{
		AudioClip ac = GetClipForTag (tag, index);	
		if (ac != null) {
			float volume = 1f;

			//cycle through all the channels, find the first channel
			//available
			for (int i = 0; i < MAX_CHANNELS; i++) {
				if (sfxPlayerChannels [i].m_effectID == 0) {
					
					volume = ProfileManager.GetPrefSFXVolume() * volumeMultiplier * 0.01f;
					sfxPlayerChannels [i].PlayEffect (ac, index, volume, pitch, false);
					break;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Seeds the eased multiplier with the current target so Update's lerp starts without a jump,
	/// then plays ambient slot 1.
	/// </summary>
	public static void StartAmbientMusic () 
	{
		//Play Ambient Music
		ambientVolumeMultiplier = GetMusicVolumeMultiplier();
		AudioManager.Play (AudioTag.AMBIENT, 1, 1f, ambientVolumeMultiplier, false);
		playingAmbientMusic = true;
	}	
	
	/// <summary>
	/// Clearing the flag lets Update start the music again on the next frame while
	/// canPlayAmbientMusic is true.
	/// </summary>
	public static void StopAmbientMusic ()
	{
		ambientPlayer.Stop ();
		playingAmbientMusic = false;
	}
	
	/// <summary>
	/// Stops every channel holding this index, not only the first, and marks each one empty with ID
	/// 0.
	/// </summary>
	public static void StopSoundEffect (int index)
	{
		for (int i = 0; i < MAX_CHANNELS; i++) {
			if (sfxPlayerChannels [i].m_effectID == index) {
				sfxPlayerChannels [i].Stop ();
				sfxPlayerChannels [i].m_effectID = 0;
			}
		}
	}

	public static void AddAmbientAudioData (AudioClip ac, AmbientEffectsIDs id)
	{
		ambientAudioData [(int)id] = new AudioData(ac, AudioTag.AMBIENT, id);
	}
	
	public static void AddSoundFxAudioData (AudioClip ac, SoundEffectsIDs id)
	{
		soundfxAudioData [(int)id] =  new AudioData(ac, AudioTag.SOUNDFX, id);
	}
	
	public static void AddUIFxAudioData (AudioClip ac, UISoundEffectsIDs id)
	{
		soundfxAudioData [(int)id] = new AudioData (ac, AudioTag.SOUNDFX, id);
	}
	
	
	/// <summary>
	/// Replaces the effect table with a five-slot one, so the game effects are no longer reachable
	/// until LoadGameAudio runs again.
	/// </summary>
	public static void LoadUIAudio()
	{
		AudioClip ac = null;
		soundfxAudioData = null;		
		soundfxAudioData = new AudioData[5];



		//Audio files for UI
		ac  = ((AudioClip) (Resources.Load ("Sounds/UI_Click_02", typeof(AudioClip))));
		AudioManager.AddUIFxAudioData (ac, UISoundEffectsIDs.UI_CLICK);
		ac  = ((AudioClip) (Resources.Load ("Sounds/UI_PoppingElement_03", typeof(AudioClip))));
		AudioManager.AddUIFxAudioData (ac, UISoundEffectsIDs.UI_POP);
		ac  = ((AudioClip) (Resources.Load ("Sounds/UI_Scroll_02", typeof(AudioClip))));
		AudioManager.AddUIFxAudioData (ac, UISoundEffectsIDs.UI_SCROLL);
		ac  = ((AudioClip) (Resources.Load ("Sounds/NewHighScore_level2", typeof(AudioClip))));
		AudioManager.AddUIFxAudioData (ac, UISoundEffectsIDs.LEVELLED_UP_RANK);
	
	}
	
	public static void LoadMusic()
	{
		// Needs the player built in Awake; stopping first makes Update restart the music from the
		// new table.
		StopAmbientMusic ();
		ambientAudioData = new AudioData[2];

		AudioClip ac21 = ((AudioClip) (Resources.Load ("Sounds/Jengav2", typeof(AudioClip))));
		AudioManager.AddAmbientAudioData (ac21, AmbientEffectsIDs.AMBIENT_MUSIC);
		
		canPlayAmbientMusic = true;
	}
	
	public static void LoadGameAudio( )
	{
		AudioClip ac = null;
		soundfxAudioData = null;
		// Thirty-four slots indexed by SoundEffectsIDs; slots no call fills stay null.
		soundfxAudioData = new AudioData[34];
		ac  = ((AudioClip) (Resources.Load ("Sounds/Block_Tap_01", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.CLICK);
		ac  = ((AudioClip) (Resources.Load ("Sounds/RegularScore01_01", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.REMOVAL_1);
		ac  = ((AudioClip) (Resources.Load ("Sounds/RegularScore01_02", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.REMOVAL_2);
		ac  = ((AudioClip) (Resources.Load ("Sounds/RegularScore01_03", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.REMOVAL_2PLUS);
		
		
		ac  = ((AudioClip) (Resources.Load ("Sounds/Congratulations_01", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.LAYER_COLOURS_MATCHED1);
		ac  = ((AudioClip) (Resources.Load ("Sounds/Congratulations_02", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.LAYER_COLOURS_MATCHED2);
		ac  = ((AudioClip) (Resources.Load ("Sounds/Congratulations_03", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.LAYER_COLOURS_MATCHED3);
		ac  = ((AudioClip) (Resources.Load ("Sounds/Congratulations_04", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.LAYER_COLOURS_MATCHED4);
		
		ac  = ((AudioClip) (Resources.Load ("Sounds/Block_PushPull_Loop", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.DRAG);
		ac  = ((AudioClip) (Resources.Load ("Sounds/CoinsDropping", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.EARNED_COINS);
		
		ac  = ((AudioClip) (Resources.Load ("Sounds/Block_DropOnTop_01", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.DROP_ON_TOP_OF_TOWER);
		ac  = ((AudioClip) (Resources.Load ("Sounds/Block_DropOntoSurface_HardWood_Low_01", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.DROP_ON_HARDWOOD_TABLE);
		ac  = ((AudioClip) (Resources.Load ("Sounds/Block_DropOntoSurface_Tile_Low_01", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.DROP_ON_TILE_TABLE);
		
		// The same clip is loaded again and stored under a second ID.
		ac  = ((AudioClip) (Resources.Load ("Sounds/Block_DropOnTop_01", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.PLACE_ON_TOP_OF_TOWER);
		ac  = ((AudioClip) (Resources.Load ("Sounds/CompleteLayerRender05", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.COMPLETE_NEW_LAYER);
		
		ac  = ((AudioClip) (Resources.Load ("Sounds/BonusBlock_WildCard", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.POWER_UP_FREE_LAYER_COMBO);
		ac  = ((AudioClip) (Resources.Load ("Sounds/BonusBlock_ExtraTime", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.POWER_UP_EXTRA_TIME);
		ac  = ((AudioClip) (Resources.Load ("Sounds/BonusBlock_Rewind", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.POWER_UP_EXTRA_REWIND);
		ac  = ((AudioClip) (Resources.Load ("Sounds/BonusBlock_ComboBonus", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.POWER_UP_COMBO_BONUS);
		
		ac  = ((AudioClip) (Resources.Load ("Sounds/Tower_Collapse_Small_HardWood_02", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.TOWER_COLLAPSE_ON_HARDWOOD);
		ac  = ((AudioClip) (Resources.Load ("Sounds/Tower_Collapse_Half_Tile_02", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.TOWER_COLLAPSE_ON_TILE);
		ac  = ((AudioClip) (Resources.Load ("Sounds/Tower_Construct_01", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.TOWER_CONSTRUCTION);
		
		ac  = ((AudioClip) (Resources.Load ("Sounds/OutofTime", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.OUT_OF_TIME);
		ac  = ((AudioClip) (Resources.Load ("Sounds/TickTock_1secLoop", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.TICK_TOCK);

		ac  = ((AudioClip) (Resources.Load ("Sounds/LevelUp", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.SCORE_COMBO);
		ac  = ((AudioClip) (Resources.Load ("Sounds/SpeedCombo_Level1", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.SPEED_COMBO_1);
		ac  = ((AudioClip) (Resources.Load ("Sounds/SpeedCombo_Level2", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.SPEED_COMBO_2);
		ac  = ((AudioClip) (Resources.Load ("Sounds/SpeedCombo_Level3", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.SPEED_COMBO_3);
		ac  = ((AudioClip) (Resources.Load ("Sounds/Achievement", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.GAINED_ACHIEVEMENT);
		
		ac  = ((AudioClip) (Resources.Load ("Sounds/NewHighScore_level1", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.HIGH_SCORE_1);
		ac  = ((AudioClip) (Resources.Load ("Sounds/NewHighScore_level2", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.HIGH_SCORE_2);
		ac  = ((AudioClip) (Resources.Load ("Sounds/Camera_Shutter", typeof(AudioClip))));
		AudioManager.AddSoundFxAudioData (ac, SoundEffectsIDs.CAMERA_SHUTTER);	
	}	
	
	
	
	
	/// <summary>
	/// Returns null when the tag is neither table's or the index is outside the table.
	/// </summary>
	public static AudioClip GetClipForTag (AudioTag tag,  int index) 
	{
		AudioClip sound = null;
		if (tag == AudioTag.AMBIENT && index >= 0 && index < ambientAudioData.Length) {
			AudioData data = ambientAudioData[index];
			sound = data.audioClip;
		} else if (tag == AudioTag.SOUNDFX && index >= 0 && index < soundfxAudioData.Length) {
			AudioData data = soundfxAudioData[index];
			sound = data.audioClip;
		}
		return sound;
	}
}

/*
 * Runs the menu screen, shown before a game, where the player picks an environment. It has three
 * variants, for arcade, classic and pass and play, and the task manager's game mode chooses which
 * one. Awake finds the task manager and the menu controller. It then loads the textures the mode
 * needs, and SetupScreen builds the paper, header, buttons, personal-best table or player name
 * fields, and the environment picker. Each frame Update reads the menu controller's shared input,
 * feeds it to buttons and fields, and sets transitionAway when a button is released, while OnGUI
 * only draws. When every one of the six button slots is empty or has finished shrinking, EndScene
 * posts any pending high score, clears the last-game results, drops texture references and
 * destroys this component before navigation.
 */
using UnityEngine;

[System.Serializable]
public class GUIEvironmentGameOptionsScript : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake from the object named ApplicationController; game mode checks, shared
	/// layout textures, UI sizes and game hand-off all go through it, so that object must exist.
	/// </summary>
	public TaskManagerScript taskMgrScript;
	public ArcadeScript arcadeScript;
	/// <summary>
	/// Menu controller on the same GameObject; it supplies the shared input data and owns popups
	/// and navigation between UI stages.
	/// </summary>
	public MenuControllerScript parentScript;
	
	/// <summary>
	/// Length of the three per-environment texture arrays; LoadUIAssetEnvironmentOptions fills only
	/// indices 0 and 1 by hand, so a larger value leaves null entries.
	/// </summary>
	private int MAX_ENVIRONMENTS = 2;
		
	// Popup States
	public ReviewPopupIDs eCurrentPopup;
	
	// Layout Objects
	public UIButtonObject[] buttons;
	public UIPaperObject paperBackground;
	public UIEnvironmentSelectObject environmentSelect;
	public UIHeaderStickerObject headerSticker;
	/// <summary>
	/// One editable name field per possible player, indexed by player slot; created only by
	/// InitialiseForPassNPlay, so it is null in the other modes.
	/// </summary>
	public UITextObject[] pnpNameTextFields;
	/// <summary>
	/// Read-only label per slot that shows the stored name, including the default label;
	/// DrawPassNPlay hides it while the real field has focus or holds text.
	/// </summary>
	public UITextObject[] pnpNameFakeTextField;
	
	/// <summary>
	/// Which button started the current exit transition; read once every button has finished
	/// shrinking, to choose the destination.
	/// </summary>
	public EnvironButtonIDs clickedButton;
	/// <summary>
	/// Set when leaving the screen; while true, Update stops refreshing uiInput and runs shrink
	/// animations instead of shake animations.
	/// </summary>
	public bool transitionAway;
	
	// High Score - Player entry stuff
	public UITextureObject titleSticker;
	public UITextureObject titleText;
	public UITextureObject horizontalDiv;
	public UITextureObject[] verticalDiv;
	public UITextObject[] columnTitle;
	public UITextObject[] columnValue;
	
	/// <summary>
	/// While true, OnGUI pulses a translucent green box over the high score name field.
	/// </summary>
	public bool highScoreFlash;
	public bool classicHighScore; //Bool used for personal best
	public bool arcadeHighScore; //Bool used for personal best
	/// <summary>
	/// Raw EIsHighScore result, as an int, for the last classic game; PerformPostToLeaderboard
	/// checks it to decide whether to log a local leaderboard stat.
	/// </summary>
	public int classicHighScoreType;
	public int arcadeHighScoreType;
	/// <summary>
	/// Name typed for a new high score; OnGUI reads it back from highScoreNameTextField on every
	/// GUI pass, and PerformPostToLeaderboard submits it.
	/// </summary>
	public string editUserNameForHighScore;
	/// <summary>
	/// Hint drawn in the name field while it is empty; set to the best known name for the current
	/// leaderboard.
	/// </summary>
	public string defaultInstruction;
	public UITextObject instructionTextField;
	public UITextObject highScoreNameTextField;
	public UITextObject highScoreTextField;
	public Color alphaGreen;
	public Color flashAlphaGreen;
	public float flashSpeed; // +ve => opaque. -ve => transparent
	/// <summary>
	/// Upper alpha bound for the flash, set to 54/255 by HiscoreSetupReturningFromGame.
	/// </summary>
	public float alphaMaxValue;
	
	//Personal Best
	public string userName;
	public int userScore;
	/// <summary>
	/// Best time from the profile: the integer part is whole minutes and the fractional part is a
	/// fraction of a minute.
	/// </summary>
	public float userTime;
	public int userTimeMins;
	public int userTimeSeconds;
	public string scoreString;
	public string timeString;
	
	// Communal stuff
	public UISideBlocks sideBlocks;
	
	// Pass and Play stuff
	public ClassicModeInformation playersInformation;
	
	// Resources - Textures
	public Texture2D enviroLeftButton;
	public Texture2D enviroRightButton;
	public Texture2D stickerClassic;
	public Texture2D stickerArcade;
	public Texture2D buttonAddPlayer;
	public Texture2D buttonArcade;
	public Texture2D buttonClassic;
	public Texture2D buttonPlay;
	public Texture2D buttonPnp;
	public Texture2D buttonHiscoresText;
	public Texture2D buttonRemovePlayer;
	/// <summary>
	/// Per-environment arrays, MAX_ENVIRONMENTS long, indexed by environment and passed whole to
	/// the environment picker.
	/// </summary>
	public Texture2D[] environmentBGTexture;
	public Texture2D[] environmentNameTexture;
	public Texture2D[] environmentUnlockMessageTexture;
	public Texture2D padlock;
	public Texture2D stickerPnp;
	public Texture2D stickerPlay;
	public Texture2D horizontalDivTexture;
	public Texture2D verticalDivTexture;
	public Texture2D boostsWhiteBGBox;
	public Texture2D achPopupTexture;
	
	// Logic required
	public UIInputData uiInput;
	/// <summary>
	/// Counts the button slots that are empty or have finished their exit animation; it is rebuilt
	/// every frame of the transition, and reaching 6 triggers navigation.
	/// </summary>
	public int doneCount;
	
	/// <summary>
	/// Order matters: the task manager must be found before loading, because
	/// LoadUIAssetEnvironmentOptions asks it for the game mode, and SetupScreen then uses the
	/// loaded textures.
	/// </summary>
	public virtual void Awake()
	{
		// Find the Task manager
		GameObject obj = null;
		obj = GameObject.Find("ApplicationController");
		if (obj)
			taskMgrScript = (TaskManagerScript)obj.GetComponent(typeof(TaskManagerScript));
		parentScript = (MenuControllerScript)GetComponent(typeof(MenuControllerScript));
		
		LoadUIAssetEnvironmentOptions();
		SetupScreen();
	}
	
	/// <summary>
	/// Loads only the textures the current mode draws. Arcade and classic load their title art plus
	/// the leaderboard dividers, and any other mode is handled as pass and play and loads the add
	/// and remove player art. Fields for the other modes stay null, which is why each mode has its
	/// own initialiser.
	/// </summary>
	public virtual void LoadUIAssetEnvironmentOptions()
	{
		// Load communal resources
		enviroLeftButton = TextureUtil.LoadTexture("Large_Left_Arrow");
		enviroRightButton = TextureUtil.LoadTexture("Large_Right_Arrow");
		
		if (taskMgrScript.GetGameModeArcade())
		{
			// Load Arcade resources
			stickerArcade = TextureUtil.LoadTexture("Sticker_Arcade");
			buttonArcade = TextureUtil.LoadTexture("Button_Arcade");
			buttonHiscoresText = TextureUtil.LoadTexture("Button_HiScores");
			horizontalDivTexture = TextureUtil.LoadTexture("Divider_Horizontal");
			verticalDivTexture = TextureUtil.LoadTexture("Divider_Vertical");
		}
		else if (taskMgrScript.GetGameModeClassic())
		{
			// Load Classic resources
			stickerClassic = TextureUtil.LoadTexture("Sticker_Classic");
			buttonClassic = TextureUtil.LoadTexture("Button_Classic");
			buttonHiscoresText = TextureUtil.LoadTexture("Button_HiScores");
			horizontalDivTexture = TextureUtil.LoadTexture("Divider_Horizontal");
			verticalDivTexture = TextureUtil.LoadTexture("Divider_Vertical");
		}
		else
		{
			// Load Pass and Play resources
			buttonPnp = TextureUtil.LoadTexture("Button_Pnp");
			buttonAddPlayer = TextureUtil.LoadTexture("Button_Add_player");
			buttonRemovePlayer = TextureUtil.LoadTexture("Button_Minus_player");
			stickerPnp = TextureUtil.LoadTexture("Sticker_Pnp");
		}
		buttonPlay = TextureUtil.LoadTexture("Button_Play");
		stickerPlay = TextureUtil.LoadTexture("Sticker_Play");
		
		// Load environment specific resources
		environmentBGTexture = new Texture2D[MAX_ENVIRONMENTS];
		// Index 0 and 1 line up across the background, name and unlock-message arrays, since the
		// picker indexes all three by the same environment index.
		environmentBGTexture[0] = TextureUtil.LoadTexture("EnviroA_image");
		environmentBGTexture[1] = TextureUtil.LoadTexture("EnviroB_image");
		
		environmentNameTexture = new Texture2D[MAX_ENVIRONMENTS];
		environmentNameTexture[0] = TextureUtil.LoadTexture("Apartment");
		environmentNameTexture[1] = TextureUtil.LoadTexture("Patio");
		
		environmentUnlockMessageTexture = new Texture2D[MAX_ENVIRONMENTS];
		environmentUnlockMessageTexture[0] = TextureUtil.LoadTexture("Build_24_Layers");
		environmentUnlockMessageTexture[1] = TextureUtil.LoadTexture("Build_24_Layers");
		
		padlock = TextureUtil.LoadTexture("padlock");
		
		boostsWhiteBGBox = TextureUtil.LoadTexture("Flashes");
		
		// Load presuplied textures
		achPopupTexture = TextureUtil.LoadTexture("EnviroB_image");
	}
	
	/// <summary>
	/// Formats a time stored as minutes plus a fraction into mm:ss, padding each part to two
	/// digits. Example: 3.5 gives mins 3 and seconds floor(0.5*60)=30, producing "03:30"; 12.25
	/// gives "12:15". Values of 100 minutes or more print all their digits.
	/// </summary>
	static string ConvertTimeFloatToTimeString(float time)
	{
		string returnString = null;
		int mins = Mathf.FloorToInt(time);
		int seconds = Mathf.FloorToInt((time - mins) * 60f);
		
		returnString = string.Empty;
		if (mins < 10)
			returnString += "0";
		returnString += mins + ":";
		if (seconds < 10)
			returnString += "0";
		returnString += seconds;
		
		return returnString;
	}
	
	/// <summary>
	/// Draws the whole screen on each GUI event and never changes navigation state; all input
	/// handling happens in Update.
	/// </summary>
	public virtual void OnGUI()
	{
		// Nothing is drawn while the interstitial reported by ChartboostExample is visible.
		if (ChartboostExample.IsInterstitialVisible())
			return;
		
		UITextObject.ApplyGUIShift();
		
		int width = taskMgrScript.UIWidth;
		int height = taskMgrScript.UIHeight;
		
		Rect tempRect = new Rect();
		
		// The shared skin is set before any control draws, so every field and button on this
		// screen uses it.
		GUI.skin = taskMgrScript.jengaSkin;
		
		//BackgroundObjects
		sideBlocks.Draw(TaskManagerScript.uiSmallWindowWidth, taskMgrScript.currentUIStage);
		// Background pieces are drawn first, so the table, fields and buttons sit on top of them.
		titleSticker.Draw();
		titleText.Draw();
		paperBackground.Draw();
		headerSticker.Draw();
		
		// Leaderboard content and its buttons appear only outside pass and play; pass and play
		// draws its player rows instead.
		if (!taskMgrScript.GetGameModePassNPlay())
		{
			// Highscores & Easy A's Buttons (Don't show these buttons for Pass and Play Mode)
			if (buttons[3] != null)
				buttons[3].Draw();
			// Slots 2 and 3 stay null in pass and play, and the null checks also guard against
			// layout changes.
			if (buttons[2] != null)
				buttons[2].Draw();
			
			// A qualifying result from the last game replaces the personal-best table with a name
			// entry field.
			if (classicHighScore || arcadeHighScore)
			{
				//New Highscore
				highScoreTextField.Draw();

				// Naming the control lets focus be tested by name. The field's text is read back
				// right after drawing, so edits reach editUserNameForHighScore on the same pass.
				GUI.SetNextControlName("enterHighscore");
				highScoreNameTextField.Draw();
				editUserNameForHighScore = highScoreNameTextField.GetText();
				
				if (editUserNameForHighScore == string.Empty)
					instructionTextField.Draw();
				
				if (highScoreFlash)
				{
					// Alpha moves by flashSpeed per second and bounces between 0 and
					// alphaMaxValue, reversing the sign at each bound and clamping to it. Example:
					// at 0.2 per second and a maximum of 54/255 (about 0.21), one rise or fall
					// takes about a second.
					flashAlphaGreen.a += flashSpeed * Time.deltaTime;
					if (flashAlphaGreen.a <= 0)
					{
						flashSpeed *= -1;
						flashAlphaGreen.a = 0;
					}
					else if (flashAlphaGreen.a >= alphaMaxValue)
					{
						flashSpeed *= -1;
						flashAlphaGreen.a = alphaMaxValue;
					}
					
					// Stretches the Flashes texture over the name field, tinted with the pulsing
					// colour; the zero-size source rect at the texture's centre samples a single
					// point.
					Graphics.DrawTexture(highScoreNameTextField.m_position, boostsWhiteBGBox, new Rect(0.5f,0.5f,0,0), 0,0,0,0, flashAlphaGreen);
				}
			}
			else
			{
				//Leaderboards
				horizontalDiv.Draw();
				// Personal-best table: one horizontal and two vertical dividers, three titles and
				// three values, all built by the mode initialiser.
				verticalDiv[0].Draw();
				verticalDiv[1].Draw();
				columnTitle[0].Draw();
				columnTitle[1].Draw();
				columnTitle[2].Draw();
				columnValue[0].Draw();
				columnValue[1].Draw();
				columnValue[2].Draw();
			}
		}
		else
		{
			DrawPassNPlay();
		}
		
		// The picker is drawn in every mode, but Play appears only while the environment on show
		// is unlocked, matching the checks in Update.
		environmentSelect.Draw();
		
		//Buttons
		if (buttons[0] != null)
			buttons[0].Draw();
		if (environmentSelect.GetEnvironmentUnlocked(environmentSelect.GetEnvironmentIndex()) && buttons[1] != null)
			buttons[1].Draw();
		
		// The popup is drawn last so it covers everything else.
		if (parentScript.GetDisplayPopup())
			parentScript.DisplayPopup();
	}
	
	/// <summary>
	/// Draws one editable name row per current player and writes any non-blank name straight into
	/// playersInformation. It then draws the add and remove buttons, greyed out at the 4-player and
	/// 2-player limits.
	/// </summary>
	public virtual void DrawPassNPlay()
	{
		Color grey;
		// Dim translucent grey tint used to draw the disabled add and remove art.
		grey = new Color(59f/255f, 59f/255f, 59f/255f, 54f/255f);
		
		for (int i = 0; i < playersInformation.GetNumberPlayers(); i++)
		{
			// Unique control name per slot, for example enteringPlayer2, so that slot's focus can
			// be tested below.
			string nameString = "enteringPlayer" + i;
			GUI.SetNextControlName(nameString);
			pnpNameTextFields[i].Draw(); // For re-entering Player Name.
			
			string curName = pnpNameTextFields[i].GetText();
			// A name made only of spaces collapses to empty, so it is not stored and the default
			// label keeps showing.
			if (ProfileManager.ContainsOnlySpaces(curName))
				curName = curName.Replace(" ", string.Empty);
			
			bool newName = !string.IsNullOrEmpty(curName);
			if (newName)
				playersInformation.SetPlayerName(i, curName);
			// The label hides while the player is typing in the slot or once the slot holds a real
			// name, and shows again otherwise.
			if (GUI.GetNameOfFocusedControl() == nameString || newName)
				pnpNameFakeTextField[i].SetEnabled(false);
			else if (!newName)
				pnpNameFakeTextField[i].SetEnabled(true);
			
			pnpNameFakeTextField[i].Draw();
		}
		
		// At 4 players only the add button's art is drawn, greyed out, and Update's release branch
		// ignores the button at that count.
		if (playersInformation.GetNumberPlayers() < 4)
		{
			if (buttons[4] != null)
				buttons[4].Draw();
		}
		else
		{
			if (buttons[4] != null)
				Graphics.DrawTexture(buttons[4].m_position, buttonAddPlayer, new Rect(0,0,1,1), 0,0,0,0, grey);
		}
		
		// Two players is the lower limit: at 2 or fewer the remove button is drawn greyed out, and
		// Update will not remove a player.
		if (playersInformation.GetNumberPlayers() > 2)
		{
			if (buttons[5] != null)
				buttons[5].Draw();
		}
		else
		{
			if (buttons[5] != null)
				Graphics.DrawTexture(buttons[5].m_position, buttonRemovePlayer, new Rect(0,0,1,1), 0,0,0,0, grey);
		}
	}
	
	/// <summary>
	/// Handles input and transitions each frame in a fixed order. It refreshes input, feeds text
	/// fields and button presses, consumes a release to pick a button, then runs the exit or idle
	/// animations. An open popup blocks most of this, and Escape either closes the popup or acts
	/// like Back.
	/// </summary>
	public virtual void Update()
	{
		// The side blocks update with the input held from the previous frame, before it is
		// refreshed below.
		sideBlocks.Update(uiInput);
		
		// Once leaving, input is no longer refreshed, so the released flag cleared during the
		// transition stays cleared.
		if (!transitionAway)
			uiInput = parentScript.GetUIInputData();
		// The high score name field exists only after HiscoreSetupReturningFromGame, hence the
		// null check.
		if (highScoreNameTextField != null && !parentScript.GetDisplayPopup())
			highScoreNameTextField.Check(uiInput.m_position, uiInput.m_released);
		
		if (!parentScript.GetDisplayPopup() && taskMgrScript.GetGameModePassNPlay())
		{
			// Loops over every slot, not just active players; slots above the current count still
			// receive Check calls even though DrawPassNPlay does not draw them.
			for (int i = 0; i < ClassicModeInformation.MAXIMUM_NUMBER_PLAYERS; i++)
			{
				if (pnpNameTextFields[i] != null)
					pnpNameTextFields[i].Check(uiInput.m_position, uiInput.m_released);
			}
		}
		
		if (!parentScript.GetDisplayPopup())
		{
			// While the pointer is down, buttons are checked with false; the release branch
			// further down passes true and acts on the result.
			if (uiInput.m_pressed || uiInput.m_touching)
			{
				if (buttons[0] != null)
					buttons[0].Check(uiInput.m_position, false);
				if (environmentSelect.GetEnvironmentUnlocked(environmentSelect.GetEnvironmentIndex()) && buttons[1] != null)
					buttons[1].Check(uiInput.m_position, false);
				
				// Outside pass and play the leaderboard buttons get press checks; in pass and play
				// a press instead copies the typed names into playersInformation.
				if (!taskMgrScript.GetGameModePassNPlay())
				{
					if (buttons[2] != null)
						buttons[2].Check(uiInput.m_position, false);
					if (buttons[3] != null)
						buttons[3].Check(uiInput.m_position, false);
				}
				else
					StorePlayerNames();
				
				if (buttons[4] != null)
					buttons[4].Check(uiInput.m_position, false);
				if (buttons[5] != null)
					buttons[5].Check(uiInput.m_position, false);
			}
		}
		
		// Notification timers advance before the checks below, so the pulse state reflects this
		// frame's values.
		ProfileManager.UpdateNotificationTimers();
		
		if (!taskMgrScript.GetGameModePassNPlay())
		{
			// Turns the pulse off as soon as either timer has run out, mirroring SetupScreen,
			// which turns it on only while a timer still has time left.
			if (ProfileManager.GetRecentHighScoreNotificationTime() <= 0 || ProfileManager.GetRecentAchievementNotificationTime() <= 0)
			{
				// Pulse plays a sound effect so only pulse the button when the notifications times are both greater than 0
				if (buttons[2] != null)
					buttons[2].m_bPulse = false;
				if (buttons[3] != null)
					buttons[3].m_bPulse = false;
			}
		}
		
		// The picker ignores input while a popup is open.
		if(!parentScript.GetDisplayPopup())
			environmentSelect.Update(uiInput, false);
		
		// Escape closes an open popup; otherwise it starts the Back transition, stopping sound
		// effect 1 and then playing it.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (parentScript.GetDisplayPopup())
				parentScript.ClosePopup();
			else
			{
				clickedButton = EnvironButtonIDs.BACK;
				transitionAway = true;
				AudioManager.StopSoundEffect(1);
				AudioManager.Play(AudioTag.SOUNDFX, 1, 1f, 1f, false);
			}
		}
		
		//If user has clicked...
		if (!parentScript.GetDisplayPopup() && uiInput.m_released)
		{	
			// The release is consumed here, so it cannot trigger a button again on a later frame;
			// every check below still uses this frame's position.
			uiInput.m_released = false;
			
			//If they've clicked BACK
			if (buttons[0] != null && buttons[0].Check(uiInput.m_position, true))
			{
				// Each matching check overwrites clickedButton, so the last matching branch
				// decides the destination.
				clickedButton = EnvironButtonIDs.BACK;
				transitionAway = true;
			}
			
			//If they've clicked PLAY
			if (environmentSelect.GetEnvironmentUnlocked(environmentSelect.GetEnvironmentIndex()) && buttons[1] != null && buttons[1].Check(uiInput.m_position, true))
			{
				// Play can be clicked only while the environment on show is unlocked.
				clickedButton = EnvironButtonIDs.PLAY;
				transitionAway = true;
			}
			
			//If they've clicked Hi-scores / Easy A's button
			if (!taskMgrScript.GetGameModePassNPlay())
			{
				// Both leaderboard graphics, slots 2 and 3, lead to the same high score
				// destination.
				if ((buttons[2] != null && buttons[2].Check(uiInput.m_position, true)) ||
					(buttons[3] != null && buttons[3].Check(uiInput.m_position, true)))
				{
					clickedButton = EnvironButtonIDs.HI_SCORES_TEXT;
					transitionAway = true;
				}
			}
			
			// If they clicked +
			if (playersInformation.GetNumberPlayers() < 4 && buttons[4] != null && buttons[4].Check(uiInput.m_position, true))
			{
				// Adding a player reloads every slot's fields from playersInformation, so the new
				// slot shows its default label with an empty editable field.
				playersInformation.AddPlayer();
				RetrievePlayerNames();
			}
			
			// If they clicked -
			if (playersInformation.GetNumberPlayers() > 2 && buttons[5] != null && buttons[5].Check(uiInput.m_position, true))
				playersInformation.RemovePlayer();
		}
		// Exit popup
		else if (uiInput.m_released && parentScript.GetPopupMessageType() == PopupMessageType.UNLOCKED_ENVIRONMENT)
		{
			// With a popup open, a release closes it only when it is the unlocked-environment
			// notice.
			parentScript.ClosePopup();
		}
		
		// Runs every frame until finished: each of the six slots is marked transitioning and
		// shrunk, and doneCount is rebuilt from zero, with null slots counting as finished.
		if (transitionAway)
		{
			sideBlocks.SetTransistionOut();
			doneCount = 0;
			uiInput.m_released = false;
			
			environmentSelect.SetTransitioningOut(true);
			for (int i = 0; i < 6; i++)
			{
				if (buttons[i] != null)
				{
					buttons[i].SetTransitioningOut(true);
					buttons[i].Update(uiInput, false);
					buttons[i].PerformShrinkAnimation();
					if (buttons[i].m_transitionState == (int)ETransitionStates.DONE)
						doneCount++;
				}
				else
				{
					doneCount++;
				}
			}
			
			// With every slot finished, clickedButton picks the destination, and EndScene runs
			// before each navigation call.
			if (doneCount == 6)
			{
				if (clickedButton == EnvironButtonIDs.BACK)
				{
					EndScene();
					parentScript.NavigateBackUI();
				}
				else if (clickedButton == EnvironButtonIDs.HI_SCORES_TEXT)
				{
					EndScene();
					parentScript.NavigateToUIStage(UIStage.LeaderBoardOptions);
				}
				else if (clickedButton == EnvironButtonIDs.PLAY)
				{
					//Pass environment and user information on to TaskManager
					int environIndex = environmentSelect.GetEnvironmentIndex();
					// The index is read when the animation ends, and nothing is handed to the task
					// manager unless that environment is unlocked.
					if (environmentSelect.GetEnvironmentUnlocked(environIndex))
					{
						taskMgrScript.SetEnvironmentIndex(environIndex);
						
						if (taskMgrScript.GetGameModePassNPlay())
						{
							//Pass Name Information
							taskMgrScript.SetPlayers(playersInformation.GetNumberPlayers());
							for (int i = 0; i < playersInformation.GetNumberPlayers(); i++)
								taskMgrScript.SetPlayerName(i, playersInformation.GetPlayerName(i));
						}
						
						// A change from the profile's stored default environment is logged as a
						// settings change for classic or arcade; ENV_USED is logged on every
						// successful Play.
						int prevEnvironIndex = ProfileManager.GetPrefDefaultEnvironment();
						if (prevEnvironIndex != taskMgrScript.GetEnvironmentIndex())
						{
							//Stat logging for changing the environment
							if (taskMgrScript.GetGameModeClassic())
								StatLog.LogStat(EStatItem.CLASSIC_SETTINGS_CHANGED, 0);
							else if (taskMgrScript.GetGameModeArcade())
								StatLog.LogStat(EStatItem.ARCADE_SETTINGS_CHANGED, 0);
						}
						StatLog.LogStat(EStatItem.ENV_USED, taskMgrScript.GetEnvironmentIndex());
						
						// Classic mode? Start Tutorial
						if (taskMgrScript.GetGameModeArcade())
						{
							EndScene();
							parentScript.NavigateToUIStage(UIStage.ArcadePowerUp);
						}
						else
						{
							EndScene();
							parentScript.NavigateToUIStage(UIStage.Idle);
							StartCoroutine(taskMgrScript.StartTutorialScene());
						}
					}	
				}
			}
				
		}
		else
		{
			// Idle state: buttons update with the live input and run their shake animation.
			for (int i = 0; i < 6; i++)
			{
				if (buttons[i] != null)
				{
					buttons[i].Update(uiInput, false);
					buttons[i].PerformShakeAnimation();
				}
			}
		}
	}
	
	/// <summary>
	/// Builds every layout object once, from Awake; it needs the textures loaded first. Button
	/// slots are 0 Back, 1 Play, 2 high scores, 3 the fake text button, 4 add player and 5 remove
	/// player. Slots a mode does not use stay null, and the transition counts them as finished.
	/// </summary>
	public virtual void SetupScreen()
	{
		// Shared scale and auto-scale duration passed to every button built here.
		Vector2 scale = new Vector2(0.1f, 0.1f);
		float autoScaleDuration = 12;
		
		Rect tempRect = new Rect();
		
		sideBlocks = new UISideBlocks();
		
		buttons = new UIButtonObject[6];
		
		tempRect = Controls.CreateRect(26, 183, taskMgrScript.paperTop);
		paperBackground = new UIPaperObject(tempRect, 1, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		// The middle section's height scales with the UI's vertical factor.
		paperBackground.SetMidSectionHeight(60*TaskManagerScript.uiScaleFactor.y);
		
		tempRect = Controls.CreateRect(152, 164, taskMgrScript.headerSticker);
		headerSticker = new UIHeaderStickerObject(tempRect, -4.4f, taskMgrScript.headerSticker, string.Empty);
		
		// Player info is created before names are set, so pass and play can seed player 1's name
		// below.
		playersInformation = new ClassicModeInformation();
		playersInformation.Initialise();
		
		//Set User Name
		userName = string.Empty;

		//Code for Leaderboard Mode goes here
		if (!taskMgrScript.GetGameModePassNPlay())
		{
			// Arcade personal bests come from the KIOSK board and classic ones from the CLASSIC
			// board.
			EProfileLeaderboard board;
			if (taskMgrScript.GetGameModeArcade())
				board = EProfileLeaderboard.KIOSK;
			else
				board = EProfileLeaderboard.CLASSIC;
			
			userName = GetBestNameToSubmit(board);
			userScore = ProfileManager.GetBestScoreForLeaderboard(board);
			userTime = ProfileManager.GetBestTimeForLeaderboard(board);
			// Splits the best time into whole minutes and seconds, and both being zero is treated
			// as no record, shown as dashes. Example: 2.75 gives 2 minutes and 45 seconds, so the
			// time reads "02:45".
			userTimeMins = (int)userTime;
			userTimeSeconds = (int)((userTime - userTimeMins) * 60f);
			if (userTimeMins == 0 && userTimeSeconds == 0)
			{
				scoreString = "- -";
				timeString = "- -";
			}
			else
			{
				scoreString = string.Empty + userScore;
				timeString = ConvertTimeFloatToTimeString(userTime);
			}
			
			// The same best name serves as the hint shown when the high score name field is empty.
			defaultInstruction = GetBestNameToSubmit(board);
			editUserNameForHighScore = userName;
			
			//Horizontal Divider
			tempRect.x = paperBackground.m_position.x + 40*TaskManagerScript.uiScaleFactor.x;
			// Dividers are positioned from the paper's origin using the UI scale factors, so they
			// follow the paper on any screen size.
			tempRect.y = paperBackground.m_position.y + 117*TaskManagerScript.uiScaleFactor.y;
			tempRect.width = paperBackground.m_position.width - 80*TaskManagerScript.uiScaleFactor.x;
			tempRect.height = 16*TaskManagerScript.uiScaleFactor.y;
			horizontalDiv = new UITextureObject(tempRect, horizontalDivTexture);
			//Vertical Dividers
			verticalDiv = new UITextureObject[2];
			tempRect.x = paperBackground.m_position.x + 288*TaskManagerScript.uiScaleFactor.x;
			tempRect.y = paperBackground.m_position.y + 77*TaskManagerScript.uiScaleFactor.y;
			tempRect.width = 16*TaskManagerScript.uiScaleFactor.x;
			tempRect.height = 120*TaskManagerScript.uiScaleFactor.y;
			verticalDiv[0] = new UITextureObject(tempRect, verticalDivTexture);
			// The second vertical divider sits 138 scaled units to the right of the first and
			// shares its size.
			tempRect.x += 138*TaskManagerScript.uiScaleFactor.x;
			verticalDiv[1] = new UITextureObject(tempRect, verticalDivTexture);
		}
		else //Code for Pass n Play Mode goes here
		{
			//Get GameCenter Name
			if (GCLibPlugin.GCLib_CheckSupported() == 1)
			{
				// The alias is used only when the plugin reports support, fully loaded player data
				// and successful authentication, each as 1; otherwise player 1 keeps its default
				// name.
				if (GCLibPlugin.GCLib_IsAllPlayerDataLoaded() == 1)
				{
					if (GCLibPlugin.GCLib_GetAuthenticationResult() == 1)
						userName = GCLibPlugin.GCLib_GetLocalPlayerAlias();
				}
			}
			
			if (!string.IsNullOrEmpty(userName))
				playersInformation.SetPlayerName(0, userName);
		}
		
		// Header Sticker
		if (taskMgrScript.GetGameModePassNPlay())
		{
			headerSticker.m_text.SetText("Players");
			
			// InitialiseForPassNPlay also rebuilds paperBackground and creates buttons 4 and 5.
			InitialiseForPassNPlay();
		}
		else if (taskMgrScript.GetGameModeClassic())
		{
			headerSticker.m_text.SetText("Personal Best");
			
			InitialiseForClassic();
		}
		else if (taskMgrScript.GetGameModeArcade())
		{
			headerSticker.m_text.SetText("Personal Best");
			
			InitialiseForArcade();
		}
		
		//Environment Select
		environmentSelect = new UIEnvironmentSelectObject
		(
		  Controls.CreateRect(56, 550, 525, 242),
		   ProfileManager.GetPrefDefaultEnvironment(),
		   environmentBGTexture,
		   environmentNameTexture,
		   environmentUnlockMessageTexture,
		   padlock,
		   enviroLeftButton,
		   enviroRightButton
		   );
		
		// The unlock popup and the leaderboard buttons exist only outside pass and play.
		if (!taskMgrScript.GetGameModePassNPlay())
		{
			bool isMac = taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC;
			
			//Check recently unlocked items - If we do have some, load popups. If we don't, don't load them.
			EUnlockableItem item = taskMgrScript.GetRecentlyUnlockedItem();
			if (item == EUnlockableItem.ENVIRONMENT_A)
				parentScript.DefinePopup(PopupMessageType.UNLOCKED_ENVIRONMENT, null, PopupType.NOTICE, PopupSize.MEDIUM);
			
			//Build 24 Layers Text (fake button)
			tempRect = Controls.CreateRect(426, 352, taskMgrScript.buttonHighscores);
			buttons[3] = new UIButtonObject(tempRect,
										   tempRect,
										   0,
										   string.Empty,
										   TextStyle.WHITE,
										   taskMgrScript.buttonHighscores,
										   autoScaleDuration,
										   0.22f, 
										   scale);
		
			tempRect = Controls.CreateRect(270, 400, buttonHiscoresText);
			buttons[2] = new UIButtonObject(tempRect,
										   tempRect,
										   0,
										   string.Empty,
										   TextStyle.WHITE,
										   buttonHiscoresText,
										   autoScaleDuration,
										   0.22f, 
										   scale);

			// Demo builds disable both leaderboard buttons.
			if (SysInfoLibPlugin.SI_AppIsDemo())
			{
				buttons[3].SetEnabled(false);
				buttons[2].SetEnabled(false);
			}
			
			// Both leaderboard buttons pulse only while a recent high score or achievement still
			// has notification time left, and Update switches the pulse off once either timer runs
			// out.
			if ((ProfileManager.RecentlyGotHighScore() && ProfileManager.GetRecentHighScoreNotificationTime() > 0) ||
				(ProfileManager.RecentlyGotAchievement() && ProfileManager.GetRecentAchievementNotificationTime() > 0))
			{
				//Pulse the leaderboard button
				buttons[2].m_bPulse = true;
				buttons[2].m_fPulseSize = 0.2f;
				buttons[2].m_fPulseDuration = 0.87f;
				
				buttons[3].m_bPulse = true;
				buttons[3].m_fPulseSize = 0.2f;
				buttons[3].m_fPulseDuration = 0.87f;
			}
			else
			{
				buttons[2].m_bPulse = false;
				buttons[3].m_bPulse = false;
			}
		}
		
		// Back and Play are built in every mode.
		tempRect = Controls.CreateRect(4, 865, taskMgrScript.buttonBack);
		buttons[0] = new UIButtonObject(tempRect,
									   tempRect,
										0,
										string.Empty,
									   TextStyle.WHITE,
									   taskMgrScript.buttonBack,
									   autoScaleDuration,
									   0.423f, 
									   scale);
		
		tempRect = Controls.CreateRect(432, 834, buttonPlay);
		buttons[1] = new UIButtonObject(tempRect,
									   tempRect,
									   0,
										string.Empty,
									   TextStyle.WHITE,
									   buttonPlay,
									   autoScaleDuration,
									   0.479f, 
									   scale);		

		// Takes the menu controller's shared input object and resets it, so input left over from
		// the previous screen does not act here.
		uiInput = parentScript.GetUIInputData();
		uiInput.Reset();
		transitionAway = false;
	}
	
	/// <summary>
	/// Lays out the arcade title art and a three-column personal-best table (name, score, time)
	/// relative to the paper, then decides whether the last arcade game earned a high score entry.
	/// It relies on userName, scoreString and timeString, which SetupScreen has already set.
	/// </summary>
	public virtual void InitialiseForArcade()
	{
		Rect rect;
		
		//Header Sticker (with actual title theme)
		rect = Controls.CreateRect(248, 9, stickerArcade);
		titleSticker = new UITextureObject(rect, stickerArcade);
		rect = Controls.CreateRect(67, 9, buttonArcade);
		titleText = new UITextureObject(rect, buttonArcade);
		
		//Table
		columnTitle = new UITextObject[3];
		rect = Controls.CreateRect(0, 0, 218, 64);
		rect.x = paperBackground.m_position.x + 40*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 63*TaskManagerScript.uiScaleFactor.y;
		columnTitle[0] = new UITextObject(rect, string.Empty, TextStyle.BLACK, false, 0);
		rect = Controls.CreateRect(0, 0, 112, 64);
		rect.x = paperBackground.m_position.x + 302*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 63*TaskManagerScript.uiScaleFactor.y;
		columnTitle[1] = new UITextObject(rect, "SCORE", TextStyle.BLACK, false, 0);
		rect = Controls.CreateRect(0, 0, 110, 64);
		rect.x = paperBackground.m_position.x + 442*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 63*TaskManagerScript.uiScaleFactor.y;
		columnTitle[2] = new UITextObject(rect, "TIME", TextStyle.BLACK, false, 0);
		
		columnValue = new UITextObject[3];
		rect = Controls.CreateRect(0, 0, 218, 64);
		rect.x = paperBackground.m_position.x + 40*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 117*TaskManagerScript.uiScaleFactor.y;
		columnValue[0] = new UITextObject(rect, string.Empty, TextStyle.BLACK, false, 0);
		columnValue[0].SetTextWithinBounds(userName);
		rect = Controls.CreateRect(0, 0, 156, 64);
		rect.x = paperBackground.m_position.x + 286*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 117*TaskManagerScript.uiScaleFactor.y;
		columnValue[1] = new UITextObject(rect, scoreString, TextStyle.BLACK, false, 0);
		rect = Controls.CreateRect(0, 0, 156, 64);
		rect.x = paperBackground.m_position.x + 430*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 117*TaskManagerScript.uiScaleFactor.y;
		columnValue[2] = new UITextObject(rect, timeString, TextStyle.BLACK, false, 0);
		
		//Set last leaderboard we viewed (here)
		taskMgrScript.SetLastViewedLeaderboard(LeaderboardViewMode.VIEW_ARCADE);
		
		// Any EIsHighScore result at or above HIGH_SCORE_BUT_NOT_BEST_ENTRY counts as a high
		// score, except in demo builds.
		arcadeHighScoreType = ProfileManager.IsHighScore(EProfileLeaderboard.KIOSK, taskMgrScript.GetLastArcadeGameScore(), taskMgrScript.GetLastArcadeGameTime());
		if (SysInfoLibPlugin.SI_AppIsDemo())
			arcadeHighScore = false;
		else
			arcadeHighScore = (arcadeHighScoreType < (int)EIsHighScore.HIGH_SCORE_BUT_NOT_BEST_ENTRY ? false : true);
		// The flash follows the high score flag, and a high score also builds the name entry
		// fields that OnGUI shows in place of the table.
		highScoreFlash = arcadeHighScore;
		
		if (arcadeHighScore)
			HiscoreSetupReturningFromGame(taskMgrScript.GetLastArcadeGameScore());
	}
	
	/// <summary>
	/// Same layout as arcade, but with the classic art, a HEIGHT column instead of SCORE, the
	/// classic leaderboard and the last classic game's result.
	/// </summary>
	public virtual void InitialiseForClassic()
	{
		Rect rect;
		
		//Header Sticker (with actual title theme)
		rect = Controls.CreateRect(26, 28, stickerClassic);
		titleSticker = new UITextureObject(rect, stickerClassic);
		rect = Controls.CreateRect(110, 28, buttonClassic);
		titleText = new UITextureObject(rect, buttonClassic);
		
		//Table
		columnTitle = new UITextObject[3];
		rect = Controls.CreateRect(0, 0, 218, 64);
		rect.x = paperBackground.m_position.x + 40*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 63*TaskManagerScript.uiScaleFactor.y;
		columnTitle[0] = new UITextObject(rect, string.Empty, TextStyle.BLACK, false, 0);
		rect = Controls.CreateRect(0, 0, 126, 64);
		rect.x = paperBackground.m_position.x + 300*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 63*TaskManagerScript.uiScaleFactor.y;
		columnTitle[1] = new UITextObject(rect, "HEIGHT", TextStyle.BLACK, false, 0);
		rect = Controls.CreateRect(0, 0, 110, 64);
		rect.x = paperBackground.m_position.x + 442*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 63*TaskManagerScript.uiScaleFactor.y;
		columnTitle[2] = new UITextObject(rect, "TIME", TextStyle.BLACK, false, 0);
		
		columnValue = new UITextObject[3];
		rect = Controls.CreateRect(0, 0, 218, 64);
		rect.x = paperBackground.m_position.x + 40*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 117*TaskManagerScript.uiScaleFactor.y;
		columnValue[0] = new UITextObject(rect, string.Empty, TextStyle.BLACK, false, 0);
		columnValue[0].SetTextWithinBounds(userName);
		rect = Controls.CreateRect(0, 0, 156, 64);
		rect.x = paperBackground.m_position.x + 286*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 117*TaskManagerScript.uiScaleFactor.y;
		columnValue[1] = new UITextObject(rect, scoreString, TextStyle.BLACK, false, 0);
		rect = Controls.CreateRect(0, 0, 156, 64);
		rect.x = paperBackground.m_position.x + 430*TaskManagerScript.uiScaleFactor.x;
		rect.y = paperBackground.m_position.y + 117*TaskManagerScript.uiScaleFactor.y;
		columnValue[2] = new UITextObject(rect, timeString, TextStyle.BLACK, false, 0);
		
		//Set last leaderboard we viewed (here)
		taskMgrScript.SetLastViewedLeaderboard(LeaderboardViewMode.VIEW_CLASSIC);
		
		// Compares the last classic game's score and time against the CLASSIC board; EndScene
		// later zeroes those values.
		classicHighScoreType = ProfileManager.IsHighScore(EProfileLeaderboard.CLASSIC, taskMgrScript.GetLastClassicGameScore(), taskMgrScript.GetLastClassicGameTime());
		if (SysInfoLibPlugin.SI_AppIsDemo())
			classicHighScore = false;
		else
			classicHighScore = (classicHighScoreType < (int)EIsHighScore.HIGH_SCORE_BUT_NOT_BEST_ENTRY ? false : true);
		highScoreFlash = classicHighScore;
		
		if (classicHighScore)
			HiscoreSetupReturningFromGame(taskMgrScript.GetLastClassicGameScore());
	}
	
	/// <summary>
	/// Builds a name field and an overlay label for every slot, the add and remove buttons, and the
	/// title art. Rows start at y 263 and step down 54 units each, so slot 3 sits at 425.
	/// </summary>
	public virtual void InitialiseForPassNPlay()
	{
		Vector2 scale = new Vector2(0.1f, 0.1f);
		float autoScaleDuration = 12;
		
		Rect tempRect = new Rect();
		
		pnpNameTextFields = new UITextObject[ClassicModeInformation.MAXIMUM_NUMBER_PLAYERS];
		pnpNameFakeTextField = new UITextObject[ClassicModeInformation.MAXIMUM_NUMBER_PLAYERS];
		
		for (int i = 0; i < ClassicModeInformation.MAXIMUM_NUMBER_PLAYERS; i++)
		{
			int yOffset = 263;
			int xOffset = 68;
			pnpNameTextFields[i] = new UITextObject(Controls.CreateRect(xOffset, yOffset + (i*54), 384, 50), string.Empty, TextStyle.BLACK, true, i);
			pnpNameFakeTextField[i] = new UITextObject(Controls.CreateRect((int)(xOffset + taskMgrScript.GetUITextEntryPaddingLarge()), yOffset + (i*54), 384, 50), string.Empty, TextStyle.BLACK, false, 0);
			// The label is shifted right by the text entry padding plus 5 more, so it lines up
			// with where typed text begins.
			pnpNameFakeTextField[i].m_position.x += 5;
			pnpNameFakeTextField[i].m_anchor = TextAnchor.MiddleLeft;
		}
		
		tempRect = Controls.CreateRect(26, 183, taskMgrScript.paperTop);
		paperBackground = new UIPaperObject(tempRect, 2, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		
		// Fills both field sets from playersInformation, so both arrays must be fully built above.
		RetrievePlayerNames();
		
		tempRect = Controls.CreateRect(494, 267, buttonAddPlayer);
		buttons[4] = new UIButtonObject(tempRect,
										   tempRect,
										   0,
										   string.Empty,
										   TextStyle.WHITE,
										   buttonAddPlayer,
										   autoScaleDuration,
										   0.319f, scale);
		
		tempRect = Controls.CreateRect(494, 377, buttonRemovePlayer);
		buttons[5] = new UIButtonObject(tempRect,
										   tempRect,
										   0,
										   string.Empty,
										   TextStyle.WHITE,
										   buttonRemovePlayer,
										   autoScaleDuration,
										   0.319f, scale);
		
		tempRect = Controls.CreateRect(53, 21, stickerPnp);
		titleSticker = new UITextureObject(tempRect, stickerPnp);
		tempRect = Controls.CreateRect(110, 28, buttonPnp);
		titleText = new UITextureObject(tempRect, buttonPnp);
		// Only the title text is drawn tilted, by -8.
		titleText.m_rotation = -8;
		
		//Set last leaderboard we viewed (here) - default to Classic
		taskMgrScript.SetLastViewedLeaderboard(LeaderboardViewMode.VIEW_CLASSIC);
	}
	
	//GENERAL
	public virtual void RetrievePlayerNames()
	{
		// Copies names for all slots into both field sets. The editable field gets an empty string
		// when the name equals the default "Player N" (for example "Player 3" for slot 2), so only
		// the label shows it.
		for (int i = 0; i < ClassicModeInformation.MAXIMUM_NUMBER_PLAYERS; i++)
		{
			string theDefaultPlayerString = "Player " + (i + 1);
			string fullName = playersInformation.GetPlayerName(i);
			string name = fullName == theDefaultPlayerString ? string.Empty : fullName;
			
			pnpNameTextFields[i].SetText(name);
			pnpNameFakeTextField[i].SetText(fullName);
		}
	}
	
	/// <summary>
	/// Copies each slot's typed text into playersInformation, skipping slots whose text is empty or
	/// only spaces, so those keep their stored name.
	/// </summary>
	public virtual void StorePlayerNames()
	{
		for (int i = 0; i < ClassicModeInformation.MAXIMUM_NUMBER_PLAYERS; i++)
		{
			string name = pnpNameTextFields[i].GetText();
			string tempName = name;
			if (ProfileManager.ContainsOnlySpaces(name))
				tempName = name.Replace(" ", string.Empty);
			if (!string.IsNullOrEmpty(tempName))
				playersInformation.SetPlayerName(i, name);
		}
	}
	
	public virtual int GetNumberPlayers()
	{
		return playersInformation.GetNumberPlayers();
	}
	
	/// <summary>
	/// Tears the screen down: hides keyboards, posts a pending classic or arcade high score, and
	/// zeroes the last-game scores and times that the initialisers compare against the
	/// leaderboards.
	/// </summary>
	public virtual void EndScene()
	{
		UITextObject.HideAllKeyboards();
		
		if (classicHighScore)
		{
			PerformPostToLeaderboard (EProfileLeaderboard.CLASSIC);
		}
		else if (arcadeHighScore)
		{
			PerformPostToLeaderboard (EProfileLeaderboard.KIOSK);
		}
			
		taskMgrScript.ResetRecentlyUnlockedItem();
		taskMgrScript.SetLastClassicGameScore(0);
		taskMgrScript.SetLastClassicGameTime(0);
		taskMgrScript.SetLastArcadeGameScore(0);
		taskMgrScript.SetLastArcadeGameTime(0);
		
		// Texture fields are cleared before UnloadUnusedAssets, so this component no longer holds
		// any of them.
		enviroLeftButton = null;
		enviroRightButton = null;
		stickerClassic = null;
		stickerArcade = null;
		buttonAddPlayer = null;
		buttonArcade = null;
		buttonClassic = null;
		buttonPlay = null;
		buttonPnp = null;
		buttonHiscoresText = null;
		buttonRemovePlayer = null;
		environmentBGTexture = null;
		environmentNameTexture = null;
		environmentUnlockMessageTexture = null;
		horizontalDivTexture = null;
		verticalDivTexture = null;
		padlock = null;
		stickerPnp = null;
		stickerPlay = null;
		boostsWhiteBGBox = null;
		achPopupTexture = null;
		
		// Destroying this component stops its Update and OnGUI, so navigation afterwards runs
		// without this screen.
		GameObject.Destroy(this);
		Resources.UnloadUnusedAssets();
	}
	
	//HI SCORES
	public virtual void PerformPostToLeaderboard (EProfileLeaderboard boardType)
	{
		//Check if the editName is just whitespace or empty or null
		string temp = editUserNameForHighScore;
		// A blank or all-space name falls back to GetBestNameToSubmit, which never returns empty.
		if (ProfileManager.ContainsOnlySpaces(editUserNameForHighScore))
			temp = editUserNameForHighScore.Replace(" ", string.Empty);
		if (string.IsNullOrEmpty(temp))
			editUserNameForHighScore = GetBestNameToSubmit(boardType);
			
		// boardType only chooses the fallback name; the board actually submitted follows the
		// flags, arcade first. A local leaderboard stat is logged only for
		// HIGH_SCORE_AND_BEST_ENTRY or BEST_TIME_AND_SCORE.
		if (arcadeHighScore)
		{
			ProfileManager.SubmitScore(EProfileLeaderboard.KIOSK, editUserNameForHighScore, taskMgrScript.GetLastArcadeGameScore (), taskMgrScript.GetLastArcadeGameTime());
			if (arcadeHighScoreType == (int)EIsHighScore.HIGH_SCORE_AND_BEST_ENTRY ||
				arcadeHighScoreType == (int)EIsHighScore.BEST_TIME_AND_SCORE)
				StatLog.LogStat(EStatItem.GOT_LOCAL_LEADERBOARD_ENTRY, 0);
		}
		else if (classicHighScore)
		{
			ProfileManager.SubmitScore(EProfileLeaderboard.CLASSIC, editUserNameForHighScore, taskMgrScript.GetLastClassicGameScore (), taskMgrScript.GetLastClassicGameTime());
			if (classicHighScoreType == (int)EIsHighScore.HIGH_SCORE_AND_BEST_ENTRY ||
				classicHighScoreType == (int)EIsHighScore.BEST_TIME_AND_SCORE)
				StatLog.LogStat(EStatItem.GOT_LOCAL_LEADERBOARD_ENTRY, 0);
		}
		// After any submission the profile is flushed and an online-post stat is logged.
		if (arcadeHighScore || classicHighScore)
		{
			ProfileManager.RequestFlush();
			StatLog.LogStat(EStatItem.POSTED_SCORE_TO_ONLINE, 0);
		}
	}
	
	/// <summary>
	/// Builds the high score entry UI: a "Hi-score:" caption showing hiScore, an editable name
	/// field, and a left-aligned hint field shifted right by the entry padding.
	/// </summary>
	public virtual void HiscoreSetupReturningFromGame(int hiScore)
	{
		Rect tempRect = new Rect();
		
		string name = editUserNameForHighScore;
		// The name field starts empty when the current name is empty or the default Player or
		// PLAYER, so the hint shows instead.
		if (string.IsNullOrEmpty(editUserNameForHighScore) || editUserNameForHighScore == "Player" || editUserNameForHighScore == "PLAYER")
			name = string.Empty;
		
		tempRect = Controls.CreateRect(26, 232, taskMgrScript.paperTop.width, 64);
		highScoreTextField = new UITextObject(tempRect, "Hi-score: " + hiScore, TextStyle.BLACK, false, 0);
		
		tempRect = Controls.CreateRect(0, 0, 508, 64);
		tempRect.x = paperBackground.m_position.x + 40*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = paperBackground.m_position.y + 117*TaskManagerScript.uiScaleFactor.y;
		highScoreNameTextField = new UITextObject(tempRect, name, TextStyle.BLACK, true, 0);
		tempRect.x += taskMgrScript.GetUITextEntryPaddingLarge();
		instructionTextField = new UITextObject(tempRect, string.Empty, TextStyle.BLACK, false, 0);
		instructionTextField.m_anchor = TextAnchor.MiddleLeft;
		instructionTextField.SetEnabled(true);
		
		instructionTextField.SetTextWithinBounds(defaultInstruction);
		
		// The flash starts as dark green at alpha 54/255 and rises at 0.2 per second.
		alphaMaxValue = (float)54f/255f;
		alphaGreen = new Color((float)4f/255f, (float)59f/255f, (float)4f/255f, alphaMaxValue);
		flashAlphaGreen = alphaGreen;
		flashSpeed = 0.2f;
	}
	
	/// <summary>
	/// Chooses a name in order: the profile's best name on that board, then the Game Center alias
	/// when supported, authenticated and loaded, then "Player". The result is never empty.
	/// </summary>
	public virtual string GetBestNameToSubmit (EProfileLeaderboard boardType)
	{
		//Personal best name first
		string name = ProfileManager.GetBestNameForLeaderboard(boardType);
		
		//If empty then get these names
		if (string.IsNullOrEmpty(name))
		{
			// If we have a local Player?
			if (GCLibPlugin.GCLib_CheckSupported() == 1 &&
				GCLibPlugin.GCLib_IsAuthenticated() == 1 &&
				GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1)
				name = GCLibPlugin.GCLib_GetLocalPlayerAlias();
			// Or none - use default.
			if (string.IsNullOrEmpty(name))
				name = "Player";
		}
			
		return name;
	}
}

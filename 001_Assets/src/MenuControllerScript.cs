/*
 * Runs the menu scene's UI: when level 1 loads, it fetches the task and online managers from the
 * ApplicationController object, copies shared styles, materials and scale values into static
 * fields on Controls and UIButtonObject, loads the popup textures and opens the screen for the
 * task manager's current UI stage. Navigation pushes or pops stages on the task manager's stack
 * and then adds a new GUI component for the chosen stage to this game object. A single modal popup
 * lives in fields: DefinePopup (through SetupPopup) builds its paper, text, image and buttons,
 * DisplayPopup draws and animates it each GUI pass, the Check methods test input against it, and
 * ClosePopup resets it. GetUIInputData gives screens one shared input record with Y flipped to GUI
 * coordinates.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MenuControllerScript : MonoBehaviour
{
//Menu Controller Component
	public  TaskManagerScript  taskMgrScript; 
	public  InputMgr inputMgrScript; 
	/// <summary>
	/// OnLevelWasLoaded sets its clientGameObject to the MenuController object and OnDisable clears
	/// it, so the online manager only has a client while this component is enabled.
	/// </summary>
	public  OnlineMultiplayerManagerScript onlineMgrScript; 
	public  Controls controlsScript; 
	public  GUILaunchScript launchScript; 
	/// <summary>
	/// Each GUI script field holds the component most recently added for its stage by
	/// SetUIRequiredScript.
	/// </summary>
	public  GUIMainMenuScript mainMenuScript; 
	public  GUILeaderboadScript leaderboadGUIScript; 
	public  GUIOptionsScript optionsGUIScript; 
	public  GUIEvironmentGameOptionsScript environmentGameOptionsGUIScript; 
	public GUIOnlineLobbyScript onlineLobbyScript; 
	public GUIRegistrationScript onlineRegistrationScript;
	public GUIPowerUpScript powerUpScript;
	public GUIFriendsListScript friendsListScript;
	public  Background backgroundScript; 
	public 	GUIAchievementsScript achievementScript;
	/// <summary>
	/// Set only when an options stage is entered: ACCOUNT for GameOptions_AccountSetting, NONE for
	/// plain GameOptions; GetTransitionToFromLobby reads it.
	/// </summary>
	private OptionsScreenType initialOptionScreen;
	/// <summary>
	/// Both materials are copied into static fields on Controls and UIButtonObject, so every button
	/// and control shares these two instances.
	/// </summary>
	public Material additiveMaterial; 
	public Material outlineMaterial; 

//-----GUI STYLES INSPECTOR OBJECT EMBEDDED TEXT STYLES-----
	public GUIStyle guiStyle_WhiteText; 
	public GUIStyle guiStyle_BlackText; 
	public GUIStyle guiStyle_BlueText; 
	public GUIStyle guiStyle_SmallBlueText;
	public GUIStyle guiStyle_WhiteTextField; 
	public GUIStyle guiStyle_BlackTextField; 
    public GUIStyle guiStyle_SmallWhiteText;
	public GUIStyle guiStyle_SmallBlackText;
	
	/// <summary>
	/// These four vectors are passed to UIButtonObject.SetShakeAnimationScales; OnLevelWasLoaded
	/// overwrites the inspector values, for example shakeScaleLarger becomes (1.01, 0.93).
	/// </summary>
	public Vector2 startScale = new Vector2(0.0100f,0.0100f);
	public Vector2 endScale = new Vector2(1.0000f,1.0000f);
	public Vector2 shakeScaleLarger = new Vector2(0.8f,1.3f);
	public Vector2 shakeScaleSmaller = new Vector2(1.3f,0.8f);
	
	/// <summary>
	/// SetupPopup indexes this array with (int)PopupMessageType, so its order must match that enum
	/// entry for entry, and inserting or removing a line shifts every message after it. DefinePopup
	/// replaces the chosen text whenever it gets a non-empty message, which is how entries like the
	/// resign or update ones get their real wording.
	/// </summary>
	[System.NonSerialized] public static string [] PopupMessageString = {
		string.Empty,
		"Connecting to Jenga Online...",							//CONNECTING_JENGA_ONLINE,
		"Setting up your account...",								//REGISTERING,
		"Cannot connect right now. Check your internet connection.",//UNABLE_CONNECT_REGISTER,
		"Sorry! That username is already in \nuse. View suggestions?",//USERNAME_UNAVAILABLE_WITH_SUGGESTIONS,
		"Sorry! That username is already in \nuse. Please enter another.",//USERNAME_UNAVAILABLE,
		"Sorry! That username is in use, so \nwe've given you the closest matching one.",//USERNAME_UNAVAILABLE_CHOOSE_CLOSEST_MATCH
		"Sorry! That e-mail has already been used, please enter another.",//EMAIL_UNAVAILABLE
		"Your details are already linked to a different device.",
		"Cannot connect right now. Check your internet connection.",//UNABLE_CONNECT
		"Finding <username>...",									//FINDING_OPPONENT_USERNAME,
		"Finding random opponent...",								//FINDING_OPPONENT,
		"<username> has been added to your friends list!",			//ADDED_FRIEND,
		"Do you want to resign from this game?",				//CONFIRM_RESIGN_GAME,
		"Dummy Text for RESIGNED_GAME Should not be used, replaced in code",
		"Please set up an e-mail account on\nyour device to send invitations.",
		"Dummy Text Should not be used, replaced in code",
		"Dummy Text Should not be used, replaced in code",
		"Dummy Text Should not be used, replaced in code",
		"New update available!\nPlease update.", //APPLICATION_OUTDATED,
		"Dummy Text Should not be used, replaced in code",
		"Dummy Text Should not be used, replaced in code",
		"Dummy Text Should not be used, replaced in code", //UPDATE_AVAILABLE,
		"Dummy Text Should not be used, replaced in code", //UPDATE_FAIL,
		"Feature not Enabled for this Demo.", //FEATURE_LOCKED_IN_DEMO,
		"Sign in using Facebook?",				// REGISTER_USING_FACEBOOK,
		"Multiple users found.\nSelect one!",					//CHOOSE_OPPONENT_FROM_SEARCH,
		"Jenga Servers undergoing \nmaintenance. Please try again later.", //GENERIC_SERVER_FAIL,
		"Signing into Game Center...",//GAME_CENTER_SETUP,
		"Connecting to Jenga Online...",//CONNECTING_JENGA_ONLINE, 2nd time round for initial setup of Jenga world
		"Dummy Text FOR CONFIRM_SEND_INVITATION Should not be used, replaced in code",
		"Enter your email so friends\ncan find you?\n\nYou'll earn 25 coins!",
		"Dummy Text FOR OPPONENT_RESIGNED_GAME Should not be used, replaced in code",
		"Don't forget: You can always \nstart a rematch from your History!",
		"Dummy Text FOR USER_DOES_NOT_EXIST Should not be used, replaced in code",
		"Dummy Text FOR SUCCESS_OPPONENT_FOUND Should not be used, replaced in code",
		"You cannot play against yourself.",//CANNOT_PLAY_SELF, 
		"Are you sure you want to quit?", //QUIT_ARE_YOU_SURE,
		"New to Jenga?\nTry Classic mode!",
		"Someone wants to play Jenga Online with you!", //NEW_GAME_CHALLENGE,
		"You have unlocked a new environment!",
		"This Game Center account has been registered on a different device.",
		"Retrieving Facebook details..." //GETTING_SNS_USERDETAILS
		,string.Empty
	};

	/// <summary>
	/// Must run after taskMgrScript is set, because it reads the skins and screen metrics from it.
	/// </summary>
	public virtual void SetupGUIStyles()
	{
		Controls.guiStyle_WhiteText = guiStyle_WhiteText;
		Controls.guiStyle_BlackText = guiStyle_BlackText;
		Controls.guiStyle_BlueText = guiStyle_BlueText; 
		Controls.guiStyle_SmallBlueText = guiStyle_SmallBlueText;
		Controls.guiStyle_WhiteTextField = guiStyle_WhiteTextField; 
		Controls.guiStyle_BlackTextField = guiStyle_BlackTextField; 
		Controls.guiStyle_SmallWhiteText = guiStyle_SmallWhiteText;
		Controls.guiStyle_SmallBlackText = guiStyle_SmallBlackText;
		
		// GUIStyle is a reference type, so these font assignments change the inspector styles
		// themselves: the regular styles get the large skin's font and the Small styles get the
		// small skin's font.
		Controls.guiStyle_WhiteText.font = taskMgrScript.jengaSkin.font;
		Controls.guiStyle_BlackText.font = taskMgrScript.jengaSkin.font;
		Controls.guiStyle_BlueText.font = taskMgrScript.jengaSkin.font;
		Controls.guiStyle_SmallBlueText.font = taskMgrScript.jengaSkinSmall.font;
		Controls.guiStyle_WhiteTextField.font = taskMgrScript.jengaSkin.font;
		Controls.guiStyle_BlackTextField.font = taskMgrScript.jengaSkin.font;
		Controls.guiStyle_SmallWhiteText.font = taskMgrScript.jengaSkinSmall.font;
		Controls.guiStyle_SmallBlackText.font = taskMgrScript.jengaSkinSmall.font;

		// Screen size and position offset are copied once, so Controls keeps the values from the
		// time of this call.
		Controls.screenSize = taskMgrScript.UIScreenSize;
		Controls.positionOffset = taskMgrScript.GetUIPositionOffset();
	}

	/// <summary>
	/// Empties the whole stage stack before pushing MainMenu, so Back from the main menu has
	/// nothing under it.
	/// </summary>
	public virtual void NavigateBackToMainMenuUI() 
	{
		UIStage oldStage = UIStage.Invalid;
		// The loop treats Invalid as the sign that the stack is empty; for a stack of MainMenu
		// then GameOptions it pops twice and stops on the third call.
		oldStage = taskMgrScript.PopUIStage();
		while(oldStage != UIStage.Invalid) {
			oldStage = taskMgrScript.PopUIStage();
		}
		NavigateToUIStage(UIStage.MainMenu);
	}	

	/// <summary>
	/// Shows the stage returned by the pop without pushing it again. If the pop returns Invalid,
	/// SetUIRequiredScript matches no branch and adds no screen.
	/// </summary>
	public virtual void  NavigateBackUI()
	{
		UIStage oldStage = UIStage.Invalid;
		oldStage = taskMgrScript.PopUIStage();
		SetUIRequiredScript(oldStage);
	}	
	
	/// <summary>
	/// Pushes first, so the new stage is on top of the stack before its screen component is
	/// created.
	/// </summary>
	public virtual void NavigateToUIStage(UIStage desiredStage)
	{
		taskMgrScript.PushUIStage(desiredStage);
		SetUIRequiredScript(desiredStage);
	}

	/// <summary>
	/// Replaces the stack with previousStages and shows desiredStage without pushing it, so
	/// desiredStage is on the stack only if previousStages already holds it.
	/// </summary>
	public virtual void NavigateToUICustomStage(UIStage[] previousStages, UIStage desiredStage)
	{
		taskMgrScript.BuildCustomUIStageStack(previousStages);
		SetUIRequiredScript(desiredStage);
	}

	/// <summary>
	/// Destroys any current UI scripts (Destroying the UI Component, to stop excess legacy objects being kept in memory)
	/// and goes straight to the required scene UI GUI (New object is instantiated)
	/// </summary>
	/// <param name="desiredStage">Required UI stage</param>
	public virtual void SetUIRequiredScript(UIStage desiredStage)
	{
		// Resets the time scale so menu animations run at normal speed even if a game screen left
		// it paused or slowed.
		Time.timeScale = 1;
		
		UIButtonObject.s_additiveMaterial = additiveMaterial;
		UIButtonObject.s_outlineMaterial = outlineMaterial;
		UIButtonObject.s_highlightTexture = taskMgrScript.highlightTexture;
		UIButtonObject.SetShakeAnimationScales(startScale,endScale,shakeScaleLarger,shakeScaleSmaller);

		//always clear it down so that it can get deallocated later
		onlineLobbyScript = null;

		// The unload starts after the lobby reference is cleared, so the old lobby's assets can be
		// freed if nothing else holds them.
		Resources.UnloadUnusedAssets();

		//Switch the UI Stage and set the appropriate backgrounds if needed.
		if(desiredStage == UIStage.Launch)
		{
			// Only MainMenu uses the title background; every other stage that adds a screen clears
			// the background to empty.
			backgroundScript.SetBG(EBACKGROUND.eEMPTY);
			launchScript = (GUILaunchScript) this.gameObject.AddComponent(typeof(GUILaunchScript));
			launchScript.enabled = true;
		}
		else if(desiredStage == UIStage.MainMenu)
		{	
			backgroundScript.SetBG(EBACKGROUND.eTITLE);
			mainMenuScript = (GUIMainMenuScript) this.gameObject.AddComponent(typeof(GUIMainMenuScript));
			mainMenuScript.enabled = true;
		}
		else if(desiredStage == UIStage.MultiPlayerLobby)
		{
			backgroundScript.SetBG(EBACKGROUND.eEMPTY);
			onlineLobbyScript = (GUIOnlineLobbyScript) this.gameObject.AddComponent(typeof(GUIOnlineLobbyScript));
			onlineLobbyScript.enabled = true;
		}
		else if(desiredStage == UIStage.MultiPlayerRegistration)
		{
			backgroundScript.SetBG(EBACKGROUND.eEMPTY);
			onlineRegistrationScript = (GUIRegistrationScript) this.gameObject.AddComponent(typeof(GUIRegistrationScript));
			onlineRegistrationScript.enabled = true;	
		}
		else if(desiredStage == UIStage.LeaderBoardOptions)
		{
			backgroundScript.SetBG(EBACKGROUND.eEMPTY);
			leaderboadGUIScript = (GUILeaderboadScript) this.gameObject.AddComponent(typeof(GUILeaderboadScript));
			leaderboadGUIScript.enabled = true;
		}
		else if(desiredStage == UIStage.GameOptions || desiredStage == UIStage.GameOptions_AccountSetting)
		{
			// The account variant opens the same options component, and only the recorded
			// initialOptionScreen tells it apart from plain GameOptions.
			if(desiredStage == UIStage.GameOptions_AccountSetting)
				initialOptionScreen = OptionsScreenType.ACCOUNT;
			else
				initialOptionScreen = OptionsScreenType.NONE;
			backgroundScript.SetBG(EBACKGROUND.eEMPTY);
			optionsGUIScript = (GUIOptionsScript) this.gameObject.AddComponent(typeof(GUIOptionsScript));
			optionsGUIScript.enabled = true;
		}
		else if(desiredStage == UIStage.EnvironmentOptions)
		{
			backgroundScript.SetBG(EBACKGROUND.eEMPTY);
			environmentGameOptionsGUIScript = (GUIEvironmentGameOptionsScript) this.gameObject.AddComponent(typeof(GUIEvironmentGameOptionsScript));
			environmentGameOptionsGUIScript.enabled = true;
		}
		else if(desiredStage == UIStage.ArcadePowerUp)
		{
			backgroundScript.SetBG(EBACKGROUND.eEMPTY);

			powerUpScript = (GUIPowerUpScript) this.gameObject.AddComponent(typeof(GUIPowerUpScript));
			powerUpScript.enabled = true;
		}
		else if(desiredStage == UIStage.FriendsList)
		{
			backgroundScript.SetBG(EBACKGROUND.eEMPTY);
			friendsListScript = (GUIFriendsListScript) this.gameObject.AddComponent(typeof(GUIFriendsListScript));
			friendsListScript.enabled = true;
		}
		else if(desiredStage == UIStage.CustomiseTower)
		{
			// CustomiseTower leaves the background and components unchanged, though the time
			// scale, button statics and asset unload above have already been applied.
			return;
		}
		else if(desiredStage == UIStage.Achievements)
		{
			backgroundScript.SetBG(EBACKGROUND.eEMPTY);
			
			// Achievements follows the same pattern: empty background, then a new component that
			// is enabled at once.
			achievementScript = (GUIAchievementsScript) this.gameObject.AddComponent(typeof(GUIAchievementsScript));
			achievementScript.enabled = true;
		}
	}

	/// <summary>
	/// This nullifies the reference for the given monobehaviour.
	/// </summary>
	public virtual void OnDisable() {
		
		// nullify the client reference so it will not receive notifications 
		onlineMgrScript.clientGameObject = null; 
	}
	
	///	<summary>
    /// This is where MenuController initializes itself
    /// </summary>
	public virtual void OnLevelWasLoaded(int level)
	{	
		// Setup runs only for build index 1; loading any other level leaves this controller as it
		// is.
		if(level != 1)
			return;

		//Find the memory controller gameobject (if it exists) to get any relevant script objects 
		//that were set during the ApplicationController's life
		GameObject memoryControllerObject = null;
		// If no ApplicationController exists, the inspector-assigned managers stay in use.
		memoryControllerObject = GameObject.Find("ApplicationController");
		if(memoryControllerObject)
		{
			taskMgrScript = (TaskManagerScript) memoryControllerObject.GetComponent(typeof(TaskManagerScript));
			onlineMgrScript = (OnlineMultiplayerManagerScript) memoryControllerObject.GetComponent(typeof(OnlineMultiplayerManagerScript));
		}
		
		// Registers the MenuController object as the online manager's client; OnDisable undoes
		// this.
		onlineMgrScript.clientGameObject = GameObject.Find("MenuController");
		
		// InputMgr.Start is called directly so input is ready before the first screen asks for it.
		inputMgrScript = (InputMgr) this.GetComponent(typeof(InputMgr));
		inputMgrScript.Start();
		
		// Controls gets its layout statics here; SetupGUIStyles still has to be called for fonts,
		// screen size and position offset.
		controlsScript = (Controls) this.GetComponent(typeof(Controls));
		Controls.additiveMaterial = additiveMaterial;
		Controls.outlineMaterial = outlineMaterial;
		// The padding values are cast to int, dropping any fractional part: a padding of 6.8
		// becomes 6.
		Controls.uiPlatformOffsetX = taskMgrScript.GetUIPlatformOffsetX();
		Controls.uiScaleFactor = TaskManagerScript.uiScaleFactor;
		Controls.bigFontPadding = (int)taskMgrScript.GetUITextEntryPaddingLarge();
		Controls.smallFontPadding = (int)taskMgrScript.GetUITextEntryPaddingSmall();
		
		backgroundScript = (Background) this.GetComponent(typeof(Background));
		// Init runs before any stage sets a background through SetBG.
		backgroundScript.Init();
		
		// Clears any popup flag from an earlier scene so DisplayPopup draws nothing until a new
		// popup is defined.
		displayingPopup = false;

		// Replaces the inspector shake values with a much smaller squash: about 1% wider and 7%
		// shorter, then the reverse.
		startScale = new Vector2(0.0100f,0.0100f);
		endScale = new Vector2(1.0000f,1.0000f);
		shakeScaleLarger = new Vector2(1.01f,0.93f);
		shakeScaleSmaller = new Vector2(0.93f,1.01f);

		UIButtonObject.s_additiveMaterial = additiveMaterial;
		UIButtonObject.s_outlineMaterial = outlineMaterial;
		UIButtonObject.s_highlightTexture = taskMgrScript.highlightTexture;
		UIButtonObject.SetShakeAnimationScales(startScale,endScale,shakeScaleLarger,shakeScaleSmaller);
		
		//Load the required assets for this scene
		SetupAssests();
		
		//Find out what position we're at in the game and pick the appropriate screen
		UIStage currentUIStage = taskMgrScript.GetUIStage();
		// Reopens whatever stage the task manager last recorded, so returning from gameplay lands
		// on the screen that was active before.
		NavigateToUIStage(currentUIStage);
	}

	/// <summary>
	/// Returns the first touch's delta after refreshing input, or a zero vector when nothing
	/// touches the screen.
	/// </summary>
	public virtual Vector3 GetTouchDelta()
	{

		Vector3 deltaPos = new Vector3();

		// This call and GetUIInputData each refresh the input manager, so calling both in one
		// frame updates it twice.
		inputMgrScript.InpMgr_Update();
		
		if(inputMgrScript.InpMgr_GetTouchCount() > 0)
			deltaPos = inputMgrScript.InpMgr_GetTouchDelta(0);
		
		return deltaPos;
		
	}

	//-----------------------------------------------------
	//	Get Input From Either Mouse Or Touches
	//-----------------------------------------------------
	public virtual UIInputData GetUIInputData()
	{	
		// Refreshes input and then fills the shared parentUIData field rather than building a new
		// record.
		inputMgrScript.InpMgr_Update();
		
		// The delta is zeroed on each call, but when there is no touch the position keeps the last
		// touch's value.
		parentUIData.m_pointerDelta = new Vector3(0,0,0);
		if(inputMgrScript.InpMgr_GetTouchCount() > 0) {
			parentUIData.m_position = inputMgrScript.InpMgr_GetTouchPos(0);
			// Flips Y into GUI space, where Y grows downward: on a 1024-pixel-high screen a touch
			// at y 100 becomes 924.
			parentUIData.m_position.y = Screen.height - parentUIData.m_position.y;
			parentUIData.m_pointerDelta = inputMgrScript.InpMgr_GetTouchDelta(0);
		}
		
		// The touching, pressed and released flags are read for touch 0 even when the touch count
		// is zero.
		parentUIData.m_touching     = inputMgrScript.InpMgr_GetTouch(0);
		parentUIData.m_pressed      = inputMgrScript.InpMgr_GetTouchPressed(0);
		parentUIData.m_released     = inputMgrScript.InpMgr_GetTouchReleased(0);
		return parentUIData;
	}

	public virtual void SetupArcadeMode()
	{
		// Arcade, Classic and pass-and-play all set the game mode first and then go to environment
		// selection.
		taskMgrScript.SetGameModeArcade();
		NavigateToUIStage(UIStage.EnvironmentOptions);

	}
	
	public virtual void SetupClassicMode()
	{
		taskMgrScript.SetGameModeClassic();
		NavigateToUIStage(UIStage.EnvironmentOptions);
	}
	
	public virtual void SetupPassNPlayMode()
	{
		// Pass-and-play fixes the player count at two before setting the mode.
		taskMgrScript.SetPlayers(2);
		
		taskMgrScript.SetGameModePassNPlay();
		NavigateToUIStage(UIStage.EnvironmentOptions);
	}

	public virtual void  SetupAsynchMultiplayer()
	{
		taskMgrScript.SetGameModeOnlineMultiplayer();

		// When the lobby is reached from the registration screen, the task manager removes that
		// registration stage before the lobby is pushed.
		if(taskMgrScript.GetUIStage() == UIStage.MultiPlayerRegistration)
			taskMgrScript.RemoveMultiPlayerRegistration();

		NavigateToUIStage(UIStage.MultiPlayerLobby);
	}

	
	/// <summary>
	/// Gates all popup drawing in DisplayPopup: SetupPopup sets it, while ClosePopup and
	/// OnLevelWasLoaded clear it.
	/// </summary>
	public bool displayingPopup;
	public PopupType popupDisplayType;
	public bool popupShowProgress;
	
	public PopupMessageType currentPopupMessageType;
	public UITextObject popupMessage;
	/// <summary>
	/// DefinePopup sets this to 30 and DisplayPopup counts it down each frame; nothing here closes
	/// the popup when it runs out, so callers read it through GetDisplayPopupDuration.
	/// </summary>
	public float popupDisplayDurationTime;
	
	/// <summary>
	/// The count and timer drive the signal animation; SetupPopup resets both to zero.
	/// </summary>
	public int popupProgressCount;
	public float popupProgressTimer;
	public Texture2D popupImage;
	public Texture2D popupOnlineImage;
	public Texture2D popupStickerFriendAdded;
	/// <summary>
	/// SetupAssests loads four frames: frame 0 is drawn as a base under the animation and frames 1
	/// to 3 cycle over it.
	/// </summary>
	public Texture2D[] popupOnlineSignalAnimation;
	public Texture2D paperSlip;
	/// <summary>
	/// Where the popup image is drawn; for YES_NO_IMGCONFIRM popups it is also the area where a
	/// release counts as Yes.
	/// </summary>
	public Rect popupImagePosition;
	
	
	public UIButtonObject popupOKButton;
	public UIButtonObject popupYesButton;
	public UIButtonObject popupNoButton;
	/// <summary>
	/// Rebuilt by DefinePopup for the opponent search; one entry per user found, and an icon entry
	/// stays null when the user has no extra icon.
	/// </summary>
	public UIButtonObject[] popupSelectionButtons;
	public UITextureObject[] popupSelectionIcons;
	/// <summary>
	/// These link rects are recorded while the ACCEPT_TOS popup is drawn, so the link checks only
	/// work after it has been drawn at least once.
	/// </summary>
	public Rect pos_link_TermsOfService;
	public Rect pos_link_PrivacyPolicy;
	public UIInputData parentUIData;
	public Texture2D boostsWhiteBGBox;
	public UITextureObject popupBackground;
	public UIPaperObject popupPaper;
	
	public virtual bool GetDisplayPopup() {return displayingPopup;}
	public virtual float GetDisplayPopupDuration() {return popupDisplayDurationTime;}
	public virtual PopupType GetPopupType() { return popupDisplayType; }
	public virtual PopupMessageType GetPopupMessageType()
	{
		return currentPopupMessageType;
	}
	
	/// <summary>
	/// Builds a popup in three steps. SetupPopup resets state and creates the paper, text and
	/// buttons, then each message type picks an image and a Y position, then the text position,
	/// button labels and any selection rows are adjusted.
	/// </summary>
	public virtual void DefinePopup(PopupMessageType type, string message, PopupType displayType, PopupSize paperSize)
	{
		float imageYPos = 0.0f;
		float imageXPos = 0.0f;
		float imageScale = 1.0f;

	 	// Must come first, because it clears popupImage and creates popupMessage and the buttons
	 	// that the rest of this method changes.
	 	SetupPopup(type, 30, displayType, paperSize);
		
		if (currentPopupMessageType == PopupMessageType.CONNECTING_JENGA_ONLINE
		    || currentPopupMessageType == PopupMessageType.REGISTERING
		    || currentPopupMessageType == PopupMessageType.FINDING_OPPONENT 
		    || currentPopupMessageType == PopupMessageType.LOADING_GAME
		    || currentPopupMessageType == PopupMessageType.SUCCESS_OPPONENT_FOUND
		    || currentPopupMessageType == PopupMessageType.RANDOM_GAME_REQUEST)
		{
			imageScale = 1.0f;
			imageYPos = 316;
			popupImage = this.popupOnlineSignalAnimation[0];
			// Centers the image horizontally: with UIWidth 960, an image 128 wide and an X scale
			// of 1, imageXPos is 480 - 64 = 416. X is already scaled here, while Y is scaled
			// later.
			imageXPos = (taskMgrScript.UIWidth*0.5f) - (popupImage.width*TaskManagerScript.uiScaleFactor.x*0.5f);
		}
		else if(currentPopupMessageType == PopupMessageType.ADDED_FRIEND)
		{
			imageScale = 1.0f;
			imageYPos = 104;
			popupImage  = this.popupStickerFriendAdded;
			imageXPos = (taskMgrScript.UIWidth*0.5f) - (popupImage.width*TaskManagerScript.uiScaleFactor.x*0.5f);
		}
		else if(currentPopupMessageType == PopupMessageType.REGISTER_USING_FACEBOOK)
		{
			// This type draws its icon at double size, so its scaled width and height in the size
			// step below are twice the texture's.
			imageScale = 2.0f;
			imageYPos = 245;
			popupImage = TextureUtil.LoadTexture("facebook_icon");
			imageXPos = (taskMgrScript.UIWidth*0.5f) - (popupOnlineImage.width*TaskManagerScript.uiScaleFactor.x*0.5f);
		}
		else if(currentPopupMessageType == PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH)
		{	
			imageScale = 1.0f;
			imageYPos = 176;
			popupImage  = this.popupOnlineImage;
			imageXPos = (taskMgrScript.UIWidth*0.5f) - (popupImage.width*TaskManagerScript.uiScaleFactor.x*0.5f);
		}
		else if(currentPopupMessageType == PopupMessageType.CONFIRM_SEND_INVITATION)
		{	
			imageScale = 1.0f;
			imageYPos = 246;
			popupImage  = this.popupOnlineImage;
			imageXPos = (taskMgrScript.UIWidth*0.5f) - (popupImage.width*TaskManagerScript.uiScaleFactor.x*0.5f);
		}
		else if(currentPopupMessageType == PopupMessageType.MAX_NUMBER_GAMES_REACHED)
		{	
			// The medium paper puts the image higher (252 against 316) to fit the shorter panel.
			if(paperSize == PopupSize.MEDIUM)
				imageYPos = 252;
			else
				imageYPos = 316;
		
			// An exact Y position offset of 44 pushes the image down by 70 more units; the same
			// test is repeated for the default image and the message text.
			if(TaskManagerScript.uiPositionOffset.y == 44){
				imageYPos += 70;
			}
			
			imageScale = 1.0f;
			popupImage  = this.popupOnlineImage;
			imageXPos = (taskMgrScript.UIWidth*0.5f) - (popupImage.width*TaskManagerScript.uiScaleFactor.x*0.5f);
		}
		else if(currentPopupMessageType == PopupMessageType.UNLOCKED_ENVIRONMENT)
		{
				imageScale = 1.0f;
				imageYPos = 245.0f;
				popupImage = TextureUtil.LoadTexture("EnviroB_image");
				imageXPos = (taskMgrScript.UIWidth*0.5f) - (popupImage.width*TaskManagerScript.uiScaleFactor.x*0.5f);
		}
		else if(currentPopupMessageType == PopupMessageType.QUIT_ARE_YOU_SURE)
		{
			imageScale = 1.0f;
			imageYPos = 300;
			popupImage  = this.popupOnlineImage;
			imageXPos = (taskMgrScript.UIWidth*0.5f) - (popupImage.width*TaskManagerScript.uiScaleFactor.x*0.5f);
		}
		else if(currentPopupMessageType == PopupMessageType.ACCEPT_TOS)
		{
			imageScale = 0.5f;
			// This Y already includes scale and offset but is scaled again below; with a factor of
			// 1 and no offset it is 280 * 0.5 = 140. DisplayPopup later overwrites it each frame.
			imageYPos = (280 * imageScale * TaskManagerScript.uiScaleFactor.y) + TaskManagerScript.uiPositionOffset.y ;
			popupImage = TextureUtil.LoadTexture("Jenga_logoFE");
			imageXPos = (taskMgrScript.UIWidth*0.5f) - (popupImage.width * imageScale * TaskManagerScript.uiScaleFactor.x*0.5f);
		}
		else
		{
			imageScale = 1.0f;
			imageYPos = 300;
			
			if(TaskManagerScript.uiPositionOffset.y == 44){
				imageYPos += 70;
			}
			
			popupImage  = this.popupOnlineImage;
			imageXPos = (taskMgrScript.UIWidth*0.5f) - (popupImage.width*TaskManagerScript.uiScaleFactor.x*0.5f);
		}

		//Override the text if needed. Some texts are dynamic so this will be over writen.
		if(!string.IsNullOrEmpty(message))
			popupMessage.m_text = message;
		
		// Only Y is multiplied by the scale factor here, because X was computed in screen units
		// above.
		popupImagePosition.x = imageXPos;
		popupImagePosition.y = imageYPos*TaskManagerScript.uiScaleFactor.y;
		// Size is texture size times imageScale times the scale factor: a 64x64 image at scale 2
		// and factor 1 becomes 128x128.
		popupImagePosition.width = popupImage.width * imageScale * TaskManagerScript.uiScaleFactor.x;
		popupImagePosition.height = popupImage.height * imageScale * TaskManagerScript.uiScaleFactor.y;
		
		// The loading types and the unlock notice put the text at 470, below the image; the search
		// list puts it higher, at 280, so the result rows fit underneath.
		if(currentPopupMessageType == PopupMessageType.CONNECTING_JENGA_ONLINE
		   || currentPopupMessageType == PopupMessageType.REGISTERING
		   || currentPopupMessageType == PopupMessageType.FINDING_OPPONENT 
		   || currentPopupMessageType == PopupMessageType.LOADING_GAME
		   || currentPopupMessageType == PopupMessageType.SUCCESS_OPPONENT_FOUND
		   || currentPopupMessageType == PopupMessageType.UNLOCKED_ENVIRONMENT
		   || currentPopupMessageType == PopupMessageType.RANDOM_GAME_REQUEST)
			popupMessage.m_position.y = 470 * TaskManagerScript.uiScaleFactor.y;
		else if(currentPopupMessageType == PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH)
			popupMessage.m_position.y = 280 * TaskManagerScript.uiScaleFactor.y;
		else if(currentPopupMessageType == PopupMessageType.FILL_USER_EMAIL || currentPopupMessageType == PopupMessageType.WON_GAME)
		{
			popupMessage.m_position.y = 450 * TaskManagerScript.uiScaleFactor.y;
			popupMessage.m_position.height = 200 * TaskManagerScript.uiScaleFactor.y;
		}
		else if(currentPopupMessageType == PopupMessageType.ACCEPT_TOS)
		{
			popupMessage.m_position.y = 232 * TaskManagerScript.uiScaleFactor.y + TaskManagerScript.uiPositionOffset.y;
			popupMessage.m_position.height = 600 * TaskManagerScript.uiScaleFactor.y;
		}
		else
		{
			popupMessage.m_position.y = 416 * TaskManagerScript.uiScaleFactor.y;
			
			if(TaskManagerScript.uiPositionOffset.y == 44){
				popupMessage.m_position.y += 70;
			}
		}
		
		// SetupPopup creates these buttons with Yes and No, so the relabelling here only changes
		// what the button shows.
		if((popupDisplayType == PopupType.YES_NO) || (popupDisplayType == PopupType.YES_NO_IMGCONFIRM))
		{
			if(currentPopupMessageType == PopupMessageType.NEW_GAME_CHALLENGE ||
			   currentPopupMessageType == PopupMessageType.SUGGESTION_TRY_ONLINE_MODE)
			{
				popupYesButton.SetText("Accept");
				popupNoButton.SetText("Decline");
			}
			else if(currentPopupMessageType == PopupMessageType.USERNAME_UNAVAILABLE_WITH_SUGGESTIONS)
			{
				popupYesButton.SetText("View");
				popupNoButton.SetText("Close");
			}
			else if(currentPopupMessageType == PopupMessageType.FILL_USER_EMAIL)
			{
				popupYesButton.SetText("Sure");
				popupNoButton.SetText("Nah");
			}
			else if(currentPopupMessageType == PopupMessageType.APPLICATION_OUTDATED	)
			{
				popupYesButton.SetText("OK");
				popupNoButton.SetText("Later");
			}
			else
			{
				popupYesButton.SetText("Yes");
				popupNoButton.SetText("No");
			}
		}
		
		if(popupDisplayType == PopupType.OKAY)
		{
			popupOKButton.SetText("OK");
		}			
		
		// Selection popups are only filled for the opponent search; other selection types keep
		// whatever arrays were built before.
		if(popupDisplayType == PopupType.SELECTION)
		{
			if(currentPopupMessageType == PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH)
			{
				// Both arrays are replaced with the current number of search results, so the index
				// passed to CheckPopupSelectionButtonsClicked matches the search result index.
				int opponentCount = onlineMgrScript.GetNumberUsersFound();
				float yChange = 120.0f * TaskManagerScript.uiScaleFactor.y;
				
				popupSelectionButtons = new UIButtonObject[opponentCount];
				popupSelectionIcons = new UITextureObject[opponentCount];
			
				for(int i = 0; i < opponentCount; ++i)
				{
					Rect screenPosition = new Rect();
					screenPosition.x = popupPaper.m_position.x;
					// Rows start 300 scaled units below the paper's top and are 120 apart: with a
					// factor of 1, row 2 sits at paper y + 540.
					screenPosition.y = popupPaper.m_position.y + 300 * TaskManagerScript.uiScaleFactor.y + i * yChange;
					screenPosition.width = popupPaper.m_position.width;
					screenPosition.height =  yChange;
					popupSelectionButtons[i] = new UIButtonObject(screenPosition, screenPosition, 0, onlineMgrScript.GetSearchResultUserDisplayName(i), TextStyle.DROP_SHADOW, paperSlip, 0, 0, new Vector2(1.0f, 1.0f));
					popupSelectionIcons[i] = null;
					
					// The icon is added only when the online manager reports that the found
					// username has a Game Center account.
					if( onlineMgrScript.GetUserNameHasGameCentre(onlineMgrScript.GetSearchResultUsername(i)) )
					{
						Texture2D gcIconTexture = TextureUtil.LoadTexture("AppleGameCenterLogo");
						
						screenPosition.width = gcIconTexture.width * 0.68f * TaskManagerScript.uiScaleFactor.x;
						
						// Puts the icon two icon-widths left of the paper's right edge, at 68% of
						// the texture's size.
						screenPosition.x = popupPaper.m_position.x + popupPaper.m_position.width- 2 * screenPosition.width;
						screenPosition.y = popupPaper.m_position.y + 320 * TaskManagerScript.uiScaleFactor.y + i * yChange;
						screenPosition.height = gcIconTexture.height * 0.68f * TaskManagerScript.uiScaleFactor.y;
						popupSelectionIcons[i] = new UITextureObject(screenPosition, gcIconTexture);
					}
				}
			}
		}
	}
	
	
	
	
	/// <summary>
	/// Resets all popup state and builds the darkened backdrop, the paper panel, the message text
	/// and the buttons for the display type. Every call creates new objects, replacing the previous
	/// popup's.
	/// </summary>
	private void SetupPopup(PopupMessageType type, float durationTime, PopupType displayType, PopupSize paperSize)
	{		
		//Whenever you setup a popup, then set the prerequisite parameters
		displayingPopup = true;
		popupDisplayType = displayType;
		currentPopupMessageType = type;
		popupDisplayDurationTime = durationTime;
		popupProgressCount = 0;
		popupProgressTimer = 0.0f;

		popupImage = null;							
		popupImagePosition = new Rect(0,0,0,0);
		
		//Setup the texture objects
		Rect screenPosition = new Rect(0,0,Screen.width,Screen.height);
		
		//Setup darking background 
		popupBackground = new UITextureObject(screenPosition, boostsWhiteBGBox);
		popupBackground.m_position = screenPosition;

		//Setup the popup panel
		float paperHeight = 156.0f;
		// Maps the popup size to how many middle strips the paper has: 4, 3, 2, or 1 for any other
		// size.
		float normalisedOverall_paperheight;
		int paperlen;
		if(paperSize == PopupSize.EXTRA_LARGE)
			paperlen = 4;
		else if(paperSize == PopupSize.LARGE)
			paperlen = 3;
		else if(paperSize == PopupSize.MEDIUM)
			paperlen = 2;
		else
			paperlen = 1;
		
		// Unscaled total height: with top 60, middle 100 and bottom 60, a LARGE paper is 60 + 300
		// + 60 = 420.
		normalisedOverall_paperheight = (taskMgrScript.paperTop.height) 
												+ (paperlen*(taskMgrScript.paperMiddle.height))
												+ (taskMgrScript.paperBottom.height);
		
		
		// Centers the paper's top strip horizontally, minus the X position offset.
		screenPosition.x = (taskMgrScript.UIWidth/2) - TaskManagerScript.uiPositionOffset.x -  (taskMgrScript.paperTop.width/2f) * TaskManagerScript.uiScaleFactor.x;  
		// Centers the full paper height vertically: with UIHeight 640, a total of 420 and a factor
		// of 1, the paper top sits at 110.
		screenPosition.y = (taskMgrScript.UIHeight/2) - (normalisedOverall_paperheight/2)*TaskManagerScript.uiScaleFactor.y;
		screenPosition.width = taskMgrScript.paperTop.width* TaskManagerScript.uiScaleFactor.x;
		screenPosition.height= taskMgrScript.paperTop.height* TaskManagerScript.uiScaleFactor.y;
		
		popupPaper = new UIPaperObject(screenPosition, paperlen,1.4f, taskMgrScript.paperTop,taskMgrScript.paperMiddle,taskMgrScript.paperBottom, true);
		
		screenPosition.x = (taskMgrScript.UIWidth/2) - TaskManagerScript.uiPositionOffset.x -  (taskMgrScript.paperTop.width/2f) * TaskManagerScript.uiScaleFactor.x;
		// Puts a 156-unit text band centered on the paper, moved by the Y offset: continuing the
		// example above, y = 110 + 210 - 78 = 242.
		screenPosition.y = TaskManagerScript.uiPositionOffset.y + screenPosition.y + (normalisedOverall_paperheight/2)*TaskManagerScript.uiScaleFactor.y - (paperHeight/2)*TaskManagerScript.uiScaleFactor.y;
		screenPosition.width = (taskMgrScript.paperTop.width)*TaskManagerScript.uiScaleFactor.x;
		screenPosition.height = (paperHeight)*TaskManagerScript.uiScaleFactor.y;

		// The message type's enum value picks the default text from PopupMessageString.
		popupMessage = new UITextObject(screenPosition, PopupMessageString[(int)currentPopupMessageType], TextStyle.DROP_SHADOW, false, 0);
		
		//Setup buttons if for yes/no questions
		if((popupDisplayType == PopupType.YES_NO) || (popupDisplayType == PopupType.YES_NO_IMGCONFIRM))
		{
			float standardButtonWidth = 160*TaskManagerScript.uiScaleFactor.x;
			float standardButtonHeight = 66*TaskManagerScript.uiScaleFactor.y;
			
			// Yes is centered at 480 and No at 160 in unscaled units, plus the platform offset;
			// subtracting half the width turns that center into the left edge, giving 400 for Yes
			// at a factor of 1.
			screenPosition.x = (480 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
			screenPosition.x -= standardButtonWidth*0.5f;
			// Buttons sit near the paper bottom, 1.6 button heights above the paper's total
			// height.
			screenPosition.y = popupPaper.m_position.y + popupPaper.m_totalHeight - (standardButtonHeight * 1.6f);
			screenPosition.width = standardButtonWidth;
			screenPosition.height = standardButtonHeight;
			
			// The buttons use the whole paper slip texture.
			Rect coordinates = new Rect(0,0,1,1);
			
			popupYesButton = new UIButtonObject(screenPosition,screenPosition,0,"Yes",TextStyle.BLACK,paperSlip, 0, 0, new Vector2(1.0f, 1.0f));
			popupYesButton.m_textureObject.m_textureCoords = coordinates;
			
			screenPosition.x = (160+taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
			screenPosition.x -= standardButtonWidth*0.5f;
			
			popupNoButton = new UIButtonObject(screenPosition,screenPosition,0,"No",TextStyle.BLACK,paperSlip, 0, 0, new Vector2(1.0f, 1.0f));
			popupNoButton.m_textureObject.m_textureCoords = coordinates;
		}
		else if(popupDisplayType == PopupType.OKAY)
		{	
			float standardButtonWidth = 160*TaskManagerScript.uiScaleFactor.x;
			float standardButtonHeight = 66*TaskManagerScript.uiScaleFactor.y;
			
			// The single OK button is centered at 320, between the Yes and No positions.
			screenPosition.x = (320+taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
			screenPosition.x -= standardButtonWidth*0.5f;
			screenPosition.y = popupPaper.m_position.y + popupPaper.m_totalHeight - (standardButtonHeight * 1.6f);
			screenPosition.width = standardButtonWidth;
			screenPosition.height = standardButtonHeight;
		
			Rect coordinates = new Rect(0,0,1,1);
			
			popupOKButton = new UIButtonObject(screenPosition,screenPosition,0,"OK",TextStyle.BLACK,paperSlip, 0, 0, new Vector2(1.0f, 1.0f));
			popupOKButton.m_textureObject.m_textureCoords = coordinates;
		}

	}
	
	
	//Used when an external source (store) closes the popup window
	public virtual void ClosePopup()
	{
		// Besides clearing the flags and text, this resets hover state only on the buttons that
		// match the current display type.
		displayingPopup = false;
		popupShowProgress = false;
		popupMessage.m_text = "";
		
		if((popupDisplayType == PopupType.YES_NO) || (popupDisplayType == PopupType.YES_NO_IMGCONFIRM)) 
		{
			popupYesButton.m_hoveredOver = false;
			popupNoButton.m_hoveredOver = false;
		}
		else if(popupDisplayType == PopupType.OKAY)
			popupOKButton.m_hoveredOver = false;
		
		currentPopupMessageType = PopupMessageType.NONE;
		popupDisplayType = PopupType.NONE;
		// A large negative duration makes sure a closed popup never looks as if it has time left.
		popupDisplayDurationTime = -9999999.0f;
	}
	
	
	
	/// <summary>
	/// Uses GUI.Label and Graphics.DrawTexture, so it must be called during a GUI pass each frame
	/// while a popup is shown.
	/// </summary>
	public virtual void DisplayPopup()
	{
		if(displayingPopup)
		{
			Color backgroundColour = new Color(0,0,0,0.35f);
			
			// The countdown runs for every popup type, interactive ones included.
			popupDisplayDurationTime -= Time.deltaTime;

			if(currentPopupMessageType == PopupMessageType.CONNECTING_JENGA_ONLINE
			   || currentPopupMessageType == PopupMessageType.REGISTERING
			   || currentPopupMessageType == PopupMessageType.FINDING_OPPONENT 
			   || currentPopupMessageType == PopupMessageType.LOADING_GAME
			   || currentPopupMessageType == PopupMessageType.SUCCESS_OPPONENT_FOUND
			   || currentPopupMessageType == PopupMessageType.RANDOM_GAME_REQUEST)
			
			//timer, then animate the popups
			{
				// Advances a frame every 0.46 seconds and cycles 1, 2, 3, 1: from count 3 the next
				// step gives 4, which wraps back to 1.
				popupProgressTimer += Time.deltaTime;
				if(popupProgressTimer > 0.46f)
				{
					popupProgressTimer = 0.0f;
					popupProgressCount+=1;
					if(popupProgressCount>3)
						popupProgressCount=1;
					
					popupImage = popupOnlineSignalAnimation[popupProgressCount];
				}
			}
			// Draw order sets the layering: darkened backdrop, paper, image, text, then buttons.
			popupBackground.Draw(backgroundColour);
			popupPaper.Draw();

			// For loading types frame 0 is drawn first and the current animation frame in
			// popupImage is drawn over it.
			if(currentPopupMessageType == PopupMessageType.CONNECTING_JENGA_ONLINE
			   || currentPopupMessageType == PopupMessageType.REGISTERING
			   || currentPopupMessageType == PopupMessageType.FINDING_OPPONENT 
			   || currentPopupMessageType == PopupMessageType.LOADING_GAME
			   || currentPopupMessageType == PopupMessageType.SUCCESS_OPPONENT_FOUND
			   || currentPopupMessageType == PopupMessageType.RANDOM_GAME_REQUEST)
				Graphics.DrawTexture(popupImagePosition, popupOnlineSignalAnimation[0]);
			if(popupImage)
				Graphics.DrawTexture(popupImagePosition,popupImage);
			
			popupMessage.Draw();

			if(popupDisplayType == PopupType.NOTICE)
			{//display No Popup buttons in this case
			}
			else if((popupDisplayType == PopupType.YES_NO) || (popupDisplayType == PopupType.YES_NO_IMGCONFIRM)) 
			{
				popupYesButton.Draw();
				popupNoButton.Draw();
			}
			else if(popupDisplayType == PopupType.OKAY)
				popupOKButton.Draw();
			else if(popupDisplayType == PopupType.SELECTION)
			{
				// Relies on the selection arrays built by DefinePopup having equal lengths.
				for(int i = 0; i < popupSelectionButtons.Length; ++i)
				{
					popupSelectionButtons[i].Draw();
					
					if(popupSelectionIcons[i] != null)
						popupSelectionIcons[i].Draw();
				}
			}
			//Any additional text handling here
			if( currentPopupMessageType == PopupMessageType.ACCEPT_TOS)
			{
				// Text rows are 3.79% of the screen height: about 38.8 pixels on a 1024-pixel-high
				// screen.
				float textSize = 0.0379f * Screen.height;
				float paperHeight = 1.16f;
				Rect popupPosition = new Rect(0,Screen.height/2f,Screen.width,textSize);
				// Moves the image above the text block every frame, replacing the Y set in
				// DefinePopup.
				popupImagePosition.y = popupPosition.y - 6*textSize - popupImagePosition.height;
				// The first pass draws black text shifted 2 pixels right and down as a shadow; the
				// second pass, shifted back, draws the visible text on top.
				popupPosition.x += 2;
				popupPosition.y += 2; 
				GUI.Label(new Rect(popupPosition.x,popupPosition.y-5*textSize,Screen.width, paperHeight*popupPosition.height), "Welcome back!", Controls.guiStyle_BlackText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y-3*textSize,Screen.width, paperHeight*popupPosition.height), "We have updated our", Controls.guiStyle_BlackText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y-2*textSize,Screen.width, paperHeight*popupPosition.height), "Terms of Service     ɹ", Controls.guiStyle_BlackText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y-2*textSize,Screen.width, paperHeight*popupPosition.height), "                              and", Controls.guiStyle_BlackText);
			    // The link rects span the full screen width, so a release anywhere on that text
			    // row counts as a link click.
			    pos_link_TermsOfService = new Rect(popupPosition.x,popupPosition.y-2*textSize,Screen.width, paperHeight*popupPosition.height);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y-1*textSize,Screen.width, paperHeight*popupPosition.height), "Privacy Policy", Controls.guiStyle_BlackText);
			    pos_link_PrivacyPolicy = new Rect(popupPosition.x,popupPosition.y-1*textSize,Screen.width, paperHeight*popupPosition.height);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y+1*textSize,Screen.width, paperHeight*popupPosition.height), "Please read both of these", Controls.guiStyle_BlackText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y+2*textSize,Screen.width, paperHeight*popupPosition.height), "documents as the changes", Controls.guiStyle_BlackText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y+3*textSize,Screen.width, paperHeight*popupPosition.height), "affect your legal rights.", Controls.guiStyle_BlackText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y+5*textSize,Screen.width, paperHeight*popupPosition.height), "By continuing to play,", Controls.guiStyle_BlackText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y+6*textSize,Screen.width, paperHeight*popupPosition.height), "you agree to these updates.", Controls.guiStyle_BlackText);

				popupPosition.x -= 2;
				popupPosition.y -= 2; 
				GUI.Label(new Rect(popupPosition.x,popupPosition.y-5*textSize,Screen.width, paperHeight*popupPosition.height), "Welcome back!", Controls.guiStyle_WhiteText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y-3*textSize,Screen.width, paperHeight*popupPosition.height), "We have updated our", Controls.guiStyle_WhiteText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y-2*textSize,Screen.width, paperHeight*popupPosition.height), "Terms of Service     ɹ", Controls.guiStyle_BlueText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y-2*textSize,Screen.width, paperHeight*popupPosition.height), "                              and", Controls.guiStyle_WhiteText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y-1*textSize,Screen.width, paperHeight*popupPosition.height), "Privacy Policy", Controls.guiStyle_BlueText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y+1*textSize,Screen.width, paperHeight*popupPosition.height), "Please read both of these", Controls.guiStyle_WhiteText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y+2*textSize,Screen.width, paperHeight*popupPosition.height), "documents as the changes", Controls.guiStyle_WhiteText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y+3*textSize,Screen.width, paperHeight*popupPosition.height), "affect your legal rights.", Controls.guiStyle_WhiteText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y+5*textSize,Screen.width, paperHeight*popupPosition.height), "By continuing to play,", Controls.guiStyle_WhiteText);
				GUI.Label(new Rect(popupPosition.x,popupPosition.y+6*textSize,Screen.width, paperHeight*popupPosition.height), "you agree to these updates.", Controls.guiStyle_WhiteText);

			}
		}
	}
	
	
	//Retrieves assets specific to the lobby
	public virtual void SetupAssests()
	{
	    // Textures are loaded by resource name; popupOnlineImage and the frames are read whenever
	    // a popup is defined.
	    boostsWhiteBGBox = TextureUtil.LoadTexture("Flashes");
		paperSlip = TextureUtil.LoadTexture("Button_PaperSlip");
		popupStickerFriendAdded = TextureUtil.LoadTexture("Sticker_AddedFriend");
		
		popupOnlineImage = TextureUtil.LoadTexture("Sticker_Online");
		// Four frames, because DisplayPopup uses index 0 as a base and cycles indices 1 to 3.
		popupOnlineSignalAnimation = new Texture2D[4];
		popupOnlineSignalAnimation[0] = TextureUtil.LoadTexture("OnlineSignalFrame1");
		popupOnlineSignalAnimation[1] = TextureUtil.LoadTexture("OnlineSignalFrame2");
		popupOnlineSignalAnimation[2] = TextureUtil.LoadTexture("OnlineSignalFrame3");
		popupOnlineSignalAnimation[3] = TextureUtil.LoadTexture("OnlineSignalFrame4");
	}
	
	/// <summary>
	/// For YES_NO_IMGCONFIRM popups a release inside the image counts as Yes; if that misses, the
	/// Yes button decides.
	/// </summary>
	public virtual bool CheckPopupYesClicked(UIInputData uiInput)
	{
		bool yesClicked = false;
		
		if(popupDisplayType == PopupType.YES_NO_IMGCONFIRM && uiInput.m_released)
			yesClicked = Controls.PointInsidePosition(uiInput.m_position, popupImagePosition);
		
		if(!yesClicked)
		{
			yesClicked = popupYesButton.Check(uiInput.m_position, uiInput.m_released);
		}
		
		return yesClicked;
	}
	
	public virtual bool CheckPopupNoClicked(UIInputData uiInput)
	{
		// Checks the No button from the last yes/no popup built; the same goes for the OK button
		// below.
		return popupNoButton.Check(uiInput.m_position, uiInput.m_released);
	}
	
	public virtual bool CheckPopupOKClicked(UIInputData uiInput)
	{
		return popupOKButton.Check(uiInput.m_position, uiInput.m_released);
	}
	public virtual bool CheckPopupTermsOfServiceClicked(UIInputData uiInput)
	{
		// Needs a release inside the rect recorded during the last ACCEPT_TOS draw.
		bool TermsClicked = uiInput.m_released && Controls.PointInsidePosition(uiInput.m_position, pos_link_TermsOfService);
		return TermsClicked;
	}
	public virtual bool CheckPopupPrivacyPolicyClicked(UIInputData uiInput)
	{
		bool PolicyClicked = uiInput.m_released && Controls.PointInsidePosition(uiInput.m_position, pos_link_PrivacyPolicy);
		return PolicyClicked;
	}
	
	public virtual bool CheckPopupSelectionButtonsClicked(UIInputData uiInput, int index)
	{
		// Returns false when no selection list exists or the index is out of range, so callers can
		// loop over search results safely.
		if(popupSelectionButtons == null || index < 0 || index >= popupSelectionButtons.Length)
		{
			return false;
		}
		
		return popupSelectionButtons[index].Check(uiInput.m_position, uiInput.m_released);
	}
	
	public virtual bool GetTransitionToFromLobby()
	{
		// True only when the options screen was last opened through the account-setting stage.
		return (initialOptionScreen == OptionsScreenType.ACCOUNT);
	}


	/// <summary>
	/// These online callbacks are empty here; a subclass can override them to react to the results.
	/// </summary>
	public virtual void OnlineDataUpdateCompletedCallback()
	{
	}
	
	public virtual void OnlineResumeGameCompletedCallback()
	{
	}
	
	public virtual void OnlineConfirmUserExistCallback(bool userFound)
	{
	}
	
	public virtual void OnlineFindSpecifiedOpponentCallback(bool opponentFound)
	{
	}
	
	public virtual void OnlineFindRandomOpponentCallback(bool opponentFound)
	{
	}

	/// <summary>
	/// Empty and virtual; nothing in this class calls it.
	/// </summary>
	public virtual void Main()
	{
	}
}

/*
 * Runs the game's main menu as a Unity MonoBehaviour. Awake finds the controller components, loads
 * textures, lays out eight buttons and acts on any pending open-URL request. Update and OnGUI then
 * drive the menu each frame. Update works through the active popup, feeds button input through a
 * coroutine, polls the online login started by AttemptAutoLoginRegisterOnFail, and handles push
 * notifications. A chosen action sets clickedButton and transitionAway. From then on
 * UpdateTransitionAway shrinks the buttons and, once all eight report done, calls EndScene and
 * hands control to the matching mode on MenuControllerScript. The shared transitionTimeJengaLogo
 * value drives both the logo slide and the place of the privacy policy label.
 */
using System;

/// <summary>
/// Main Jenga UI Screen
/// </summary>
[Serializable]
public class GUIMainMenuScript : global::UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Hit area of the "Privacy Policy" label. OnGUI recomputes it on every draw pass, and
    /// UpdateProcessInput tests releases against whatever value the last pass left.
    /// </summary>
    public global::UnityEngine.Rect pos_link_PrivacyPolicy;

	/// <summary>
	/// Sibling MenuControllerScript that owns popups, GUI styles, input data and the navigation
	/// into each game mode.
	/// </summary>
	public MenuControllerScript parentScript;
	public OnlineMultiplayerManagerScript onlineMgrScript;
	public TaskManagerScript taskMgrScript;
	public Background backgroundScript;
	 //All buttons  
    public UIButtonObject[] buttons;
	public global::UnityEngine.Rect jengaLogoStartPostion;
	public global::UnityEngine.Rect jengaLogoFinalPostion;
	/// <summary>
	/// Rect that is actually drawn. Its y is interpolated between the start and final rects by
	/// transitionTimeJengaLogo.
	/// </summary>
	public global::UnityEngine.Rect jengaLogoPostion;
	 //transition time value for UI entering/exiting 	 
	public float transitionTimeJengaLogo;
	/// <summary>
	/// Units of transitionTimeJengaLogo gained or lost per second. At 6 a full slide from 0 to 1
	/// takes about 0.17 s.
	/// </summary>
	public float transitionSpeedJengaLogo;
	/// <summary>
	/// Destination chosen by a click, a popup or a URL. UpdateTransitionAway reads it once every
	/// button has shrunk away.
	/// </summary>
	public MainButtonIDs clickedButton;
	/// <summary>
	/// Once true, input is no longer processed and each frame runs the exit animation instead of
	/// the entry animation.
	/// </summary>
	public bool transitionAway;
	/// <summary>
	/// True from AttemptAutoLoginRegisterOnFail until UpdateAsynchLogic handles success or one of
	/// the listed errors.
	/// </summary>
	public bool attemptingAutoLogin;
	
	public bool checkInternetConnection;
	public bool noInternetConnectionAvailable;
	/// <summary>
	/// Count of OnGUI popup passes left before the single internet check.
	/// AttemptAutoLoginRegisterOnFail sets it to 2.
	/// </summary>
	public int checkInternetCounter;
	
	public NotificationBubble crossSellNotify;
	public NotificationBubble onlineGameCountNotify;
		
	/// <summary>
	/// Where an ONLINE exit should lead. MultiPlayerRegistration sends the player to sign-up;
	/// anything else waits for a successful connection.
	/// </summary>
	public UIStage onlineDesiredTransition;
	[NonSerialized]
	public static int CHECK_RANDOM_OPPONENT_TIMER_VALUE;
	
	/// <summary>
	/// Seconds of popup-free menu time left before the next random-opponent check is allowed. It is
	/// reset to CHECK_RANDOM_OPPONENT_TIMER_VALUE.
	/// </summary>
	public float checkRandomOpponentTimer;
	
	 //Side Blocks 
	 
	 
	public UISideBlocks sideBlocks;
	
	//all UI assets
	
	public global::UnityEngine.Texture2D tempBGTexture;
	public global::UnityEngine.Texture2D jengaLogoTexture;
	public global::UnityEngine.Texture2D buttonClassic;
	public global::UnityEngine.Texture2D buttonArcade;
	public global::UnityEngine.Texture2D buttonOnline;
	public global::UnityEngine.Texture2D buttonPnp;
	public global::UnityEngine.Texture2D buttonSettings;
	public global::UnityEngine.Texture2D buttonHiscores;
	public global::UnityEngine.Texture2D buttonCrossSellMoreGames;
	public global::UnityEngine.Texture2D bubbleEnd;
	public global::UnityEngine.Texture2D bubbleMid;
	 
	public global::UnityEngine.Texture2D buttonQuit;
	//Input: mouse, touch, accelerometer  
    public UIInputData uiInput;
    public int toast; 

    /// <summary>//temp pos vars for readability in mapping out UI
    /// </summary>      
	public global::UnityEngine.Vector2 workingPosition;
	public float posX;
	public float posY;
	
	public GUIMainMenuScript() {
		// Puts the label far above the screen so the privacy hit test in UpdateProcessInput cannot
		// match before OnGUI first places it.
		this.pos_link_PrivacyPolicy = new UnityEngine.Rect(0, -900, 0, 0);
	}
	
	static GUIMainMenuScript() {
		// Five seconds between random-opponent availability checks.
		CHECK_RANDOM_OPPONENT_TIMER_VALUE = ((int)(5f));
	}
	
	/// <summary>Used for initialization
    /// </summary>      
	public virtual void Awake() {
		global::UnityEngine.GameObject appController = null;
		// The controller object must exist, because SetupScreen and the call below dereference
		// taskMgrScript.
		appController = global::UnityEngine.GameObject.Find("ApplicationController");
		if (((bool)appController)) {
			this.taskMgrScript = ((TaskManagerScript)appController.GetComponent(typeof(TaskManagerScript)));
			this.onlineMgrScript = ((OnlineMultiplayerManagerScript)appController.GetComponent(typeof(OnlineMultiplayerManagerScript)));
			this.backgroundScript = ((Background)this.GetComponent(typeof(Background)));
		}
		this.parentScript = ((MenuControllerScript)this.GetComponent(typeof(MenuControllerScript)));
		// GUI styles are set up before SetupScreen, and textures are loaded before it, because
		// SetupScreen reads texture widths and heights to size rects.
		this.parentScript.SetupGUIStyles();
		this.LoadUIAssetMainMenu();
		//Set this to idle unless we're transitioning into online. 
		this.onlineDesiredTransition = UIStage.Idle;
		this.SetupScreen();
		// The game mode is cleared here, and Update handles push notifications only while
		// GetGameModeNone reports true.
		this.taskMgrScript.SetGameModeNone();
		
		// The URL handed to the app is inspected once at start-up. Each recognised branch
		// acknowledges it so it is not handled again.
		if(SysInfoLibPlugin.SI_HaveOpenURLReq() != 0 ){
            string sUrl = SysInfoLibPlugin.SI_GetOpenURLReq();
            if( sUrl.IndexOf( "nm-jenga://Reward/") != -1 ){ //Cross-sell App Reward URL
                // 18 is the length of the matched reward prefix, so the tail is the number when
                // the URL begins with that prefix. For a tail of "250", 250 currency is added.
                string sValue = sUrl.Substring(18);
                int iReward = 0;
                iReward = System.Convert.ToInt32( sValue );
                // Only rewards from 1 to 9999 are credited. The request is acknowledged whatever
                // the amount.
                if( iReward > 0 && iReward < 10000 )
                    ProfileManager.SetCurrency( ProfileManager.GetCurrency() + iReward );
                SysInfoLibPlugin.SI_AcknowledgeOpenURLReq();

            }else if ((sUrl.IndexOf("nm-jenga://PlayAgainst/" ))!= -1){ //Friend Request URL
                // 23 is the length of the play-against prefix, so the tail is read as the opponent
                // ID.
                string sValue = sUrl.Substring(23);
                int iOpponentID = 0;
                iOpponentID = System.Convert.ToInt32(sValue);
                // Acknowledged only after the ID parses, since Convert.ToInt32 throws
                // FormatException on a non-numeric tail.
                SysInfoLibPlugin.SI_AcknowledgeOpenURLReq();
                onlineMgrScript.SetAutoChallengeOpponent( iOpponentID );
                // Marks the exit target as online. UpdateAsynchLogic sets transitionAway once the
                // login started next succeeds.
                clickedButton = MainButtonIDs.ONLINE;
                this.AttemptAutoLoginRegisterOnFail(true);

            }else if (sUrl.IndexOf( "nm-jenga://Gift/" ) != -1){ //Gift Profile Item to User  
                // 16 is the length of the gift prefix.
                string sValue = sUrl.Substring(16);
                int iItem = 0;
                iItem = System.Convert.ToInt32( sValue );
                SysInfoLibPlugin.SI_AcknowledgeOpenURLReq();

            }else if ( sUrl.IndexOf( "nm-jenga://Unlock/" ) != -1){ //Unlock Profile Item (granted to user from gifting URL
                // 18 is the length of the unlock prefix.
                string sValue = sUrl.Substring(18);
                int iItem = 0;
                iItem = System.Convert.ToInt32( sValue );
                if( iItem < 1 )
                    ProfileManager.SetItemUnlocked( iItem, true );
                SysInfoLibPlugin.SI_AcknowledgeOpenURLReq();

            }else if( sUrl.IndexOf( "nm-jenga://" ) != -1 ){ //Ready to accept future commands
                SysInfoLibPlugin.SI_AcknowledgeOpenURLReq();
            }
            
        }
	}
	
	/// <summary>Load UI Assets
    /// </summary>      
	public virtual void LoadUIAssetMainMenu() {
		this.jengaLogoTexture = TextureUtil.LoadTexture("Jenga_logoFE");
		this.buttonClassic = TextureUtil.LoadTexture("Button_Classic");
		this.buttonArcade = TextureUtil.LoadTexture("Button_Arcade");
		this.buttonOnline = TextureUtil.LoadTexture("Button_Online");
		this.buttonPnp = TextureUtil.LoadTexture("Button_Pnp");
		this.buttonHiscores = TextureUtil.LoadTexture("Button_HiScores");
		this.buttonSettings = TextureUtil.LoadTexture("Button_Settings");
		this.buttonQuit = TextureUtil.LoadTexture("Quit");
		this.buttonCrossSellMoreGames = TextureUtil.LoadTexture("Xsell_moreGames_VarB");
		this.bubbleEnd = TextureUtil.LoadTexture("notification_bubble_end");
		this.bubbleMid = TextureUtil.LoadTexture("notification_bubble_mid");		
	}
		
	/// <summary>Create buttons and side blocks
    /// </summary>      
	public virtual void SetupScreen() {
		global::UnityEngine.Rect srcRect = default(global::UnityEngine.Rect);
		global::UnityEngine.Rect destRect = default(global::UnityEngine.Rect);
		global::UnityEngine.Vector2 centerOffset = new global::UnityEngine.Vector2((0.01f), (0.01f));
		float lifeTime = (12);
		float jengaLogoFinalPostiont = default(float);
		// True for the Mac screen size only when the window width differs from
		// TaskManagerScript.uiSmallWindowWidth. Most layout values below choose between two
		// hand-placed coordinates on this flag.
		bool isSmallWindow = ((this.taskMgrScript.UIScreenSize==ScreenSize.GAME_SCREEN_MAC) && (UnityEngine.Screen.width!=TaskManagerScript.uiSmallWindowWidth));
		bool isMac = (this.taskMgrScript.UIScreenSize==ScreenSize.GAME_SCREEN_MAC);
		// Non-zero only for the iPhone 5 screen size. Example: with UIHeight 1024 and
		// uiPositionOffset.y 88, offset is about 0.086, so a source y of 296 becomes about 321.
		float offset = ((this.taskMgrScript.UIScreenSize!=ScreenSize.GAME_SCREEN_IPHONE_5)? (0) : ((((1f)/this.taskMgrScript.UIHeight)*TaskManagerScript.uiPositionOffset.y)));
		this.sideBlocks = new UISideBlocks();
		// Eight slots, indexed 0 to 7 wherever the buttons are drawn, checked or updated.
		this.buttons = new UIButtonObject[8];
		jengaLogoFinalPostiont = (151 + this.taskMgrScript.GetUIPlatformOffsetX());
		 
		// The logo starts its slide at 0.1 rather than 0, so it begins a tenth of the way down.
		this.transitionTimeJengaLogo = (0.1f);
		this.transitionSpeedJengaLogo = (6f);
		this.jengaLogoStartPostion.x = (jengaLogoFinalPostiont * TaskManagerScript.uiScaleFactor.x);
		this.jengaLogoStartPostion.y = ((-250) * TaskManagerScript.uiScaleFactor.y);
		this.jengaLogoStartPostion.width = (((global::UnityEngine.Texture)this.jengaLogoTexture).width * TaskManagerScript.uiScaleFactor.x);
		this.jengaLogoStartPostion.height = (((global::UnityEngine.Texture)this.jengaLogoTexture).height * TaskManagerScript.uiScaleFactor.y);
		this.jengaLogoFinalPostion.x = (jengaLogoFinalPostiont * TaskManagerScript.uiScaleFactor.x);
		// The final y is scaled by the x factor, unlike the start and current rects.
		this.jengaLogoFinalPostion.y = ((26) * TaskManagerScript.uiScaleFactor.x);
		this.jengaLogoFinalPostion.width = (((global::UnityEngine.Texture)this.jengaLogoTexture).width * TaskManagerScript.uiScaleFactor.x);
		this.jengaLogoFinalPostion.height = (((global::UnityEngine.Texture)this.jengaLogoTexture).height * TaskManagerScript.uiScaleFactor.y);
		this.jengaLogoPostion.x = (jengaLogoFinalPostiont * TaskManagerScript.uiScaleFactor.x);
		this.jengaLogoPostion.y = ((-300) * TaskManagerScript.uiScaleFactor.y);
		this.jengaLogoPostion.width = (((global::UnityEngine.Texture)this.jengaLogoTexture).width * TaskManagerScript.uiScaleFactor.x);
		this.jengaLogoPostion.height = (((global::UnityEngine.Texture)this.jengaLogoTexture).height * TaskManagerScript.uiScaleFactor.y);
		// The current and final rects are converted to screen resolution. The start rect is left
		// as computed.
		this.jengaLogoPostion = Controls.ConvertRectToScreenResolution(this.jengaLogoPostion);
		this.jengaLogoFinalPostion = Controls.ConvertRectToScreenResolution(this.jengaLogoFinalPostion);
		srcRect = Controls.CreateRect(((isSmallWindow)? (152) : (164)), ((isSmallWindow)? (305) : (296)), ((global::UnityEngine.Texture)this.buttonOnline).width, ((global::UnityEngine.Texture)this.buttonOnline).height);
		srcRect.y = (srcRect.y + (srcRect.y * offset));
		destRect = Controls.CreateRect(129, 301, 267, 92);
		// Shifts the rect down in proportion to its height on screen. Example: y 301 with UIHeight
		// 1024 and offset 88 gives 301 + 0.294 × 88 ≈ 326.9.
		destRect.y = (destRect.y + ((destRect.y/this.taskMgrScript.UIHeight)*TaskManagerScript.uiPositionOffset.y));
		this.buttons[0] = new UIButtonObject(srcRect, destRect, (-4), string.Empty, TextStyle.WHITE, this.buttonOnline, lifeTime, (0.1f), centerOffset);
		if(SysInfoLibPlugin.SI_AppIsDemo()){ this.buttons[0].SetEnabled(false); }
		// Demo builds swap the classic and arcade positions, so classic takes the lower-left slot
		// that arcade uses otherwise.
		if(SysInfoLibPlugin.SI_AppIsDemo()){
			srcRect = Controls.CreateRect(((isSmallWindow)? (-25) : (134)), (512), ((global::UnityEngine.Texture)this.buttonClassic).width, ((global::UnityEngine.Texture)this.buttonClassic).height);
			destRect = Controls.CreateRect(((isSmallWindow)? (-100) : (83)), (495), (310), (92));
		}else{
			srcRect = Controls.CreateRect(((isSmallWindow)? (420) : (308)), ((isSmallWindow)? (415) : (410)), ((global::UnityEngine.Texture)this.buttonClassic).width, ((global::UnityEngine.Texture)this.buttonClassic).height);
			destRect = Controls.CreateRect(((isSmallWindow)? (360) : (251)), (396), (317), (92));
		}
		this.buttons[1] = new UIButtonObject(srcRect, destRect, (0f), string.Empty, TextStyle.WHITE, this.buttonClassic, lifeTime, (0.2f), centerOffset);
		if(SysInfoLibPlugin.SI_AppIsDemo()){
			srcRect = Controls.CreateRect(((isSmallWindow)? (420) : (280)), ((isSmallWindow)? (415) : (410)), ((global::UnityEngine.Texture)this.buttonArcade).width, ((global::UnityEngine.Texture)this.buttonArcade).height);
			destRect = Controls.CreateRect(((isSmallWindow)? (360) : (221)), (396), (317), (92));
		}else{
			srcRect = Controls.CreateRect(((isSmallWindow)? (-25) : (134)), (512), ((global::UnityEngine.Texture)this.buttonArcade).width, ((global::UnityEngine.Texture)this.buttonArcade).height);
			destRect = Controls.CreateRect(((isSmallWindow)? (-100) : (83)), (495), (310), (92));
		}
		this.buttons[2] = new UIButtonObject(srcRect, destRect, ((isSmallWindow)? (-1f) : (8f)), string.Empty, TextStyle.WHITE, this.buttonArcade, lifeTime, (0.3f), centerOffset);
		srcRect = Controls.CreateRect(((isSmallWindow)? (400) : (316)), (598), ((global::UnityEngine.Texture)this.buttonPnp).width, ((global::UnityEngine.Texture)this.buttonPnp).height);
		srcRect.y = (srcRect.y + ((1.5f)*srcRect.y*offset));
		destRect = Controls.CreateRect(((isSmallWindow)? (380) : (313)), (616), (288), (112));
		// Pass-and-play and high scores move 1.5 times as far as the online button under the same
		// offset.
		destRect.y = (destRect.y + (((1.5f)*(destRect.y/this.taskMgrScript.UIHeight))*TaskManagerScript.uiPositionOffset.y));
		this.buttons[3] = new UIButtonObject(srcRect, destRect, (-1.75501f), string.Empty, TextStyle.WHITE, this.buttonPnp, lifeTime, (0.4f), centerOffset);
		srcRect = Controls.CreateRect(((isSmallWindow)? (50) : (140)), ((isSmallWindow)? (690) : (726)), ((global::UnityEngine.Texture)this.buttonHiscores).width, ((global::UnityEngine.Texture)this.buttonHiscores).height);
		srcRect.y = (srcRect.y + ((1.5f)*srcRect.y*offset));
		destRect = Controls.CreateRect(((isSmallWindow)? (40) : (135)), ((isSmallWindow)? (675) : (726)), ((global::UnityEngine.Texture)this.buttonHiscores).width, ((global::UnityEngine.Texture)this.buttonHiscores).height);
		destRect.y = (destRect.y + (((1.5f)*(destRect.y/this.taskMgrScript.UIHeight))*TaskManagerScript.uiPositionOffset.y));
		this.buttons[4] = new UIButtonObject(srcRect, destRect, ((isSmallWindow)? (-3f) : (4.490747f)), string.Empty, TextStyle.WHITE, this.buttonHiscores, lifeTime, ((isMac)? (0.5f) : (0.479f)), centerOffset);
		if(SysInfoLibPlugin.SI_AppIsDemo()){ this.buttons[4].SetEnabled(false); }
		// The high-score button pulses only while a recent high score or achievement still has
		// notification time left and the player has never gone online. Going online is recorded in
		// AttemptAutoLoginRegisterOnFail.
		if(((ProfileManager.RecentlyGotHighScore() && (ProfileManager.GetRecentHighScoreNotificationTime() > 0)) || (ProfileManager.RecentlyGotAchievement() && (ProfileManager.GetRecentAchievementNotificationTime() > 0)))){
			if(!ProfileManager.GetUsedOnline()){
				this.buttons[4].m_bPulse = true;
				this.buttons[4].m_fPulseSize = (0.1f);
				this.buttons[4].m_fPulseDuration = (0.45f);
			}else{
				this.buttons[4].m_bPulse = false;
			}
		}else{
			this.buttons[4].m_bPulse = false;
		}
		 
		// The options hot spot has no texture and reuses the source rect left from the high-score
		// button. Its height runs to the bottom of the screen in UI units. Example: a screen
		// height of 1024 at scale 1 gives 1024 − 844 = 180.
		destRect = Controls.CreateRect(260, 844, 100, ((int)((UnityEngine.Screen.height / Controls.uiScaleFactor.y) - 844)));
		this.buttons[5] = new UIButtonObject(srcRect, destRect, 4.490747f, string.Empty, TextStyle.WHITE, ((global::UnityEngine.Texture2D)null), lifeTime, 0.423f, centerOffset);
		if(SysInfoLibPlugin.SI_AppIsDemo()){ this.buttons[5].SetEnabled(false); }
		 
		srcRect = Controls.CreateRect(5, 880, ((global::UnityEngine.Texture)this.buttonQuit).width, ((global::UnityEngine.Texture)this.buttonQuit).height);
		destRect = Controls.CreateRect(((isSmallWindow)? (-100) : (-100)), 865, 317, 92);
		this.buttons[7] = new UIButtonObject(srcRect, destRect, 1f, string.Empty, TextStyle.WHITE, this.buttonQuit, lifeTime, (0.7f), centerOffset);
		// The quit button is enabled only for the Mac screen size.
		this.buttons[7].m_enabled = ((this.taskMgrScript.UIScreenSize==ScreenSize.GAME_SCREEN_MAC)? (true) : (false));
		srcRect = Controls.CreateRect(464, 798, ((global::UnityEngine.Texture)this.buttonCrossSellMoreGames).width, ((global::UnityEngine.Texture)this.buttonCrossSellMoreGames).height);
		destRect = Controls.CreateRect(464, 798, ((global::UnityEngine.Texture)this.buttonCrossSellMoreGames).width, ((global::UnityEngine.Texture)this.buttonCrossSellMoreGames).height);
		this.buttons[6] = new UIButtonObject(srcRect, destRect, 0f, string.Empty, TextStyle.WHITE, this.buttonCrossSellMoreGames, lifeTime, ((isMac)? (0.6f) : (0.479f)), centerOffset);
		if(SysInfoLibPlugin.SI_AppIsDemo()){ this.buttons[6].SetEnabled(false); }
		 
		// Set after the demo check, so the cross-sell button ends up with m_enabled false in every
		// build.
		this.buttons[6].m_enabled = false;
		 
		global::UnityEngine.Vector2 t = default(global::UnityEngine.Vector2);
		srcRect = Controls.CreateRect(370, 286, 1, 1);
		// The online game count bubble is anchored near the online button, shifted by the platform
		// position offset.
		t.x = (srcRect.x + TaskManagerScript.uiPositionOffset.x);
		t.y = (srcRect.y + TaskManagerScript.uiPositionOffset.y);
		this.onlineGameCountNotify = new NotificationBubble("0", TextStyle.DROP_SHADOW, t, (43*TaskManagerScript.uiScaleFactor.y),this.bubbleEnd, this.bubbleMid);
		// Anchored to the top-right corner of buttons[6].m_hotSpot, so it must be built after that
		// button.
		this.crossSellNotify = new NotificationBubble("0", TextStyle.DROP_SHADOW, new global::UnityEngine.Vector2(this.buttons[6].m_hotSpot.x + this.buttons[6].m_hotSpot.width, this.buttons[6].m_hotSpot.y), (43*TaskManagerScript.uiScaleFactor.y), this.bubbleEnd, this.bubbleMid);
		// The return value is discarded here. Update fetches fresh input data every frame.
		this.parentScript.GetUIInputData();
		this.transitionAway = false;
		this.attemptingAutoLogin = false;
		this.checkInternetConnection = false;
		this.noInternetConnectionAvailable = false;
		// The first random-opponent check can happen only after 5 s of popup-free menu time.
		checkRandomOpponentTimer = CHECK_RANDOM_OPPONENT_TIMER_VALUE;
	}

	/// <summary>Called once per frame
    /// </summary>      
	public virtual void Update () {
		bool shouldShowPopup = true;
		// Several handlers below call uiInput.Reset() after acting, so later checks in the same
		// frame do not act on the same click.
		this.uiInput = this.parentScript.GetUIInputData();
		this.sideBlocks.Update(this.uiInput);
		ProfileManager.UpdateNotificationTimers();

		//Check if user has read our TOS
		if(!(ProfileManager.GetHasAggreedToTOS()))
		{
			// While terms are not yet accepted, the popup is redefined whenever no popup is
			// showing, so it reappears until OK is pressed.
			if(!(this.parentScript.GetDisplayPopup()))
			{
				// The terms link and the privacy link in the popup each open an external page.
				// Only OK records acceptance.
				this.parentScript.DefinePopup(PopupMessageType.ACCEPT_TOS, null, PopupType.OKAY, PopupSize.EXTRA_LARGE);				
			}
			else
			{
				if( this.parentScript.CheckPopupTermsOfServiceClicked(this.uiInput) )
				{
					SocialLibPlugin.SL_LaunchTermsOfService();
					this.uiInput.Reset ();
				}
				if( this.parentScript.CheckPopupPrivacyPolicyClicked(this.uiInput) )
				{
					SocialLibPlugin.SL_LaunchPrivacyPolicy();
					this.uiInput.Reset ();
				}
				if(this.parentScript.CheckPopupOKClicked(this.uiInput))
				{
					ProfileManager.SetHasAggreedToTOS (true);
					this.parentScript.ClosePopup();
					this.uiInput.Reset ();
				}
			}		 
		}
		

		// GCLib_GetAuthenticationResult of 2 keeps a sign-in notice up. Only that specific notice
		// is closed when the result changes, so other popups stay open.
		if(GCLibPlugin.GCLib_CheckSupported() == 1){
			//We've deemed the device capable of GameCenter
			if(GCLibPlugin.GCLib_GetAuthenticationResult() == 2){
			 	// If Async task is busy trying to authenticate, show popup.
			 	if(!(this.parentScript.GetDisplayPopup()))
					this.parentScript.DefinePopup(PopupMessageType.SIGNING_INTO_GAMECENTER, null, PopupType.NOTICE, PopupSize.SMALL);		
			}else if(this.parentScript.GetDisplayPopup() == shouldShowPopup && 
					 this.parentScript.GetPopupMessageType() == PopupMessageType.SIGNING_INTO_GAMECENTER){
					this.parentScript.ClosePopup();
			}
		}
		
		// Yes/no popups are resolved here by message type. Clicks are read before branching so
		// both flags come from the same input.
		if(this.parentScript.GetPopupType() == PopupType.YES_NO){
			bool responseYesClicked = this.parentScript.CheckPopupYesClicked(this.uiInput);
			bool responseNoClicked = this.parentScript.CheckPopupNoClicked(this.uiInput);
			if( this.parentScript.GetPopupMessageType() == PopupMessageType.APPLICATION_OUTDATED ){
				if( responseNoClicked ){
					this.uiInput.Reset();
					this.parentScript.ClosePopup();
				}else if( responseYesClicked ){
					this.uiInput.Reset();
					SysInfoLibPlugin.SI_GoToAppPurchaseLink();
					this.parentScript.ClosePopup();		
				}
			}else if( this.parentScript.GetPopupMessageType() == PopupMessageType.QUIT_ARE_YOU_SURE ){
				if( responseNoClicked ){
					this.uiInput.Reset();
					this.parentScript.ClosePopup();
				}else if( responseYesClicked ){
					this.uiInput.Reset();
					this.parentScript.ClosePopup();	
					// Quitting goes through the exit animation. UpdateTransitionAway calls
					// Application.Quit once every button has shrunk.
					this.transitionAway = true;
					this.clickedButton = MainButtonIDs.QUIT;
				}
			}else if ( this.parentScript.GetPopupMessageType() == PopupMessageType.SUGGESTION_TRY_ONLINE_MODE ){
				if (responseNoClicked){ 
					this.uiInput.Reset();
					this.parentScript.ClosePopup();
					// Both answers raise the completed-online tracker. That makes the "< 1" test
					// further down fail from then on, so the suggestion is offered once.
					ProfileManager.SetTrackerValue(EProfileTrackers.NUMBER_TIMES_COMPLETED_ONLINE, ProfileManager.GetTrackerValue(EProfileTrackers.NUMBER_TIMES_COMPLETED_ONLINE)+1);
					this.onlineMgrScript.SetAutoCreateGameForNewUser(false);
				}else if (responseYesClicked){
					//Track this event so popup will never appear again
					ProfileManager.SetTrackerValue(EProfileTrackers.NUMBER_TIMES_COMPLETED_ONLINE, ProfileManager.GetTrackerValue(EProfileTrackers.NUMBER_TIMES_COMPLETED_ONLINE)+1);
					this.onlineMgrScript.SetAutoCreateGameForNewUser(true);
					this.clickedButton = MainButtonIDs.ONLINE;
					this.AttemptAutoLoginRegisterOnFail(true);
				}
			}
		}else if( this.parentScript.GetPopupType() == PopupType.OKAY ){
			// Here only the try-classic suggestion is closed. Other OK popups are closed further
			// down on release.
			if(this.uiInput.m_pressed || this.uiInput.m_touching){
				bool released = this.parentScript.CheckPopupOKClicked(this.uiInput);
				if(this.parentScript.GetPopupMessageType() == PopupMessageType.SUGGESTION_TRY_CLASSIC_MODE){
					if(released){
						this.parentScript.ClosePopup();	
					}	
				}	
			}
		}

         
        if(!this.transitionAway){
            // Button input runs only when no popup is shown, so touches under a popup never reach
            // the menu buttons. The coroutine runs to completion within this call unless it
            // reaches its single yield.
            if(!(this.parentScript.GetDisplayPopup())){ StartCoroutine_Auto(this.UpdateProcessInput()); }
            this.UpdateAsynchLogic();
            // Closes any OK popup on a release that lands on OK. This covers the connection-error
            // popups raised by UpdateAsynchLogic.
            if((this.parentScript.GetDisplayPopup() && this.uiInput.m_released)){ 
            	if(this.parentScript.GetPopupType() == PopupType.OKAY && this.parentScript.CheckPopupOKClicked(this.uiInput)){
            		this.parentScript.ClosePopup();
            	}
            }
        }
        if(this.transitionAway){
            this.sideBlocks.SetTransistionOut();
            this.UpdateTransitionAway();
            
        }else{
        	// Returns true only after every button reports its entry animation complete.
        	bool animationComplete = this.UpdateButtonsAndAnimate();
        	if(!SysInfoLibPlugin.SI_AppIsDemo()){
        		// On first run the try-classic suggestion waits until the buttons finish
        		// animating. The first-run flag is set at the same moment, so it shows once.
        		if(!(ProfileManager.GetHasRunJengaBefore())){
        			if(animationComplete){
        				if(!(this.parentScript.GetDisplayPopup())){
							this.parentScript.DefinePopup(PopupMessageType.SUGGESTION_TRY_CLASSIC_MODE, null, PopupType.OKAY, PopupSize.SMALL);							
							ProfileManager.SetHasRunJengaBefore(true);
							StatLog.MetricLog("New_User");
        				}
        			}
        		}else{
        			if(!(this.parentScript.GetDisplayPopup())){
		        	 	// Completed arcade, classic and pass-and-play games. Example: 1 + 2 + 0 =
		        	 	// 3, which passes the "> 2" test.
		        	 	int playedOtherModesCount = ((ProfileManager.GetTrackerValue(EProfileTrackers.NUMBER_TIMES_COMPLETED_ARCADE) + ProfileManager.GetTrackerValue(EProfileTrackers.NUMBER_TIMES_COMPLETED_CLASSIC))) + 
		        				 ProfileManager.GetTrackerValue(EProfileTrackers.NUMBER_TIMES_COMPLETED_PNP);
		        		checkRandomOpponentTimer -= global::UnityEngine.Time.deltaTime;
		        		// The timer is reset only when a check is started. If the conditions fail,
		        		// it stays at or below zero and the conditions are tested again on each
		        		// popup-free frame.
		        		if(checkRandomOpponentTimer <= 0){
		        			if(ProfileManager.GetTrackerValue(EProfileTrackers.NUMBER_TIMES_COMPLETED_ONLINE) < 1 && playedOtherModesCount > 2){
			        			// The answer arrives through
			        			// OnlineCheckRandomOpponentAvailableCallback, which may raise the
			        			// try-online suggestion.
			        			this.onlineMgrScript.SetState(OnlineMgrState.CheckRandomOpponentAvailable);	
			        			checkRandomOpponentTimer = CHECK_RANDOM_OPPONENT_TIMER_VALUE;
			        		}
		        		}
        			}
        		}
        	}
        }
        
        //Check if we got a notification from the push notifications plugins.
        if( PNSPlugin.PN_GetPushNotificationCount() > 0 && !parentScript.GetDisplayPopup() &&
        	this.taskMgrScript.GetGameModeNone() ){
        	string sCustomVal = null;
        	int numNotifications = PNSPlugin.PN_GetPushNotificationCount();
        	int addGems = 0;
        	string szGems = null;
        	numNotifications = PNSPlugin.PN_GetPushNotificationCount();
        	
        	// Ends true only when every pending notification has custom data containing one of the
        	// six online keywords. A null value or any other text makes it false.
        	bool bFoundAllForfeits = true;
        	for (int i = 0; i < numNotifications; i++) {
				if( PNSPlugin.PN_GetNotificationCustomVal(i) == null ){
					bFoundAllForfeits = false;
					break;
				}
				sCustomVal = PNSPlugin.PN_GetNotificationCustomVal(i);
				if( sCustomVal.IndexOf("Turn") == -1 && 
					sCustomVal.IndexOf("NewChallenge") == -1 && 
					sCustomVal.IndexOf("RandomGameCreated") == -1 && 
					sCustomVal.IndexOf("DeclineNotice") == -1 && 
					sCustomVal.IndexOf("NudgeOpponent") == -1 &&
					sCustomVal.IndexOf("ForfeitWarning") == -1 ){
					bFoundAllForfeits = false;
					break;
				}
			}

        	// Classifies each notification: 0 unknown data, 1 no custom data, 2 weekly reward, 3
        	// online game.
        	for (int i = 0; i < numNotifications; i++) {
				int notificationType = 0;
				if( PNSPlugin.PN_GetNotificationCustomVal(i) == null ){
					notificationType = 1;
					sCustomVal = string.Empty;
				}else{
					sCustomVal = PNSPlugin.PN_GetNotificationCustomVal(i);
					// The reward test comes before the online keywords. Its marker is 12
					// characters long, so Substring(12) keeps what follows: "WEEKLYREWARD50"
					// yields "50".
					if( sCustomVal.IndexOf("WEEKLYREWARD") != -1 ){
						notificationType = 2;
						szGems = sCustomVal.Substring(12);
					}else if( 	sCustomVal.IndexOf("Turn") != -1 || 
								sCustomVal.IndexOf("NewChallenge") != -1 || 
								sCustomVal.IndexOf("RandomGameCreated") != -1 || 
								sCustomVal.IndexOf("DeclineNotice") != -1 || 
								sCustomVal.IndexOf("NudgeOpponent") != -1 ||
								sCustomVal.IndexOf("ForfeitWarning") != -1 ){
						notificationType = 3;
					}
				}
				// In a mixed batch, unseen online notifications are skipped, so the others get
				// their alert first. When every notification is an online one, they all take the
				// alert path.
				if( (notificationType == 3) && (!bFoundAllForfeits) && (PNSPlugin.PN_GetNotificationBeenSeen(i) == 0) )
					continue;
				
				// Every branch that acts breaks out of the loop, so each frame acts on at most one
				// notification.
				if (PNSPlugin.PN_GetNotificationBeenSeen(i) == 1) {
					//The user has seen this notification, process it
					//GETTING Type of notification by CUSTOM DATA
					switch (notificationType) {
					//Unrecognised custom data - do nothing... clear it       			
					case 0:
						 PNSPlugin.PN_ClearNotification(i);
						 break;
					//SimpleMessage (plain text with title) - do nothing...clear it 						
					case 1:
						 PNSPlugin.PN_ClearNotification(i);
						 break;
					//WeeklyReward - also clear it and deposit GEMS 
					case 2:
						PNSPlugin.PN_ClearNotification(i);
						// szGems was set in this same iteration. A non-numeric tail makes
						// Convert.ToInt32 throw, and a null one gives 0, so no gems are added.
						addGems = System.Convert.ToInt32(szGems);
						if( addGems > 0 )
						{
							ProfileManager.SetCurrency( ProfileManager.GetCurrency() + addGems );
							addGems = 0;
						}
					break;
					//Online game notification - clear it and respond by going online
					case 3:
						PNSPlugin.PN_ClearNotification(i);
						// Same route as the online button: log in, then leave for the lobby when
						// UpdateAsynchLogic reports success.
						this.clickedButton = MainButtonIDs.ONLINE;
						this.AttemptAutoLoginRegisterOnFail(true);
						break;
					}
					break;
				}else{
					// An alert result of -1 means no answer yet. An answer of 1 marks the
					// notification seen, so a later frame processes it through the switch above.
					if( PNSPlugin.PN_GetAlertResult() != -1 ){
						if( PNSPlugin.PN_GetAlertResult() == 0 ) // 0 = No (dont show again), 1 = Yes
							PNSPlugin.PN_ClearNotification(i);
						else
							PNSPlugin.PN_SetNotificationBeenSeen(i,1);
	
						//Now any time control shows up here, clear notification and acknowlege the alert (hide it)
						PNSPlugin.PN_AcknowledgeAlertResult();
						break;
					}else{
						// Only one alert is shown at a time. While one is open without an answer,
						// the loop passes over the rest without acting.
						if( PNSPlugin.PN_AlertOpen() == 0 ){
							PNSPlugin.PN_ShowAlert(i);
							break;
						}
					}
				}
        	}
		}       
	}
	
	/// <summary>Called When Drawing GUI
    /// </summary>      
	public virtual void OnGUI(){
        //Skip OnGUI if a full screen ad is displaying
        if (ChartboostExample.IsInterstitialVisible())
            return;
        
		// Skipped entirely while a full-screen interstitial is visible.
		UITextObject.ApplyGUIShift();
		// Drawing happens only for Layout and Repaint events, so other GUI events draw nothing.
		if(global::UnityEngine.Event.current.type.Equals(global::UnityEngine.EventType.Repaint) || global::UnityEngine.Event.current.type.Equals(global::UnityEngine.EventType.Layout)){
			global::UnityEngine.Graphics.DrawTexture(this.jengaLogoPostion, this.jengaLogoTexture);
			this.sideBlocks.Draw(TaskManagerScript.uiSmallWindowWidth, this.taskMgrScript.currentUIStage);
			// The optional background texture is drawn over the side blocks and under the buttons,
			// scaled by the UI scale factor.
			if ((bool)tempBGTexture) {
				global::UnityEngine.Graphics.DrawTexture(new UnityEngine.Rect(0,0,tempBGTexture.width*TaskManagerScript.uiScaleFactor.x,tempBGTexture.height*TaskManagerScript.uiScaleFactor.y), tempBGTexture);
			}
			// Draw order sets layering: later buttons paint over earlier ones, and the quit button
			// paints over the privacy label.
			this.buttons[1].Draw();
			this.buttons[2].Draw();
			this.buttons[3].Draw();
			this.buttons[0].Draw();
			this.buttons[5].Draw();
			this.buttons[4].Draw();
			this.buttons[6].Draw();
			// Follows the logo slide. Example: Screen.height 1024 gives a label 32 high at y 0
			// when the value is 1, and at y −32 when it is 0.5.
			pos_link_PrivacyPolicy = new UnityEngine.Rect(0, (transitionTimeJengaLogo-1)*UnityEngine.Screen.height/16, UnityEngine.Screen.width, UnityEngine.Screen.height/32);
			UnityEngine.GUI.Label(pos_link_PrivacyPolicy, "Privacy Policy", Controls.guiStyle_SmallBlueText);

			this.buttons[7].Draw();
			
			// Count bubbles wait until the cross-sell button reaches m_transitionState 4.
			if(this.buttons[6].m_transitionState == 4){ //Only show when other buttons are done animating...
				if(SocialLibPlugin.SL_GetNewCrossSellCount() > 0 && !(SysInfoLibPlugin.SI_AppIsDemo())){
					// Concatenating with string.Empty turns the count into text.
					this.crossSellNotify.SetNotificationValue(string.Empty + SocialLibPlugin.SL_GetNewCrossSellCount()); //overload + to get a string.
					this.crossSellNotify.Draw();
				}
				
				if(PNSPlugin.PN_GetBadgeNumber() != 0 && !(SysInfoLibPlugin.SI_AppIsDemo())) {
					this.onlineGameCountNotify.SetNotificationValue(string.Empty + PNSPlugin.PN_GetBadgeNumber());
					this.onlineGameCountNotify.Draw();
				}
			}
		
			if(this.parentScript.GetDisplayPopup()){
				this.parentScript.DisplayPopup();
				// Decremented on each Layout and Repaint pass while a popup is up. Starting from
				// 2, the internet check runs once on the third such pass, then the flag is
				// cleared.
				this.checkInternetCounter--;
				if(this.checkInternetCounter < 0 && (this.checkInternetConnection)){
					this.checkInternetConnection = false;
					if(SysInfoLibPlugin.SI_IsConnectedToWeb() == 0 ){
						this.noInternetConnectionAvailable = true;
					}
				}
			}
		}
	}
	
	/// <summary>Determines which logic to execute when trying to Auto login user or when online request completes.
    /// </summary>      
	public virtual void UpdateAsynchLogic() {
		// Runs only between AttemptAutoLoginRegisterOnFail and a handled result. Errors not listed
		// below leave the attempt pending.
		if(this.attemptingAutoLogin){
			if(this.onlineMgrScript.GetSuccessfullyConneted()){
				// The connection result is acted on only while GetDisplayPopupDuration() is 27 or
				// less. Success also waits until games have stopped updating, so the lobby opens
				// with fresh data.
				if(!(this.parentScript.GetDisplayPopupDuration() > 27) && !(this.onlineMgrScript.IsUpdatingGames())){
					this.attemptingAutoLogin = false;
					this.transitionAway = true;
					this.onlineDesiredTransition = UIStage.MultiPlayerLobby;
					this.onlineMgrScript.ForceGameRefresh();
				}
			}else{
				if(!(this.parentScript.GetDisplayPopupDuration() > 27)){
					if(this.onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerError){
						this.onlineMgrScript.ClearError();
						this.attemptingAutoLogin = false;
						this.parentScript.DefinePopup(PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL);
					}else if(this.onlineMgrScript.GetError() == OnlineMgrErrorCodes.InvalidPassword){
						this.attemptingAutoLogin = false;
						this.onlineMgrScript.ClearError();
						// A name already tied to GCLibPlugin goes to registration without a popup.
						// Any other name gets the invalid-password notice.
						if(this.onlineMgrScript.GetUserNameHasGameCentre(ProfileManager.GetOnlineUserName())){
							this.attemptingAutoLogin = false;
							this.onlineMgrScript.ClearError();
							this.parentScript.ClosePopup();
							this.transitionAway = true;
							this.onlineDesiredTransition = UIStage.MultiPlayerRegistration;
						}else{
							this.parentScript.DefinePopup(PopupMessageType.INVALID_PASSWORD, null, PopupType.OKAY, PopupSize.SMALL);
						}
					}else if(this.onlineMgrScript.GetError() == OnlineMgrErrorCodes.AccountDoesNotExist){
						this.attemptingAutoLogin = false;
						this.onlineMgrScript.ClearError();
						this.parentScript.ClosePopup();
						this.transitionAway = true;
						this.onlineDesiredTransition = UIStage.MultiPlayerRegistration;
					}else if(this.onlineMgrScript.GetError() == OnlineMgrErrorCodes.AppVersionOutdated){
						this.onlineMgrScript.ClearError();
						this.attemptingAutoLogin = false;
						this.parentScript.DefinePopup(PopupMessageType.APPLICATION_OUTDATED, null, PopupType.YES_NO, PopupSize.SMALL);
					}else if(this.onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerDownForMaintenance){
						this.onlineMgrScript.ClearError();
						this.attemptingAutoLogin = false;
						this.parentScript.DefinePopup(PopupMessageType.SERVER_DOWN_MAINTENANCE, null, PopupType.OKAY, PopupSize.SMALL);				
					}
				}
			}
		}	
	}
	
	/// <summary>Updates buttons before transitioning out of UI.
    /// </summary>      
	public virtual void UpdateTransitionAway () {
		int numComplete = 0;
		int i;
		i = 0;
		// The value runs backwards from wherever the entry animation left it. It keeps falling
		// below 0, which extrapolates the logo further above its start.
		transitionTimeJengaLogo -= (transitionSpeedJengaLogo*UnityEngine.Time.deltaTime);
		if(!(transitionTimeJengaLogo >= 1)){
			jengaLogoPostion.y = jengaLogoStartPostion.y + (jengaLogoFinalPostion.y - jengaLogoStartPostion.y) * transitionTimeJengaLogo;
		}		
		// Each button is flagged as leaving and shrunk every frame. It counts as done once its
		// m_transitionState reaches 0.
		for(i = 0; (i < 8); ++i){ //Update buttons and shrink them
			this.buttons[i].SetTransitioningOut(true);
			this.buttons[i].Update(this.uiInput, false);
			this.buttons[i].PerformShrinkAnimation();
			if(this.buttons[i].m_transitionState == 0 ){ //If button hit zero it's done
				numComplete++;
			}
		}
		// Nothing is dispatched until all eight buttons are done. This method is called every
		// frame until then.
		if(numComplete >= 8){ //Make sure all buttons have transitioned out
			if(clickedButton == MainButtonIDs.CLASSIC){
				taskMgrScript.SetLastClassicGameScore(0);
				taskMgrScript.SetLastClassicGameTime(0);
				// EndScene destroys this component, but Unity defers Destroy until the end of the
				// frame, so the calls after it in this branch still run.
				this.EndScene();
				this.parentScript.SetupClassicMode();
				StatLog.LogStat(EStatItem.SELECTED_CLASSIC_MODE);
			}else if(this.clickedButton == MainButtonIDs.ARCADE){
				taskMgrScript.SetLastArcadeGameScore(0);
				taskMgrScript.SetLastArcadeGameTime(0);
				this.EndScene();
				this.parentScript.SetupArcadeMode();
				StatLog.LogStat(EStatItem.SELECTED_ARCADE_MODE);
			}else if(this.clickedButton == MainButtonIDs.PNP){
				this.EndScene();
				this.parentScript.SetupPassNPlayMode();
			}else if(this.clickedButton == MainButtonIDs.ONLINE){
				// An ONLINE exit that is neither a registration redirect nor connected does
				// nothing yet. The check is repeated on the next frame.
				if(this.onlineDesiredTransition == UIStage.MultiPlayerRegistration){ //If Failed auto login due to invalid UserName
					this.EndScene();
					this.onlineDesiredTransition = UIStage.Idle;
					this.parentScript.NavigateToUIStage(UIStage.MultiPlayerRegistration);	
				}else if(this.onlineMgrScript.GetSuccessfullyConneted()){ //If Successfully logged in
					this.EndScene();
					this.onlineDesiredTransition = UIStage.Idle;
					this.parentScript.SetupAsynchMultiplayer();	
				}
			}else if(this.clickedButton == MainButtonIDs.OPTIONS){
				this.EndScene();
				this.parentScript.NavigateToUIStage(UIStage.GameOptions);
			}else if(this.clickedButton == MainButtonIDs.HIGHSCORES){
				this.EndScene();
				this.parentScript.NavigateToUIStage(UIStage.LeaderBoardOptions);
			}else if(this.clickedButton == MainButtonIDs.QUIT){
				global::UnityEngine.Application.Quit();
			}
		}	
	}
	
	/// <summary>Process Player buttons
    /// </summary>      
	public virtual System.Collections.IEnumerator UpdateProcessInput() {
		// While pressed or touching, Check(..., false) is called on every button. On release,
		// Check(..., true) is tried in a fixed order and the first hit wins.
		if(this.uiInput.m_pressed || this.uiInput.m_touching){
				this.buttons[1].Check(this.uiInput.m_position, false);
				this.buttons[2].Check(this.uiInput.m_position, false);
				this.buttons[3].Check(this.uiInput.m_position, false);
				this.buttons[0].Check(this.uiInput.m_position, false);
				this.buttons[5].Check(this.uiInput.m_position, false);	
				this.buttons[4].Check(this.uiInput.m_position, false);
				this.buttons[6].Check(this.uiInput.m_position, false);
				this.buttons[7].Check(this.uiInput.m_position, false);
		}else if(this.uiInput.m_released){
			// The release is consumed so it is not handled twice.
			this.uiInput.m_released = false;
			if (this.buttons[1].Check(this.uiInput.m_position, true)) {
				this.transitionAway = true;
				this.clickedButton = MainButtonIDs.CLASSIC;
			} else if (this.buttons[2].Check(this.uiInput.m_position, true)) {
				// Play Arcade
				this.transitionAway = true;
				this.clickedButton = MainButtonIDs.ARCADE;				
			} else if (this.buttons[3].Check(this.uiInput.m_position, true)) {
				// Pass and Play
				if(SysInfoLibPlugin.SI_AppIsDemo()){
					parentScript.DefinePopup(PopupMessageType.FEATURE_NOT_ENABLED, null, PopupType.OKAY, PopupSize.SMALL);					
				}else{
					this.transitionAway = true;
					this.clickedButton = MainButtonIDs.PNP;
				}
			} else if (this.buttons[0].Check(this.uiInput.m_position, true)) {
				// Play Online
				if(SysInfoLibPlugin.SI_AppIsDemo()){
					parentScript.DefinePopup(PopupMessageType.FEATURE_NOT_ENABLED, null, PopupType.OKAY, PopupSize.SMALL);					
				}else{
					// Online does not set transitionAway here. UpdateAsynchLogic sets it once the
					// login succeeds or redirects.
					this.clickedButton = MainButtonIDs.ONLINE;
					this.AttemptAutoLoginRegisterOnFail(true);	
				}
			} else if (this.buttons[5].Check(this.uiInput.m_position, true)) {
				// Game Options
				if(SysInfoLibPlugin.SI_AppIsDemo()){
					parentScript.DefinePopup(PopupMessageType.FEATURE_NOT_ENABLED, null, PopupType.OKAY, PopupSize.SMALL);					
				}else{
					this.transitionAway = true;
					this.clickedButton = MainButtonIDs.OPTIONS;
					StatLog.LogStat(EStatItem.ACCESSED_OPTIONS);
				}
			} else if (this.buttons[4].Check(this.uiInput.m_position, true)) {
				// High Scores
				if(SysInfoLibPlugin.SI_AppIsDemo()){
					parentScript.DefinePopup(PopupMessageType.FEATURE_NOT_ENABLED, null, PopupType.OKAY, PopupSize.SMALL);					
				}else{
					this.transitionAway = true;
					this.clickedButton = MainButtonIDs.HIGHSCORES;
				}
			} else if (this.buttons[6].Check(this.uiInput.m_position, true)) {
				// Cross Sell more games
				if(this.taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC){
					System.Diagnostics.Process.Start("http://apps.example/artist/more-games");
					// Leaving full screen switches to a 1024×820 window.
					if(UnityEngine.Screen.fullScreen){
						UnityEngine.Screen.SetResolution(1024, 820, false);
						this.taskMgrScript.SetResolution();
						// Waits one frame so the new resolution takes effect before fonts are
						// rebuilt and the main menu is reloaded.
						yield return null;
						this.taskMgrScript.SetupFonts();
						this.EndScene();
						this.taskMgrScript.TransitionToUI(UIStage.MainMenu);
					}
				}else{
					StatLog.LogStat(EStatItem.ACCESSED_CROSS_SELL);
					SocialLibPlugin.SL_AcknowledgeCrossSell();
					SocialLibPlugin.SL_LaunchCrossSell();
				}
			} else if (this.buttons[7].Check(this.uiInput.m_position, true)) {
				this.parentScript.DefinePopup(PopupMessageType.QUIT_ARE_YOU_SURE, null, PopupType.YES_NO, PopupSize.SMALL);
			} else if (Controls.PointInsidePosition(this.uiInput.m_position, pos_link_PrivacyPolicy))
			{
				SocialLibPlugin.SL_LaunchPrivacyPolicy();
				this.uiInput.Reset ();
			}
		}		
	}
	
	/// <summary>Update buttons and Animate.
    /// </summary>      
	public virtual bool UpdateButtonsAndAnimate () {
		// Mirrors UpdateTransitionAway, but upwards. The value is clamped at 1 and the logo snaps
		// to its final rect.
		transitionTimeJengaLogo += (transitionSpeedJengaLogo*UnityEngine.Time.deltaTime);
		if(!(transitionTimeJengaLogo >= 1)){
			jengaLogoPostion.y = jengaLogoStartPostion.y + (jengaLogoFinalPostion.y - jengaLogoStartPostion.y) * transitionTimeJengaLogo;
		}else{
			transitionTimeJengaLogo = 1;
			jengaLogoPostion = jengaLogoFinalPostion;	
		}
			
		// Pulsing stops as soon as either the high-score or the achievement notification timer
		// runs out.
		if(!(ProfileManager.GetRecentHighScoreNotificationTime() > 0) || !(ProfileManager.GetRecentAchievementNotificationTime() > 0)){ this.buttons[4].m_bPulse = false; }
		this.buttons[0].Update(this.uiInput, false);
		this.buttons[0].PerformShakeAnimation();
		this.buttons[2].Update(this.uiInput, false);
		this.buttons[2].PerformShakeAnimation();
		this.buttons[1].Update(this.uiInput, false);
		this.buttons[1].PerformShakeAnimation();
		this.buttons[3].Update(this.uiInput, false);
		this.buttons[3].PerformShakeAnimation();
		this.buttons[4].Update(this.uiInput, false);
		this.buttons[4].PerformShakeAnimation();
		this.buttons[5].Update(this.uiInput, false);
		this.buttons[5].PerformShakeAnimation();
		this.buttons[6].Update(this.uiInput, false);
		this.buttons[6].PerformShakeAnimation();
		this.buttons[7].Update(this.uiInput, false);
		this.buttons[7].PerformShakeAnimation();
		
		bool animationCompleted = true;
		// Returns false at the first button still animating, so true means all eight have
		// finished.
		for(int i = 0; i < this.buttons.Length; i++ ){
			if (!this.buttons[i].GetAnimationComplete()){
				animationCompleted = false;
				break;
			}		
		}
		return animationCompleted;
	}
	
	/// <summary>Destroys script
    /// </summary>      
	public virtual void EndScene() {
		// References are cleared before UnloadUnusedAssets so this script no longer keeps the
		// textures alive.
		this.jengaLogoTexture = ((global::UnityEngine.Texture2D)null);
		this.buttonClassic = ((global::UnityEngine.Texture2D)null);
		this.buttonArcade = ((global::UnityEngine.Texture2D)null);
		this.buttonOnline = ((global::UnityEngine.Texture2D)null);
		this.buttonPnp = ((global::UnityEngine.Texture2D)null);
		this.buttonSettings = ((global::UnityEngine.Texture2D)null);
		this.buttonHiscores = ((global::UnityEngine.Texture2D)null);
		this.buttonCrossSellMoreGames = ((global::UnityEngine.Texture2D)null);
		this.bubbleEnd = ((global::UnityEngine.Texture2D)null);
		this.bubbleMid = ((global::UnityEngine.Texture2D)null);

		this.buttonQuit = ((global::UnityEngine.Texture2D)null);
		// Destroy is deferred to the end of the frame, so the lines after it still run.
		global::UnityEngine.Object.Destroy(this);
		global::UnityEngine.Resources.UnloadUnusedAssets();
		this.backgroundScript.SetBG(EBACKGROUND.eEMPTY);
	}
	
	/// <summary>Attempt to Authenticate with our server and optionally with GameCenter. If unsuccesful, goto desired screen.
    /// </summary>          
	public virtual void AttemptAutoLoginRegisterOnFail(bool tryAutoGCLogin) {
		string hardwareID = null;
		// Makes UpdateAsynchLogic start polling the connection result each frame.
		this.attemptingAutoLogin = true;
		// Recording online use stops the high-score pulse the next time SetupScreen runs.
		ProfileManager.SetUsedOnline(true);
		hardwareID = SysInfoLibPlugin.SI_GetHardwareID();
		this.parentScript.DefinePopup(PopupMessageType.CONNECTING_JENGA_ONLINE, null, PopupType.NOTICE, PopupSize.SMALL);
		if(tryAutoGCLogin && GCLibPlugin.GCLib_CheckSupported() == 1){
			// Only when no online name is stored and the local GCLibPlugin player is authenticated
			// and loaded is a "gc_"-prefixed alias adopted, with the email cleared.
			if(ProfileManager.GetOnlineUserName() == null || ProfileManager.GetOnlineUserName() == string.Empty){
				if(GCLibPlugin.GCLib_IsAuthenticated() == 1 && GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1 ){
					ProfileManager.SetOnlineUserName("gc_" + GCLibPlugin.GCLib_GetLocalPlayerAlias());
					ProfileManager.SetOnlineEmail(null);
				}
			}
		}
		// OnGUI runs one connectivity check after the counter runs out while the popup is
		// displayed.
		this.checkInternetConnection = true;
		this.checkInternetCounter = 2;
		this.noInternetConnectionAvailable = false;
		this.parentScript.DefinePopup(PopupMessageType.CONNECTING_JENGA_ONLINE, null, PopupType.NOTICE, PopupSize.SMALL);
		// The connection runs as a coroutine on this component. Its outcome is read back through
		// GetSuccessfullyConneted and GetError in UpdateAsynchLogic.
		StartCoroutine_Auto(this.onlineMgrScript.ConnectToServer(ProfileManager.GetOnlineUserName(), ProfileManager.GetOnlineEmail(), hardwareID));
	}
	
	public virtual void OnlineCheckRandomOpponentAvailableCallback (
		bool opponentFound)
	{
		// A suggestion appears only when there is no error and an opponent was found. The two
		// listed error codes are ignored.
		if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.None){
			if(opponentFound){		
				this.parentScript.DefinePopup(PopupMessageType.SUGGESTION_TRY_ONLINE_MODE, null, PopupType.YES_NO, PopupSize.SMALL);				
			}			
		}else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.RandomMatchNotFound){
		}else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.UserMaxNumberGamesReached){
		}
		// The error is cleared in every case, so a stale code cannot reach UpdateAsynchLogic.
		onlineMgrScript.ClearError();
	}
	
	public virtual void Main() {
	}
}

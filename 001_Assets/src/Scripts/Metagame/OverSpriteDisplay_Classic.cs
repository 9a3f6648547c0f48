/*
 * Draws and drives the in-game heads-up display for a tower game. One batched quad mesh holds the
 * panels, score digits, brick icons, gyro and report buttons, power-bar and replay quads. Separate
 * text and image objects show the clock, player name, XP, error popup, sending notice and
 * messenger. Awake finds the scene components, builds every element and places it; online
 * multiplayer adds extra elements, and pass-and-play also gets the power bar. Each frame, Update
 * polls the tower height, timer, game phase and online manager, shows or hides quads through the
 * eleStatus flags, resubmits the mesh after changes and draws it on the OSD camera. Online play
 * adds a messenger that freezes time while open, and an error popup whose two buttons retry or
 * abandon the game.
 */
using UnityEngine;

/// <summary>
/// Awake must run before any other method here, since they all use the mesh, text elements or scene
/// references that Awake sets.
/// </summary>
public class OSDClassic : MonoBehaviour {
	
	/// <summary>
	/// Awake looks these references up by GameObject name, replacing any inspector value.
	/// onlineMgrScript is assigned only when the game mode is online multiplayer.
	/// </summary>
	public TaskManagerScript taskMgrScript;
	public OnlineMultiplayerManagerScript onlineMgrScript;
	
	public GameFlow gameFlow;
	public TowerSetUp towerSetUpScript;
	public InputMgr inpMgr;
	public GameTimer gameTimer;	
	public GyroCam gyroCam;
	
	/// <summary>
	/// Static, so every instance shares the camera found in Awake. It is the target camera for the
	/// mesh draw and the camera for GUI texture hit tests.
	/// </summary>
	public static Camera OSDCam;	
	/// <summary>
	/// Holds EOSD.eNUM quads indexed by EOSD values. Changes to the mesh are applied only by a
	/// later OSDMeshUtils.SubmitMesh call.
	/// </summary>
	public OSD_Mesh mesh;	
	public OSD_TextElement scoreOSDTime;
	public OSD_TextElement playerName;	
	public OSD_TextElement gameMsg;
	public OSD_TextElement serverErrorMessage;	
	public OSD_TextElement sendingOSDText;
	public OSD_TextElement xpOSDText;
	
	/// <summary>
	/// One visibility flag per mesh quad, indexed by EOSD value. HideElement and ShowElement flip a
	/// quad only when its flag disagrees, so each flag must match the quad's real state. The array
	/// must be long enough for every EOSD index passed in.
	/// </summary>
	private bool[] eleStatus = new bool[] {true,true,true,true,true,true,false,false,true,true,true,true,true,true,true,false} ;
	public static OSDElements OSDEle;
	/// <summary>
	/// Rendering layer shared by the mesh draw and every text and image element created here.
	/// </summary>
	public static int OSDLayer = 9 ;
	
	/// <summary>
	/// Tower height last drawn into the score digits. Update redraws the digits only when
	/// towerSetUpScript.height differs from it.
	/// </summary>
	public int score ;
	
	/// <summary>
	/// Whole seconds last written to the clock text. Awake sets it to -10, so the first
	/// non-negative second count differs and gets written.
	/// </summary>
	public int timeCached ;
	
	/// <summary>
	/// Many x positions add or subtract this value. Awake sets it to 0 before any position uses it.
	/// </summary>
	public float fScreenXPosShiftFactor ;
	
	/// <summary>
	/// The name-text mode and status mode last applied in online play; iStatusMode also caches the
	/// power-bar state in pass-and-play. Update rewrites texts and quads only when a newly chosen
	/// mode differs from these.
	/// </summary>
	public int iNameMode ;
	public int iStatusMode ;
	
	/// <summary>
	/// Resting x of the three wobbling power-bar brick quads. The array holds one phase angle per
	/// brick, in radians, kept within [0, 2π). Both are set only in online and pass-and-play modes.
	/// </summary>
	public float fSettlingIndicatorBaseXValue ;
	public float[] fSettlingIndicatorMoveValues ;	

	
	/// <summary>
	/// Centre point for the replay-text quad. The throb in Update scales the quad around this
	/// point.
	/// </summary>
	public Vector2 vReplayTextPos ;
	public float fReplayTextThrobFactor ;
	
	/// <summary>
	/// True while the server error popup is up. Update sets it when the online manager reports an
	/// error and clears it when a popup button is tapped.
	/// </summary>
	public bool displayConnectionErrorPopup ;	
	/// <summary>
	/// Sets the dot count of the "Sending" text. It rises by 0.05 each frame and wraps at 4.
	/// </summary>
	public float fSendingTimer ;
	public bool bSendingDialogOpen ;

	/// <summary>
	/// Index 0 uses the "Continue" texture and index 1 "Quit". Update treats a tap on 0 as retry
	/// and on 1 as abandon.
	/// </summary>
	public OSD_ImageElement[] OnlineOSDButtons ;
	public Texture2D[] OnlineOSDButtonsImage ;
	
	public Texture2D readyTex ;	
	/// <summary>
	/// Seconds the ready image stays up. Awake sets 2 only when the online game already has moves
	/// and did not end by tower collapse; otherwise 0.
	/// </summary>
	public float fReadyTimer ;
	public OSD_ImageElement readyElement ;
	
	/////////////////////////////////////////////////////////////////////////////
	// ! MESSENGER 
	/////////////////////////////////////////////////////////////////////////////	
	public OSD_TextElement pMessengerSmileyTitleText ;
	public OSD_TextElement pMessengerChatTitleText ;
	
	/// <summary>
	/// With these initial values the smileys form a grid of three per row; the constructor derives
	/// the row count.
	/// </summary>
	public int iMessengerSmileyCount = 6;
	public int iMessengerSmileyDispX = 3;
	public int iMessengerSmileyDispY;
	
	/// <summary>
	/// True while the messenger is open. StartMessenger and EndMessenger check it first, so a
	/// second call of either does nothing.
	/// </summary>
	public bool bMessengerEnabled;
	
	public Texture2D[] pMessengerSmileyImages ;
	public OSD_ImageElement[] pMessengerSmileyElements ;
	public Texture2D pMessengerChatImage;
	public OSD_ImageElement pMessengerChatElement;
	public Texture2D pMessengerSkipImage;
	public OSD_ImageElement pMessengerSkipElement;
	
	/// <summary>
	/// Area covering the smiley grid in UI units, filled on the first StartMessenger.
	/// UpdateMessenger hit-tests touches against it.
	/// </summary>
	public Rect rSmileyPageRect;
	/// <summary>
	/// If the chat text is empty or equals this placeholder, it is never sent. Tapping the chat
	/// button then sets bFocusChatKeyboard instead.
	/// </summary>
	public string pMessengerPlaceHolderText = "Type a message..";
	public string pMessengerText ;
	
	public Texture2D pMessengerSmileyReceivedImage ;
	public OSD_ImageElement pMessengerSmileyReceivedElement ;
	
	public bool bFocusChatKeyboard;
	public OSD_TextElement pMessengerChatReceivedElement ;
	
	/// <summary>
	/// Element index under the touch at press and at release, or -1 for none. An action fires only
	/// when both match. Both reset to -1 when the error popup opens, so a tap begun earlier cannot
	/// finish on the popup.
	/// </summary>
	public int iTouchEle ;
	public int iReleasedEle ;	
	
	/// <summary>
	/// Runs with the field initializers already applied: 6 / 3 gives 2 rows. Integer division drops
	/// any remainder, so a count that is not a multiple of the row width leaves the extra smileys
	/// out of the grid.
	/// </summary>
	public OSDClassic() {
		iMessengerSmileyDispY = iMessengerSmileyCount / iMessengerSmileyDispX;
	}

	/// <summary>
	/// Splits score into tens and units digits and points the two score quads at the matching digit
	/// sprites, which follow EHE.eNumZero in order. For example, 37 gives s1 = 3 and s2 = 7, so the
	/// quads use eNumZero+3 and eNumZero+7.
	/// </summary>
	public void SetScore(){
		int s1 ;
		int s2 ;
		s1 = score/10 ;
		s2 = score-(s1*10);
	
		OSDMeshUtils.SetQuad(mesh,(int)EOSD.eScore1,OSDElements.eles[s1 + (int)EHE.eNumZero]) ;
		OSDMeshUtils.SetQuad(mesh,(int)EOSD.eScore2,OSDElements.eles[s2 + (int)EHE.eNumZero]) ;
		
		OSDMeshUtils.SubmitMesh(mesh);
	}
	
	/// <summary>
	/// Order matters here. Texts are created before OSDEle applies fonts to them, and the mesh is
	/// created before any SetQuad or HideElement call. Every quad change is submitted once, at the
	/// end.
	/// </summary>
	public void Awake () {
		
		bool hideGuiElements ;
		
	// Game Runner
		taskMgrScript = GameObject.Find("ApplicationController").GetComponent<TaskManagerScript>();
		
		gameFlow = GameObject.Find("GameControlObj").GetComponent<GameFlow>();
		towerSetUpScript = GameObject.Find("GameControlObj").GetComponent<TowerSetUp>();
		inpMgr = GameObject.Find("GameControlObj").GetComponent<InputMgr>();
		gameTimer = GameObject.Find("GameControlObj").GetComponent<GameTimer>();
		gyroCam = Camera.main.GetComponent<GyroCam>();
			
		
	// Create this one as we want to scale down the OSD to make the game screen slightly larger if needed
		hideGuiElements = taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC ;
		
		fScreenXPosShiftFactor 			= 0 ;
		scoreOSDTime 					= OSDMeshUtils.CreateText("TIME", OSDLayer);
		playerName 						= OSDMeshUtils.CreateText("PNAME", OSDLayer);
		// Must come after playerName is created, because SetPNPName writes to its guiText.
		SetPNPName(string.Empty);
		
		// Online-only text objects. Later methods reach them only behind the same mode check or a
		// null check.
		if ( taskMgrScript.GetGameModeOnlineMultiplayer() ) {
			// WAITING TEXT ( MSNNGER AND SENDING DIALOG ) 
			sendingOSDText 				= OSDMeshUtils.CreateText("Sending...", OSDLayer);
			
			// XP DISPLAY
			xpOSDText 					= OSDMeshUtils.CreateText("XpOSD", OSDLayer);
			
			gameMsg 					= OSDMeshUtils.CreateText(string.Empty, OSDLayer);
			serverErrorMessage 			= OSDMeshUtils.CreateText("Connection to server lost.\nRetry to Connect?", OSDLayer);			
			
			// MESSENGER
			pMessengerSmileyTitleText	= OSDMeshUtils.CreateText("Send a Smiley!", OSDLayer);
			pMessengerChatTitleText 	= OSDMeshUtils.CreateText("or Send a Message!", OSDLayer);
			pMessengerChatReceivedElement	= OSDMeshUtils.CreateText("MESSAGE", OSDLayer);
			
			
			// Keep these guistuff turned off
			sendingOSDText.go.active = false;			// "Sending"
			xpOSDText.go.active = true;					// "XP GAIN"
			
			gameMsg.go.active = true;
			
			serverErrorMessage.go.active = false;
			
			pMessengerSmileyTitleText.go.active = false;
			pMessengerChatTitleText.go.active = false;
			pMessengerChatReceivedElement.go.active = false;
		}
		
		
		// Both lookups need a scene object named "OSDCamera" that carries a Camera and an
		// OSDElements component. The fields are static, so if several instances wake, the last
		// Awake sets them.
		OSDCam 	= GameObject.Find("OSDCamera").GetComponent<Camera>();
		OSDEle 	= GameObject.Find("OSDCamera").GetComponent<OSDElements>();
		
		OSDEle.OSD_TextApplyFont(scoreOSDTime);
		OSDEle.OSD_TextApplyFont(playerName);
		if ( taskMgrScript.GetGameModeOnlineMultiplayer() ) {
			OSDEle.OSD_TextApplyFont(sendingOSDText);
			OSDEle.OSD_TextApplyFont(xpOSDText);
			
			OSDEle.OSD_TextApplyFont(gameMsg);
			OSDEle.OSD_TextApplyFont(serverErrorMessage);
			
			OSDEle.OSD_TextApplyFont(pMessengerSmileyTitleText);
			OSDEle.OSD_TextApplyFont(pMessengerChatTitleText);
			OSDEle.OSD_TextApplyFont(pMessengerChatReceivedElement);
		}
		
		// Create this mesh with MAX OSD ELE count
		mesh 						= OSDMeshUtils.CreateMesh((int)EOSD.eNUM, OSDEle.material);
		
		// SetQuad picks which sprite a quad shows. Positions and sizes are set separately further
		// down.
		OSDMeshUtils.SetQuad(mesh,(int)EOSD.eGameStatsPanelLeft,		OSDElements.eles[(int)EHE.ePanelLeft]);
		OSDMeshUtils.SetQuad(mesh,(int)EOSD.eGameStatsPanelRight,	OSDElements.eles[(int)EHE.ePanelRight]) ;
		
		// The gyro quad starts with the on or off sprite, matching the saved profile setting.
		if (ProfileManager.GetUseGyroCamera()) {OSDMeshUtils.SetQuad(mesh,(int)EOSD.eGyro,	OSDElements.eles[(int)EHE.eGyroOn]);}
		else 									OSDMeshUtils.SetQuad(mesh,(int)EOSD.eGyro,	OSDElements.eles[(int)EHE.eGyroOff]);

		// The power-bar quads reuse the three brick sprites plus a background. They are assigned
		// only in online and pass-and-play, the same modes that allocate
		// fSettlingIndicatorMoveValues.
		if (taskMgrScript.GetGameModeOnlineMultiplayer() ||
			taskMgrScript.GetGameModePassNPlay() ) {
			OSDMeshUtils.SetQuad(mesh,(int)EOSD.ePowerBar ,	OSDElements.eles[(int)EHE.eBrickBottom]);
			OSDMeshUtils.SetQuad(mesh,(int)EOSD.ePowerBarMid ,OSDElements.eles[(int)EHE.eBrickMid]);
			OSDMeshUtils.SetQuad(mesh,(int)EOSD.ePowerBarTop ,OSDElements.eles[(int)EHE.eBrickTop]);
			OSDMeshUtils.SetQuad(mesh,(int)EOSD.ePowerBarBG ,OSDElements.eles[(int)EHE.eSettlingBrickBG]);				
		}
		
		OSDMeshUtils.SetQuad(mesh,(int)EOSD.eBrickBottom,OSDElements.eles[(int)EHE.eBrickBottom]) ;
		OSDMeshUtils.SetQuad(mesh,(int)EOSD.eBrickMid,	OSDElements.eles[(int)EHE.eBrickMid]) ;
		OSDMeshUtils.SetQuad(mesh,(int)EOSD.eBrickTop,	OSDElements.eles[(int)EHE.eBrickTop]) ;
		
		OSDMeshUtils.SetQuad(mesh,(int)EOSD.eScore1,		OSDElements.eles[(int)EHE.eNumZero + 1] );
		OSDMeshUtils.SetQuad(mesh,(int)EOSD.eScore2,		OSDElements.eles[(int)EHE.eNumZero + 8] );
		
		// Online mode gets the eReportP quad; other modes get eReport with the take-picture
		// sprite. The unused one is hidden below.
		if ( taskMgrScript.GetGameModeOnlineMultiplayer() ) {
			OSDMeshUtils.SetQuad(mesh,(int)EOSD.eReportP,		OSDElements.eles[(int)EHE.eReportP] );
		} else {
			OSDMeshUtils.SetQuad(mesh,(int)EOSD.eReport,		OSDElements.eles[(int)EHE.eTakePicture] );
		}
		
		OSDMeshUtils.SetQuad(mesh,(int)EOSD.eMoveBar,		OSDElements.eles[(int)EHE.eReplayText] );
		
		
		// Setup Element Shifts
		Vector3 ele_size; 
	// Game Stats
		ele_size = OSDElements.ODSEle_GetSize(EHE.eHeight) ;
		OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.eGameStatsPanelLeft,		new Vector3(ele_size.x	- fScreenXPosShiftFactor,	480,5)-ele_size,ele_size );

		ele_size = OSDElements.ODSEle_GetSize(EHE.eClockClassic) ;
		OSDMeshUtils.SetQuadRectRight(	mesh,(int)EOSD.eGameStatsPanelRight,		new Vector3(320	+ fScreenXPosShiftFactor,	480,5)-ele_size,ele_size );

		ele_size = OSDElements.ODSEle_GetSize(EHE.eGyroOff) ;
		OSDMeshUtils.SetQuadRectRight(	mesh,(int)EOSD.eGyro,					new Vector3(315	+ fScreenXPosShiftFactor,	45,5)-ele_size,ele_size );		
		
	// Brick Tower
		ele_size = OSDElements.ODSEle_GetSize(EHE.eBrickBottom) ;
		OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.eBrickBottom,				new Vector3(76  - fScreenXPosShiftFactor,	464,5)-ele_size,ele_size );
		
		ele_size = OSDElements.ODSEle_GetSize(EHE.eBrickMid);
		OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.eBrickMid,				new Vector3(74  - fScreenXPosShiftFactor,	472,5)-ele_size,ele_size );

		ele_size = OSDElements.ODSEle_GetSize(EHE.eBrickTop) ;
		OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.eBrickTop,				new Vector3(72  - fScreenXPosShiftFactor,	480,5)-ele_size,ele_size );
	
	// Score
		ele_size = OSDElements.ODSEle_GetSize(EHE.e3);
		// Score digit x values are divided by OSDMeshUtils.orthoScale, and SetQuadPosSize takes a
		// position without subtracting the size.
		OSDMeshUtils.SetQuadPosSize(	mesh,(int)EOSD.eScore1,					new Vector3(72  / OSDMeshUtils.orthoScale,	460,5),ele_size );

		ele_size = OSDElements.ODSEle_GetSize(EHE.e8);
		OSDMeshUtils.SetQuadPosSize(	mesh,(int)EOSD.eScore2,					new Vector3((92	- fScreenXPosShiftFactor) / OSDMeshUtils.orthoScale,	460,5),ele_size );
		
	// Report
		if ( taskMgrScript.GetGameModeOnlineMultiplayer() ) {
			ele_size = OSDElements.ODSEle_GetSize(EHE.ePig);
			// The online report quad is placed at the origin without subtracting its size. eReport
			// is hidden again near the end of Awake in every mode; HideElement on an already
			// hidden quad does nothing.
			OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.eReportP,		new Vector3(0 - fScreenXPosShiftFactor,0,5),ele_size );
			HideElement((int)EOSD.eReport);
		} else {
			ele_size = OSDElements.ODSEle_GetSize(EHE.eTakePicture);
			OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.eReport,		new Vector3(45  + fScreenXPosShiftFactor,	45  ,5)-ele_size,ele_size );
			HideElement((int)EOSD.eReportP) ;			
		}
		
	// PowerBar
		float settlingPowerBarBaseXpos ;
		if ( taskMgrScript.GetGameModeOnlineMultiplayer() || taskMgrScript.GetGameModePassNPlay() ) {
			// With hideGuiElements, the bar background goes past orthoWidth by three quarters of
			// the settling text width (1.5 × 0.5), and the wobble base sits 126 to its left.
			// Otherwise the values are 246 and 120. For example, orthoWidth 400 and text width 100
			// give 475 and 349.
			settlingPowerBarBaseXpos = hideGuiElements 	? OSDMeshUtils.orthoWidth + OSDElements.ODSEle_GetSize(EHE.eSettlingText).x * 1.5f * 0.5f	: 246 - fScreenXPosShiftFactor ;
			
			fSettlingIndicatorMoveValues = new float[3] ;
			fSettlingIndicatorBaseXValue = hideGuiElements 	? settlingPowerBarBaseXpos - 126			: 120 - fScreenXPosShiftFactor;
			
			// Random starting phases make the three bricks wobble out of step with each other.
			fSettlingIndicatorMoveValues[2] = Random.Range(0,2 * Mathf.PI);
			fSettlingIndicatorMoveValues[1] = Random.Range(0,2 * Mathf.PI);
			fSettlingIndicatorMoveValues[0] = Random.Range(0,2 * Mathf.PI);
		// Settling stuff
			ele_size = OSDElements.ODSEle_GetSize(EHE.eBrickBottom) ;
			OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.ePowerBar,	new Vector3(fSettlingIndicatorBaseXValue,	34,5)-ele_size,ele_size );

			ele_size = OSDElements.ODSEle_GetSize(EHE.eBrickMid) ;
			OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.ePowerBarMid,	new Vector3(fSettlingIndicatorBaseXValue,	42,5)-ele_size,ele_size );

			ele_size = OSDElements.ODSEle_GetSize(EHE.eBrickTop) ;
			OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.ePowerBarTop,	new Vector3(fSettlingIndicatorBaseXValue,	50,5)-ele_size,ele_size );
			
			ele_size = OSDElements.ODSEle_GetSize(EHE.eSettlingText) * 1.5f ;
			OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.ePowerBarBG,	new Vector3(settlingPowerBarBaseXpos,		32,5)-ele_size,ele_size );
			
	// hide power bar, and bg
			HideElement((int)EOSD.ePowerBar) ;			
			HideElement((int)EOSD.ePowerBarMid) ;
			HideElement((int)EOSD.ePowerBarTop) ;
			HideElement((int)EOSD.ePowerBarBG) ;

		}
				
	// Replay
		if ( taskMgrScript.GetGameModeOnlineMultiplayer() ) {
			float vReplayPosRect ;
			
			// The online manager is fetched only in this branch, so onlineMgrScript is used only
			// in code that runs in online mode.
			onlineMgrScript = GameObject.Find("ApplicationController").GetComponent<OnlineMultiplayerManagerScript>();
			
		// "Replay : HIS/HERS MOVE
			vReplayTextPos.x = 215  - fScreenXPosShiftFactor;
			vReplayTextPos.y = 42;
			fReplayTextThrobFactor = 0.0f ;
			
			ele_size = OSDElements.ODSEle_GetSize(EHE.eReplayText) ;
			OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.eMoveBar,	new Vector3(vReplayTextPos.x,vReplayTextPos.y,5)-ele_size,ele_size );
						
		// SENDING
			vReplayPosRect = hideGuiElements ? 160 : 120 ;
			// When hideGuiElements is false, the anchor is assigned its own value, so it stays as
			// created.
			sendingOSDText.guiText.anchor = hideGuiElements ? TextAnchor.LowerCenter : sendingOSDText.guiText.anchor ;
			sendingOSDText.guiText.transform.position = OSDMeshUtils.FontCoord(new Vector3(vReplayPosRect,220,4));
			
		// MESSENGER
			vReplayPosRect = hideGuiElements ? 160 : 90 ;
			pMessengerSmileyTitleText.guiText.anchor = hideGuiElements ? TextAnchor.LowerCenter : pMessengerSmileyTitleText.guiText.anchor ;
			pMessengerSmileyTitleText.guiText.transform.position = OSDMeshUtils.FontCoord(new Vector3(vReplayPosRect,370,4));
			
			vReplayPosRect = hideGuiElements ? 160 : 70 ;
			pMessengerChatTitleText.guiText.anchor = hideGuiElements ? TextAnchor.LowerCenter : pMessengerChatTitleText.guiText.anchor ;
			pMessengerChatTitleText.guiText.transform.position = OSDMeshUtils.FontCoord(new Vector3(vReplayPosRect,175,4));
							
			// ERROR POPUP
			serverErrorMessage.guiText.transform.position = OSDMeshUtils.FontCoord(new Vector3(8  - fScreenXPosShiftFactor,412,4));
			serverErrorMessage.go.active = false;
						
			// ONLINE OSD BUTTONS
			OnlineOSDButtonsImage = new Texture2D[2];	
			OnlineOSDButtonsImage[0] = TextureUtil.LoadTexture("Continue");
			OnlineOSDButtonsImage[1] = TextureUtil.LoadTexture("Quit");
			
			OnlineOSDButtons = new OSD_ImageElement[2];
			OnlineOSDButtons[0] = OSDMeshUtils.CreateImage(OnlineOSDButtonsImage[0], OSDLayer, TaskManagerScript.uiScaleFactor);
			OnlineOSDButtons[1] = OSDMeshUtils.CreateImage(OnlineOSDButtonsImage[1], OSDLayer, TaskManagerScript.uiScaleFactor);
			
			OnlineOSDButtons[0].go.transform.position 	= OSDMeshUtils.FontCoord(new Vector3(55,223,5));
			OnlineOSDButtons[1].go.transform.position 	= OSDMeshUtils.FontCoord(new Vector3(200,223,5));			
			
			// Both buttons start hidden; ShowErrorPopup and HideErrorPopup switch them together
			// with the error text.
			OnlineOSDButtons[0].go.active = false;
			OnlineOSDButtons[1].go.active = false;
						
			
		// READY TEX
			if ( (onlineMgrScript.userOnlineGames.m_gameMoveCount > 0) && !onlineMgrScript.userOnlineGames.m_gameEndedByTowerCollapse)
				fReadyTimer = 2.0f ; else fReadyTimer = 0 ;
				
			HideElement((int)EOSD.eMoveBar) ;
			
			iNameMode 				= 0 ;
			iStatusMode 			= 0 ;
			displayConnectionErrorPopup = false ;
			bSendingDialogOpen		= false ;
			fSendingTimer			= 0 ;
			
		// READY 
			readyTex = TextureUtil.LoadTexture("ready");
			readyElement = OSDMeshUtils.CreateImage(readyTex, OSDLayer, TaskManagerScript.uiScaleFactor);

			// With hideGuiElements the ready image is centred by OSDEle; otherwise it sits at 160
			// minus a quarter of the texture width.
			vReplayPosRect = hideGuiElements ? OSDEle.OSD_GetMacCenteredPosX(readyTex.width) : 160 - readyTex.width/4 ;
			readyElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(vReplayPosRect,240,5));
			readyElement.go.active = false;
			
			
		// XP DISPLAY
			SetGameXp( onlineMgrScript.GetEarnedXpForWinner() + onlineMgrScript.GetEarnedXpForLoser() );	
			
			xpOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(25 / OSDMeshUtils.orthoScale,22,4));
		}
		
		// With hideGuiElements, the clock x is 320 minus the clock panel width divided by
		// orthoScale; otherwise it is 224.
		scoreOSDTime.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(hideGuiElements ? 320.0f - OSDElements.ODSEle_GetSize(EHE.eClockClassic).x/OSDMeshUtils.orthoScale : 224,			446,4));
		playerName.guiText.transform.position = OSDMeshUtils.FontCoord(new Vector3(8,416,4));
		
		
		// Seeding score with the current height means Update changes the digits only after the
		// height next changes.
		score = towerSetUpScript.height;
		timeCached = -10 ;
		
		// The player name is visible only in pass-and-play and online play.
		playerName.go.active = false;
		if ( taskMgrScript.GetGameModePassNPlay() || taskMgrScript.GetGameModeOnlineMultiplayer() )
			playerName.go.active = true;
		
		HideElement((int)EOSD.eReport);
		
    // Test for Full Motion Support		
		if (MotLibPlugin.MotLib_IsFullMotionSupported() == 0) 
			HideElement((int)EOSD.eGyro) ;
		
		
		// One submit applies every quad change made in Awake.
		OSDMeshUtils.SubmitMesh(mesh);
		
		// -1 means no element was pressed, so the first release cannot match a stale press.
		iTouchEle = -1 ;
		iReleasedEle = -1 ;
	} // ! Awake()
	

	public void SetPNPName(string name) { playerName.guiText.text = name; }
	
	/// <summary>
	/// Syncs the gyro quad with the profile setting. When on, it shows the on sprite, re-places the
	/// quad, marks the gyro as used and calls GyroStart; when off, it shows the off sprite and
	/// calls GyroStop. Update calls it whenever the profile setting differs from gyroCam.enabled,
	/// and again after a tap on the gyro quad.
	/// </summary>
	public void ApplyGyro() {
		if (ProfileManager.GetUseGyroCamera()) {
			OSDMeshUtils.SetQuad(mesh,(int)EOSD.eGyro,	OSDElements.eles[(int)EHE.eGyroOn]);
			Vector3 tmp_ele = OSDElements.ODSEle_GetSize(EHE.eGyroOff) ;
			OSDMeshUtils.SetQuadRectRight(	mesh,(int)EOSD.eGyro,					new Vector3(315 + fScreenXPosShiftFactor,	45,5) - tmp_ele, tmp_ele ); 
			ProfileManager.SetGyroCameraUsed(true);
			gameFlow.GyroStart();
		} else {
			OSDMeshUtils.SetQuad(mesh,(int)EOSD.eGyro,	OSDElements.eles[(int)EHE.eGyroOff]);
			gameFlow.GyroStop();
		}
		OSDMeshUtils.SubmitMesh(mesh);
	}
	
	
	/// <summary>
	/// HideElement and ShowElement flip a quad only on a real state change, so repeat calls do
	/// nothing; ToggleElement always flips. None of the three submits the mesh, so callers must
	/// call SubmitMesh afterwards.
	/// </summary>
	public void HideElement(int ele){ if(eleStatus[ele] == true) {OSDMeshUtils.QuadFlipX(mesh,ele); eleStatus[ele] = false; } }
	public void ShowElement(int ele){ if(eleStatus[ele] == false) {OSDMeshUtils.QuadFlipX(mesh,ele); eleStatus[ele] = true; } }
	public void ToggleElement(int ele){ OSDMeshUtils.QuadFlipX(mesh,ele) ; eleStatus[ele] = !eleStatus[ele]; }	
	
	/// <summary>
	/// Hides the eBrickWholeTop quad and submits it, hides the player name, and in online mode also
	/// hides the error text.
	/// </summary>
	public void HideElements() { HideElement((int)EOSD.eBrickWholeTop); OSDMeshUtils.SubmitMesh(mesh); playerName.go.active = false; if ( taskMgrScript.GetGameModeOnlineMultiplayer() ) { serverErrorMessage.go.active = false ; } }
	
	/// <summary>
	/// Maps a brick count to visible icons. For example, 1 shows the bottom icon only, 2 shows
	/// bottom and mid, and 0 or 3 show all three. Any other count leaves the flags as they are but
	/// still submits the mesh.
	/// </summary>
	public void SetBricks(int count){
		if(count == 0 || count == 3){
			ShowElement((int)EOSD.eBrickBottom); ShowElement((int)EOSD.eBrickMid); ShowElement((int)EOSD.eBrickTop) ;
		} else if(count == 1){
			ShowElement((int)EOSD.eBrickBottom); HideElement((int)EOSD.eBrickMid); HideElement((int)EOSD.eBrickTop) ;
		} else if(count == 2){
			ShowElement((int)EOSD.eBrickBottom); ShowElement((int)EOSD.eBrickMid); HideElement((int)EOSD.eBrickTop) ;
		}
		OSDMeshUtils.SubmitMesh(mesh);
	}
	
	
	/// <summary>
	/// Disables Update first, then hides and destroys the text GameObjects and their GUIText
	/// components, with the online-only ones only in online mode. It then destroys this component.
	/// The messenger text fields are set to null so later null checks see them as gone.
	/// </summary>
	public void TurnOff(){
		this.enabled = false ;
		
		// Destroy MSN/SendingOSD elements
		scoreOSDTime.go.active = false ;
		Destroy ( scoreOSDTime.go ) ;
		Destroy ( scoreOSDTime.guiText ) ;
		
		playerName.go.active = false ;
		Destroy ( playerName.go ) ;
		Destroy ( playerName.guiText ) ;
		
		// DUEL : MSN DESTROY
		if ( taskMgrScript.GetGameModeOnlineMultiplayer()) {
			xpOSDText.go.active = false ;
			Destroy ( xpOSDText.go ) ;
			Destroy ( xpOSDText.guiText ) ;
			
			// ERROR POPUP
			serverErrorMessage.go.active = false ;
			Destroy ( serverErrorMessage.go ) ;
			Destroy ( serverErrorMessage.guiText ) ;
			
			// MESSENGER
			pMessengerSmileyTitleText.go.active = false ;
			Destroy ( pMessengerSmileyTitleText.go ) ;		
			pMessengerSmileyTitleText = null ;	
			
			pMessengerChatTitleText.go.active = false ;
			Destroy ( pMessengerChatTitleText.go ) ;		
			pMessengerChatTitleText = null ;
			
			pMessengerChatReceivedElement.go.active = false ;
			Destroy ( pMessengerChatReceivedElement.go ) ;		
			pMessengerChatReceivedElement = null ;
		}
		
		Destroy(this) ;
	}	
	
	/////////////////////////////////////////////////////////////////////////////
	// SERVER ERROR POPUP
	/////////////////////////////////////////////////////////////////////////////
	public void ShowErrorPopup(){
		if ( serverErrorMessage.go.active == false ) {
			serverErrorMessage.guiText.transform.position = OSDMeshUtils.FontCoord(new Vector3(55  - fScreenXPosShiftFactor,270,4));
			serverErrorMessage.go.active = true ;
		
			OnlineOSDButtons[0].go.active = true ;
			OnlineOSDButtons[1].go.active = true ;
			
			this.enabled = true ;
		}
	}
	
	/// <summary>
	/// Acts only when the error text is showing. It leaves displayConnectionErrorPopup alone; the
	/// caller clears that flag.
	/// </summary>
	public void HideErrorPopup(){ 
		bool bVisible = true ;
		if ( serverErrorMessage.go.active == bVisible ) {
			serverErrorMessage.go.active = false ; 
			OnlineOSDButtons[0].go.active = false ;
			OnlineOSDButtons[1].go.active = false ;
		}
	}
	
	/////////////////////////////////////////////////////////////////////////////
	// MESSENGER TOUCH CODE	
	/////////////////////////////////////////////////////////////////////////////	
	
	public void StartMessenger(){
		if (bMessengerEnabled==false) {
			int i, j;
			bool hideGuiElements ;
			hideGuiElements = taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC;
			
			if (pMessengerSmileyImages == null) {
				pMessengerSmileyImages = new Texture2D[iMessengerSmileyCount];
				// Loads the textures "Mess_Smiley0" through "Mess_Smiley" followed by
				// iMessengerSmileyCount - 1.
				for (i=0;i<iMessengerSmileyCount;i++) { pMessengerSmileyImages[i] = TextureUtil.LoadTexture("Mess_Smiley"+i); } 	
			}
			
			// Need to do this as images are all unloaded OnLeaveMenu 
			if ( pMessengerSkipImage == null) {
				pMessengerSkipImage = TextureUtil.LoadTexture("Mess_Skip"); }
			
			
			if (pMessengerSmileyElements == null) {
			
				pMessengerSmileyElements = new OSD_ImageElement[iMessengerSmileyCount];
				for (i=0;i<iMessengerSmileyCount;i++) { 
					pMessengerSmileyElements[i] = OSDMeshUtils.CreateImage(pMessengerSmileyImages[i], OSDLayer, TaskManagerScript.uiScaleFactor); 
					Rect inset = pMessengerSmileyElements[i].guiTexture.pixelInset;
					// Each smiley's pixel inset is enlarged by 1.3; for example, 64 px becomes
					// 83.2 px.
					inset.width = inset.width*1.3f;
					inset.height = inset.height*1.3f;
					pMessengerSmileyElements[i].guiTexture.pixelInset = inset;
				}	
				
				// The grid area is DispX smiley widths wide and DispY heights tall, centred
				// horizontally. Its y is (UIHeight - height) / 1.6; for example, UIHeight 480 and
				// height 166.4 give 196.
				rSmileyPageRect.width = pMessengerSmileyElements[0].guiTexture.pixelInset.width*iMessengerSmileyDispX;
				rSmileyPageRect.height = pMessengerSmileyElements[0].guiTexture.pixelInset.height*iMessengerSmileyDispY;
				rSmileyPageRect.x = (taskMgrScript.UIWidth-rSmileyPageRect.width)/2;
				rSmileyPageRect.y = (taskMgrScript.UIHeight-rSmileyPageRect.height)/1.6f;
				
				
				// Row i counts up from the rect's y, but each element index is (DispY-1-i)*DispX +
				// j. With 2 rows of 3, row 0 holds indices 3 to 5 and row 1 holds 0 to 2.
				// Positions are multiplied by resolutionScale, while rSmileyPageRect stays
				// unscaled.
				for (i=0;i<iMessengerSmileyDispY;i++) {
					for (j=0;j<iMessengerSmileyDispX;j++) {				
						pMessengerSmileyElements[(iMessengerSmileyDispY-1-i)*iMessengerSmileyDispX+j].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(rSmileyPageRect.x * TaskManagerScript.resolutionScale.x + j*pMessengerSmileyElements[0].guiTexture.pixelInset.width* TaskManagerScript.resolutionScale.x, rSmileyPageRect.y* TaskManagerScript.resolutionScale.y + i*pMessengerSmileyElements[0].guiTexture.pixelInset.height * TaskManagerScript.resolutionScale.y,5));
					}	
				}
			}
			
			
			if (pMessengerSkipElement == null) {	
				pMessengerSkipElement = OSDMeshUtils.CreateImage(pMessengerSkipImage, OSDLayer, TaskManagerScript.uiScaleFactor);
				// With hideGuiElements the skip button is centred by OSDEle; otherwise it sits at
				// x 125. Its y rises by a quarter of the UI y offset.
				pMessengerSkipElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(hideGuiElements ? OSDEle.OSD_GetMacCenteredPosX(pMessengerSkipImage.width) : 125 ,60+TaskManagerScript.uiPositionOffset.y/4,5));
			}
			
			bFocusChatKeyboard = false;
			
			bMessengerEnabled = true;
			Time.timeScale = 0;
		}
	}

	/// <summary>
	/// Does nothing if the messenger is closed. It drops texture references, destroys the element
	/// GameObjects it created and nulls them, so StartMessenger rebuilds them next time.
	/// </summary>
	public void EndMessenger(){
		if (bMessengerEnabled==true) {
			int i;
			if (pMessengerSmileyImages != null) {
				for (i=0;i<iMessengerSmileyCount;i++) { pMessengerSmileyImages[i] = null; } 	
				pMessengerSmileyImages = null ;
			}
			
			if ( pMessengerSkipImage != null ) 			pMessengerSkipImage = null ;
			if ( pMessengerChatImage != null ) 			pMessengerChatImage = null ;
			
			if (pMessengerSmileyElements != null) {
				for (i=0;i<iMessengerSmileyCount;i++) { 
						Destroy(pMessengerSmileyElements[i].go);
						pMessengerSmileyElements[i] = null ;
				} 	
				pMessengerSmileyElements = null ;
			}
			
			if (pMessengerSkipElement != null) {
				Destroy(pMessengerSkipElement.go);
				pMessengerSkipElement = null ;
			}
			
			if (pMessengerChatElement != null) {
				Destroy(pMessengerChatElement.go);
				pMessengerChatElement = null ;
			}
			
			// The title texts are hidden rather than destroyed, because Awake owns them and
			// TurnOff destroys them.
			pMessengerSmileyTitleText.go.active = false ;
			pMessengerChatTitleText.go.active = false ;
						
			// Restores normal time after StartMessenger froze it.
			Time.timeScale = 1;
			bMessengerEnabled = false;
			
			// An ad shows when ONLINE_TURNS modulo 3 is 2. For example, 5 gives 2 and an ad shows;
			// 6 gives 0 and none does.
			bool showAd = (ProfileManager.GetTrackerValue(EProfileTrackers.ONLINE_TURNS) % 3) == 2 ;
			// Logs the tracker value and the modulo result at error level.
			Debug.LogError ("ProfileManager.GetTrackerValue (EProfileTrackers.ONLINE_TURNS) = " + ProfileManager.GetTrackerValue(EProfileTrackers.ONLINE_TURNS) + ", so that %3 = " + ProfileManager.GetTrackerValue(EProfileTrackers.ONLINE_TURNS) % 3 + ", so showAd = " + showAd); 
			if ( showAd ) {	
				AdManager.ShowCachedInterstitial(true); 
			}
		}
	}
	
	/// <summary>
	/// Filters profanity, URL-escapes the text, then cuts it to 128 characters and appends "..", so
	/// the result is at most 130 characters. For example, a 200-character escaped string becomes
	/// its first 128 characters plus "..".
	/// </summary>
	public string SanitiseMessageForSending(string sMessage) {
		int maxMessageLength = 128 ;
		
		sMessage = CommonUtils.FilterStringForProfanity(sMessage);
		sMessage = WWW.EscapeURL(sMessage); 
		if (sMessage.Length>maxMessageLength)
			sMessage = sMessage.Substring(0,maxMessageLength)+"..";
			
		return sMessage ;
	}
	
	/// <summary>
	/// Acts on a touch release and checks three regions in order: the smiley grid, the skip button,
	/// then the chat button. The touch is read unscaled, in the same units as rSmileyPageRect.
	/// </summary>
	public void UpdateMessenger(){
		int i;
		if (bMessengerEnabled && inpMgr.InpMgr_GetTouchReleased(0)) {
			
			Vector3 vTouchPos;
			// Size of one grid cell, the page size divided by columns and rows.
			Vector2 vSmileySize = new Vector2(rSmileyPageRect.width/iMessengerSmileyDispX,rSmileyPageRect.height/iMessengerSmileyDispY);
			int i2 ;
			
			vTouchPos = inpMgr.InpMgr_GetTouchPos(0);
			
			if (vTouchPos.x>=rSmileyPageRect.x && vTouchPos.y>=rSmileyPageRect.y &&
				vTouchPos.x<=rSmileyPageRect.x+rSmileyPageRect.width && vTouchPos.y<=rSmileyPageRect.y+rSmileyPageRect.height) {
			
				Vector2 vSelectedSmileyDisp = Vector2.zero;
				// For example, with 80×80 cells, the rect at (40, 100) and a touch at (210, 130),
				// the cell position is (2.125, 0.375). That is column 2, row 0, so the index is
				// (2-1-0)*3 + 2 = 5, matching the layout in StartMessenger.
				vSelectedSmileyDisp.x = (vTouchPos.x-rSmileyPageRect.x)/vSmileySize.x;
				vSelectedSmileyDisp.y = (vTouchPos.y-rSmileyPageRect.y)/vSmileySize.y;
			
				i2 = (iMessengerSmileyDispY-1-(int)vSelectedSmileyDisp.y)*iMessengerSmileyDispX+(int)vSelectedSmileyDisp.x;
				
				// Sending Smiley Index
				onlineMgrScript.userOnlineGames.m_currentGameMessage = ("ICON:"+i2);
				
				
				StatLog.LogStat(EStatItem.SEND_SMILEY, 0);
				EndMessenger();
				
			} else if (pMessengerSkipElement != null && pMessengerSkipElement.guiTexture.HitTest(vTouchPos,OSDCam)) {
				// Sending blank.. can cancel an incoming message..
				onlineMgrScript.userOnlineGames.m_currentGameMessage = string.Empty;
				
				EndMessenger();
			} else if (pMessengerChatElement != null && pMessengerChatElement.guiTexture.HitTest(vTouchPos,OSDCam)) {
				// The chat branch runs only when pMessengerChatElement has been set.
				if (pMessengerText == string.Empty || pMessengerText == pMessengerPlaceHolderText ) {
					bFocusChatKeyboard = true;
				} else {
					// Sending message text
					onlineMgrScript.userOnlineGames.m_currentGameMessage = ("TEXT:"+SanitiseMessageForSending(pMessengerText));
					
					
					StatLog.LogStat(EStatItem.SEND_MESSAGE, 0);
					EndMessenger();
				}
			}
		}
		
		
		
		// Hide messenger while sending a response
		if ( pMessengerSmileyElements != null ) {
			for (i=0;i<iMessengerSmileyCount;i++) { 
				pMessengerSmileyElements[i].go.active = bMessengerEnabled;
			}
			
			pMessengerSkipElement.go.active = bMessengerEnabled ;
			pMessengerSmileyTitleText.go.active = bMessengerEnabled;
		}
	}
	
	
	/////////////////////////////////////////////////////////////////////////////
	// ERROR POPUP TOUCH CODE
	/////////////////////////////////////////////////////////////////////////////	
	public int CheckErrorTouchText(Vector3 pos) {
		int ret = -1 ;
		
		for ( int i = 0 ; i < 2 ; i++ ) 
		{
			if (OnlineOSDButtons[i] != null && OnlineOSDButtons[i].guiTexture.HitTest(pos,OSDCam)) { 
				ret = i;
			}
		}
		
		return ret;
	}
	
	
	/////////////////////////////////////////////////////////////////////////////
	// XP GAIN FOR ONLINE GAMES
	/////////////////////////////////////////////////////////////////////////////	
	public void SetGameXp(float value){
		if ( taskMgrScript.GetGameModeOnlineMultiplayer() && xpOSDText != null ) {	
			if ( value > 99 )
				xpOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(15,22,4));
			
			xpOSDText.guiText.text = string.Empty + Mathf.FloorToInt(value);
		}
	}	
	
	/////
	// 1 : UPDATE
	/////
	public void Update () {
		
		Vector3 pData;
		float xOff ;
		
		bool hideGuiElements ;
		
		// While the profile setting differs from the gyro camera's enabled state, ApplyGyro runs
		// each frame to resync them.
		if ( ProfileManager.GetUseGyroCamera() != gyroCam.enabled ) {
			ApplyGyro();
		}
		
		hideGuiElements = taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC ;
		
		// Score
		if (score != towerSetUpScript.height){
			score = towerSetUpScript.height;		
			
			SetScore() ;
		}

		// TIMER STUFF
		int value = (int)gameTimer.GetFloatTotalSeconds() ;
		if ( timeCached != value ) {
			
			// Don't display timer if sending dialog is open, messenger is open, or error popup is open
			if ( bSendingDialogOpen == false  && bMessengerEnabled == false && displayConnectionErrorPopup == false ) {
				scoreOSDTime.guiText.text = gameTimer.GetString() ;
				
				timeCached = value ;
			}
		}
		
		// Apply mesh from main osd cam
		Graphics.DrawMesh(mesh.mesh,Matrix4x4.identity,mesh.material,OSDLayer,OSDCam);
		
		
		// The touch is multiplied by resolutionScale to match the mesh's quad coordinates for
		// PointInQuad and the caution update.
		Vector3 vTouchPos;
		vTouchPos = inpMgr.InpMgr_GetTouchPos(0);
		vTouchPos.x = vTouchPos.x * TaskManagerScript.resolutionScale.x;
		vTouchPos.y = vTouchPos.y * TaskManagerScript.resolutionScale.y;
					
		// If Pause/Menu/REset not enabled, eat touches to Panels
			if (displayConnectionErrorPopup == false && bSendingDialogOpen == false && bMessengerEnabled == false && gameFlow.GetGamePhase() != GamePhases.iWAITFORSTABLE && gameFlow.GetGamePhase() != GamePhases.iMOVEREPLAY ) {
						
				// HANDLE ESC KEY IN EDITOR - Slightly changed from the touch version, as will work over an arrow
				if ( Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Menu) ) {
					
					if (!gameFlow.IsPaused() && !gameFlow.IsInCameraMode() && !gameFlow.IsInTutorial())
						gameFlow.StartPause();
						
				} else if (inpMgr.InpMgr_GetTouchPressed(0)) {
					// Store the quad under the press. The release must land on the same quad for
					// an action to fire.
					iTouchEle = OSDMeshUtils.PointInQuad(mesh,vTouchPos);
				} else if (inpMgr.InpMgr_GetTouchReleased(0)) {
					iReleasedEle = OSDMeshUtils.PointInQuad(mesh,vTouchPos);
					if (iTouchEle == iReleasedEle) {
						if (iReleasedEle == (int)EOSD.eGameStatsPanelRight) {
							if (!gameFlow.IsPaused() && !gameFlow.IsInCameraMode() && !gameFlow.IsInTutorial())
								gameFlow.StartPause();
						} else if (iReleasedEle == (int)EOSD.eReport) {
							if (!gameFlow.IsPaused() && !gameFlow.IsInCameraMode() && !gameFlow.IsInTutorial()) {
								// Camera mode starts only when SI_ScreenshotRequested returns 0.
								if (SysInfoLibPlugin.SI_ScreenshotRequested() == 0)
									gameFlow.StartCameraMode();
							}
						} else if (iReleasedEle == (int)EOSD.eGyro) {
							if (!gameFlow.IsPaused() && !gameFlow.IsInCameraMode()&& !gameFlow.IsInTutorial()) {
								ProfileManager.SetUseGyroCamera( !ProfileManager.GetUseGyroCamera());
								StatLog.LogStat(EStatItem.TOGGLED_GYRO ,0);
								ApplyGyro();
							}	
						} else if (iReleasedEle == (int)EOSD.eReportP) {
							// nothing here for online games
						} else if ( iReleasedEle == (int)EOSD.eGameStatsPanelLeft || iReleasedEle >= (int)EOSD.eBrickBottom && iReleasedEle <= (int)EOSD.eScore2 ) {
							// GAME STATS FRIEND LEADERBOARD DISPLAY
							if ( gameFlow.GetGamePhase() == GamePhases.iEXTRACT && 
							     !gameFlow.IsPaused() && 
								 !gameFlow.IsInTutorial() && 
								 !gameFlow.IsInCameraMode() && 
								 ProfileManager.HaveFriendTargetScores(EProfileLeaderboard.PNP) ) {
								 
								FriendTower fl_currentTower = null ; 	
								fl_currentTower = GameObject.Find("GameControlObj").GetComponent<FriendTower>();
								// Does nothing while time is frozen (timeScale 0.1 or below).
								// Otherwise it toggles the friend tower, showing the score and
								// name for the current height, or hiding it if it is enabled.
								if ( fl_currentTower != null && Time.timeScale > 0.1f ) { 
									if ( fl_currentTower.enabled == false ) {
										fl_currentTower.Show(ProfileManager.GetFriendTargetScore(EProfileLeaderboard.PNP, towerSetUpScript.height ), ProfileManager.GetFriendTargetName(EProfileLeaderboard.PNP, towerSetUpScript.height ));
										StatLog.LogStat(EStatItem.USED_FRIEND_COMPARISON ,0);
									} else {
										fl_currentTower.Hide() ;
									}
								}					
							}
						}
					}
				}
			}
			
			// Hide gyro label in gyro mode
			if ( eleStatus[(int)EOSD.eGyro] == true ) {
				if ( !ProfileManager.GetGyroCameraUsed() ) {
					pData = OSDElements.ODSEle_GetSize(EHE.eGyroOff);
					OSDMeshUtils.SetQuadPosSize(mesh,(int)EOSD.eGyro,	new Vector3(315 + fScreenXPosShiftFactor,	45,5)-pData/2, pData); 

					OSDMeshUtils.SubmitMesh(mesh);
				}
			}
			
			// %%
			// SERVER TOUCH CHECK POPUP PNP GAME 
			// %%
			if ( taskMgrScript.GetGameModePassNPlay() ) {
				
				int barStatus ;
				// Pass-and-play has only two states: 3 while waiting for the tower to settle, else
				// 0. The mesh changes only when the state changes.
				if ( gameFlow.GetGamePhase() == GamePhases.iWAITFORSTABLE ) 
					barStatus = 3 ;
				else barStatus = 0 ;
				
				if ( iStatusMode != barStatus ) {
					if ( barStatus == 0 ) { 
						HideElement((int)EOSD.ePowerBar) ;	
						HideElement((int)EOSD.ePowerBarMid);
						HideElement((int)EOSD.ePowerBarTop);
						HideElement((int)EOSD.ePowerBarBG);
					} else {
						// These flags are set without a flip call. The settling-indicator block at
						// the end of Update rewrites these three quads every frame while the
						// ePowerBar flag is true.
						eleStatus[(int)EOSD.ePowerBar]=true;
						eleStatus[(int)EOSD.ePowerBarMid]=true;
						eleStatus[(int)EOSD.ePowerBarTop]=true;
						ShowElement((int)EOSD.ePowerBarBG);
					}
					OSDMeshUtils.SubmitMesh(mesh);
					
					iStatusMode = barStatus ;
				}


			}
			
			// %%
			// GAME STATUS DIALOG
			// ( for p vs p mode )
			// %%
			// Duel MODE
			else if ( taskMgrScript.GetGameModeOnlineMultiplayer() ) {
				int nameMode = 0 ;
				int statusMode = 0 ;
				
				// Reserved for SettlingPowerBar
				if ( Time.deltaTime == 0 ) { 
					nameMode = 0 ;
					statusMode = 0 ; 
				}
				else {
					switch ( gameFlow.GetGamePhase() ) {
						case GamePhases.iEXTRACT :
						case GamePhases.iTRANSITION :
						case GamePhases.iREPLACE :
						case GamePhases.iMOVEOK :
						case GamePhases.iPAUSED :
						case GamePhases.iCAMERAMODE :
							nameMode 	= (int)EOSD.NM_MOVE;
							statusMode 	= (int)EOSD.DM_HIDE ;
						break ;
						
						// Settling Indicator Only
						case GamePhases.iWAITFORSTABLE :
							// While settling and at game over, the current name mode is kept, so
							// the name text stays as it was.
							nameMode 	=  iNameMode ;
							statusMode 	= (int)EOSD.DM_SETTLING ;
						break ;
						
						// Show "WAITING" , and "YOUR MOVE"
						case GamePhases.iGAMEOVER :
							nameMode 	= iNameMode ;
							statusMode 	= (int)EOSD.DM_HIDE ;
						break;
						
						case GamePhases.iMOVEREPLAY :
							nameMode 	= (int)EOSD.NM_REPLAY ;
							statusMode 	= (int)EOSD.DM_REPLAY;
						break ;
					}
				}			
				
				

				// Update PlAYER_NAME
				if ( iNameMode != nameMode ) {
					if ( nameMode == (int)EOSD.NM_HIDE )
						playerName.guiText.text = string.Empty;
					else if ( nameMode == (int)EOSD.NM_REPLAY ) {
						playerName.guiText.text = "Replay: " + onlineMgrScript.GetCurrentGameOpponentDisplayName() + "'s move" ;
					} else if ( nameMode == (int)EOSD.NM_MOVE ) {
						playerName.guiText.text = "Your turn" ;
					}
					
					iNameMode = nameMode;
				}
				
				//  Update GAME STATUS INDICATOR
				if ( iStatusMode != statusMode ) {
					switch ( statusMode ) {
						case (int)EOSD.DM_HIDE :
							gameMsg.guiText.text = string.Empty ;
							
							// New msg for power bar
							HideElement((int)EOSD.ePowerBar) ;
							HideElement((int)EOSD.ePowerBarMid);
							HideElement((int)EOSD.ePowerBarTop);
							HideElement((int)EOSD.ePowerBarBG);
							
							HideElement((int)EOSD.eMoveBar) ;
						break ;
						
						case (int)EOSD.DM_REPLAY :
							gameMsg.guiText.text = string.Empty ;
							
							// New msg for power bar
							HideElement((int)EOSD.ePowerBar) ;
							HideElement((int)EOSD.ePowerBarMid);
							HideElement((int)EOSD.ePowerBarTop);
							HideElement((int)EOSD.ePowerBarBG);

							// The flag is set without a flip call. The throb block below rewrites
							// this quad's position and size every frame while the flag is true.
							eleStatus[(int)EOSD.eMoveBar]=true;
						break ;
						
						case (int)EOSD.DM_MOVE :
							gameMsg.guiText.text = "Your Turn";
							
							// New msg for power bar
							HideElement((int)EOSD.ePowerBar) ;
							HideElement((int)EOSD.ePowerBarMid);
							HideElement((int)EOSD.ePowerBarTop);
							HideElement((int)EOSD.ePowerBarBG);
							
							HideElement((int)EOSD.eMoveBar) ;
						break ;
						
						case (int)EOSD.DM_SETTLING :
							gameMsg.guiText.text = string.Empty;
							
							// New msg for power bar
							eleStatus[(int)EOSD.ePowerBar]=true;
							eleStatus[(int)EOSD.ePowerBarMid]=true;
							eleStatus[(int)EOSD.ePowerBarTop]=true;
							ShowElement((int)EOSD.ePowerBarBG);
							
							HideElement((int)EOSD.eMoveBar) ;
						break ;
						
						case (int)EOSD.DM_YOUWIN :
							gameMsg.guiText.text = "You Win!";
							
							// New msg for power bar
							HideElement((int)EOSD.ePowerBar) ;
							HideElement((int)EOSD.eMoveBar) ;
							HideElement((int)EOSD.ePowerBarMid);
							HideElement((int)EOSD.ePowerBarTop);
							HideElement((int)EOSD.ePowerBarBG);
						break ;
						
						case (int)EOSD.DM_YOULOSE :
							gameMsg.guiText.text = "You Lose!";
							
							// New msg for power bar
							HideElement((int)EOSD.ePowerBar) ;
							HideElement((int)EOSD.eMoveBar) ;
							HideElement((int)EOSD.ePowerBarMid);
							HideElement((int)EOSD.ePowerBarTop);
							HideElement((int)EOSD.ePowerBarBG);
						break;
					}
					OSDMeshUtils.SubmitMesh(mesh);
					
					iStatusMode = statusMode ;
				}
				
				// Replay text throb
				if ( eleStatus[(int)EOSD.eMoveBar] == true )  {
					
					pData = OSDElements.ODSEle_GetSize(EHE.eReplayText);
					pData = pData * 1.75f ;
					// The scale factor swings between 0.9 and 1.1 at 5 radians per second, about
					// one cycle every 1.26 s. The offset uses half the unscaled size, so the quad
					// grows from a fixed corner.
					xOff = Mathf.Sin(Time.time*5)*0.1f+1;
					
					OSDMeshUtils.SetQuadPosSize(mesh,(int)EOSD.eMoveBar,	new Vector3(vReplayTextPos.x,vReplayTextPos.y,5)-pData/2,pData*(xOff)); 
					
					OSDMeshUtils.SubmitMesh(mesh);
					
					
				// Check for messages to display here.. replay only display in transition sate
					if (onlineMgrScript.userOnlineGames.m_currentGameMessage != null) {
						string message ;
						
						message = onlineMgrScript.userOnlineGames.m_currentGameMessage ;
						if (message.IndexOf("ICON:")==0) {
							int recMessIndex;
							// "ICON:4" parses to 4. A non-numeric suffix gives -1, and any index
							// outside 0 to count-1 is ignored.
							if (!int.TryParse(message.Substring(5), out recMessIndex))
								recMessIndex = -1;
							if ( (recMessIndex != -1) && (recMessIndex>=0) && (recMessIndex<iMessengerSmileyCount) ) {	
								
								float smileyXPos;
								// Each received smiley loads a texture and creates a new element.
								// The else branch below destroys it once the replay text is
								// hidden.
								pMessengerSmileyReceivedImage = TextureUtil.LoadTexture("Mess_Smiley"+recMessIndex);
								
								pMessengerSmileyReceivedElement = OSDMeshUtils.CreateImage(pMessengerSmileyReceivedImage, OSDLayer, TaskManagerScript.uiScaleFactor);
								
								smileyXPos = hideGuiElements ? OSDEle.OSD_GetMacCenteredPosX(pMessengerSmileyReceivedImage.width) : 130;
								pMessengerSmileyReceivedElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(smileyXPos,45,5));
								
								pMessengerSmileyReceivedElement.go.active = true;
							}
						} else if (message.IndexOf("TEXT:")==0) {
							string textMessage = message.Substring(5);
							if (textMessage != string.Empty) {
								// FIXED LEN LINES FOR LOCALISATION
								pMessengerChatReceivedElement.guiText.text = CommonUtils.WrapTextAtCharCount(WWW.UnEscapeURL(textMessage), 30);
								
								Rect bkRect = pMessengerChatReceivedElement.guiText.GetScreenRect();
								
								// Subtracts half the text's scaled screen width, so the text is
								// centred on x 160.
								pMessengerChatReceivedElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(160 - TaskManagerScript.resolutionScale.x * (bkRect.width/2), 55,5));
								pMessengerChatReceivedElement.go.active = true;
							}
						}
						// Nulling the message means it is handled once. A new message must be set
						// before anything is shown again.
						onlineMgrScript.userOnlineGames.m_currentGameMessage = null;
					}
					
				} else {
					// Outside replay, the received smiley is destroyed and the chat text is hidden
					// but kept for reuse.
					if ( pMessengerSmileyReceivedImage != null ) 
						pMessengerSmileyReceivedImage = null ;
						
					if ( pMessengerSmileyReceivedElement != null ) {
						pMessengerSmileyReceivedElement.go.active = false;
						Destroy(pMessengerSmileyReceivedElement.go);
						pMessengerSmileyReceivedElement = null ;
					}
					
					if ( pMessengerChatReceivedElement != null ) {
						pMessengerChatReceivedElement.go.active = false ;
					}
				}
				
				UpdateMessenger();
				
				// The sending notice shows only when no error popup or messenger is open and the
				// online state is one of those listed. In Offline or Process, it shows only during
				// iMOVEOK.
				bool sendingDialog = false ;
				if ( displayConnectionErrorPopup == false && 
					bMessengerEnabled == false ) {
					
					if ( 	onlineMgrScript.onlineCurrentState == OnlineMgrState.CreateGame 			|| 
							onlineMgrScript.onlineCurrentState == OnlineMgrState.WaitCreateGameCompleted || 
							onlineMgrScript.onlineCurrentState == OnlineMgrState.PostTowerData	|| 
							onlineMgrScript.onlineCurrentState == OnlineMgrState.WaitPostTowerDataCompleted || 
							onlineMgrScript.onlineCurrentState == OnlineMgrState.End 			|| 
							onlineMgrScript.onlineCurrentState == OnlineMgrState.ResumeWatchGameOverDone 	|| 
							onlineMgrScript.onlineCurrentState == OnlineMgrState.ResumeWatchGameOverDoneUpdating 	|| 
							( ( onlineMgrScript.onlineCurrentState == OnlineMgrState.Offline || onlineMgrScript.onlineCurrentState == OnlineMgrState.Process )  && gameFlow.GetGamePhase() == GamePhases.iMOVEOK ) )
					{
						sendingDialog = true ;
					}
				}
				
				// If we have an error, display the popup in any game phase
				// Top priority 
				if ( displayConnectionErrorPopup == false && 
					(onlineMgrScript.GetError() != OnlineMgrErrorCodes.None) ) {
					Debug.Log("ERROR DETECTED ONLINE OSD: " + onlineMgrScript.GetError());
					displayConnectionErrorPopup = true ;
					
					iTouchEle = -1 ;
					iReleasedEle = -1 ;
					
					ShowErrorPopup();
				}
				
				//
				if ( bSendingDialogOpen != sendingDialog ) {
					bSendingDialogOpen = sendingDialog ;
					if ( bSendingDialogOpen ) {
						sendingOSDText.go.active = true;
					} else {
						sendingOSDText.go.active = false ;
					}
				}
				
				// Background, should zoom in a little and dissapear
				if ( displayConnectionErrorPopup || bMessengerEnabled || bSendingDialogOpen ) {
					float fBGpos ;				
					
					// The paper x depends on screen size: 32 for the two sizes checked first,
					// centred on the paper texture in the hideGuiElements size, and 10 otherwise.
					// The y and length depend on the dialog, with the error popup first.
					if ( taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD || taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3 ) 
						fBGpos = 32;
					else if ( taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC ) 
						fBGpos = OSDEle.OSD_GetMacCenteredPosX((taskMgrScript.paperTop as Texture).width) ;
					else 
						fBGpos = 10;
					
					if ( displayConnectionErrorPopup )
						OSDEle.OSDPaper_Set ( new Vector3( fBGpos,300,3),EPAPERLENGTH.eONE,false);
					else if ( bSendingDialogOpen )
						OSDEle.OSDPaper_Set ( new Vector3( fBGpos,210,3),EPAPERLENGTH.eZERO,false);
					else if ( bMessengerEnabled ) 
						OSDEle.OSDPaper_Set ( new Vector3( fBGpos,340,3),EPAPERLENGTH.eTHREE,false);
					
					
				} else if ( !gameFlow.IsPaused() )
					OSDEle.OSDPaper_Hide();
				
				
				//
				if ( ( fReadyTimer > 0 ) && ( gameFlow.GetGamePhase() != GamePhases.iMOVEREPLAY ) && ( gameFlow.GetGamePhase() != GamePhases.iIDLE ) && ( gameFlow.GetGamePhase() != GamePhases.iINTRO ) ){
					// Each frame takes at least 0.05 off, so at 60 fps the 2.0 seconds last 40
					// frames. It keeps counting while timeScale is 0.
					fReadyTimer -= Mathf.Max ( Time.deltaTime, 0.05f ) ; 
					readyElement.go.active = true ;
				} else 
					readyElement.go.active = false;
				
				// Sending Msg Update
				if ( bSendingDialogOpen ) {
					int s_count ;
					
					// For example, fSendingTimer at 2.3 gives s_count 2 and "Sending..". Each dot
					// count lasts 20 frames, and the text cycles through four states.
					fSendingTimer += 0.05f ;
					if ( fSendingTimer >= 4 ) fSendingTimer -= 4 ;
					
					s_count = (int)fSendingTimer ;
					
					sendingOSDText.guiText.text = "Sending" ;
					for(int sendT = 0; sendT < s_count ; sendT++ ) 
						sendingOSDText.guiText.text = sendingOSDText.guiText.text + "." ;
				}
				
				// Error Popup Update
				if ( displayConnectionErrorPopup == true ) {
					if (inpMgr.InpMgr_GetTouchPressed(0)) 
						iTouchEle = CheckErrorTouchText(inpMgr.InpMgr_GetTouchPos(0)) ;
					if (inpMgr.InpMgr_GetTouchReleased(0)) {		
						iReleasedEle = CheckErrorTouchText(inpMgr.InpMgr_GetTouchPos(0)) ;
						
						// The popup closes only when press and release land on the same button; 1
						// abandons the game, 0 retries it.
						if (iReleasedEle != -1 && iTouchEle == iReleasedEle ) {
								
								displayConnectionErrorPopup = false ;
								HideErrorPopup();
								
								if ( iReleasedEle == 1 ) 
									onlineMgrScript.AbandonProcessingGame() ;
								else if ( iReleasedEle == 0 )
									onlineMgrScript.RetryProcessingGame();
						}
					} 
				}
			}
		
		// SETTLING INDICATOR
		if ( taskMgrScript.GetGameModePassNPlay() || taskMgrScript.GetGameModeOnlineMultiplayer() ) {
			// Each phase advances 2 radians per second and wraps at 2π. The wobble amplitude is
			// the tower's instability capped at 3: an instability of -5 gives ±3 around the base
			// x, and 0 keeps the bricks still.
			if ( eleStatus[(int)EOSD.ePowerBar] == true ) {
				float xpos ;
				
				fSettlingIndicatorMoveValues[2] += Time.deltaTime * 2;
				if ( fSettlingIndicatorMoveValues[2] >= 2 * Mathf.PI ) fSettlingIndicatorMoveValues[2] -= 2 * Mathf.PI ;
				fSettlingIndicatorMoveValues[1] += Time.deltaTime * 2;
				if ( fSettlingIndicatorMoveValues[1] >= 2 * Mathf.PI ) fSettlingIndicatorMoveValues[1] -= 2 * Mathf.PI ;
				fSettlingIndicatorMoveValues[0] += Time.deltaTime * 2;
				if ( fSettlingIndicatorMoveValues[0] >= 2 * Mathf.PI ) fSettlingIndicatorMoveValues[0] -= 2 * Mathf.PI ;
				
				
				xpos = fSettlingIndicatorBaseXValue + Mathf.Sin(fSettlingIndicatorMoveValues[2])*Mathf.Min(3,Mathf.Abs(towerSetUpScript.isUnstable));
				pData = OSDElements.ODSEle_GetSize(EHE.eBrickBottom) ;
				OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.ePowerBar,	new Vector3(xpos,24,5)-pData,pData );

				xpos = fSettlingIndicatorBaseXValue + Mathf.Sin(fSettlingIndicatorMoveValues[1])*Mathf.Min(3,Mathf.Abs(towerSetUpScript.isUnstable));
				pData = OSDElements.ODSEle_GetSize(EHE.eBrickMid) ;
				OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.ePowerBarMid,	new Vector3(xpos,32,5)-pData,pData );

				xpos = fSettlingIndicatorBaseXValue + Mathf.Sin(fSettlingIndicatorMoveValues[0])*Mathf.Min(3,Mathf.Abs(towerSetUpScript.isUnstable));
				pData = OSDElements.ODSEle_GetSize(EHE.eBrickTop) ;
				OSDMeshUtils.SetQuadRectLeft(	mesh,(int)EOSD.ePowerBarTop,	new Vector3(xpos,40,5)-pData,pData );

				OSDMeshUtils.SubmitMesh(mesh);
			}	
		}

		//
		OSDEle.OSD_CautionUpdate(vTouchPos);
	} // ! Update()
	
	
	public void OnGUI () {
        
		if (ChartboostExample.IsInterstitialVisible()) {
		}
	}
	
	
	/////////////////////////////////////////////////////////////////////////////
	//	MAIN
	/////////////////////////////////////////////////////////////////////////////
	
	public void Main () {}
	

} // ! OSD


/////////////////////////////////////////////////////////////////////////////
// END
/////////////////////////////////////////////////////////////////////////////

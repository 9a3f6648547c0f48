/*
 * Builds the pause menu as up to four image buttons and runs their taps. Slot 0 continues, 1
 * restarts, 2 goes to the tutorial and 3 quits. Awake picks which slots exist from the game mode,
 * loads their textures and places them. Update finds the touched button through CheckTouchText on
 * both press and release. Quit only sets quitFlag, and the next Update does the resume, teardown
 * and screen change. Show and Hide switch the images and the paper backdrop on and off. TurnOff
 * hides the menu and removes this component.
 */
using UnityEngine;
[System.Serializable]
public class OSDPause : MonoBehaviour {
	// this specifies the layer that wi2ll be used for this gui
	//	9 is open for 3d elements
	//	10 is open for 2d gui
	//	11 is open for text gui
	[System.NonSerialized]
	public static int OSDLayer = 9;
	
	/// <summary>
	/// Static, so every instance shares it, and Awake overwrites all four entries for the current
	/// mode. CheckTouchText skips slots marked false, and those slots also hold no image.
	/// </summary>
	[System.NonSerialized]
	private static bool[] eleStatus = new bool[] { true, true, true, true };
	public           TaskManagerScript taskMgrScript;
	public			 ArcadeScript arcadeScript;
	public			 OnlineMultiplayerManagerScript onlineMgrScript;
	public			 GameFlow gameFlow;
	public			 TowerSetUp towerSetUpScript;
	public			 InputMgr inpMgr;
	[System.NonSerialized]
	public static	 Camera OSDCam;
	public  		 OSD_ImageElement[] PauseOSDImageEles;
	public 			 Texture2D[] pauseMenuImage;
	[System.NonSerialized]
	public static	 OSDElements OSDEle;
	public           bool quitFlag;

	/// <summary>
	/// Index of the button hit when touch 0 was pressed, or -1. A release only acts when it hits
	/// this same index.
	/// </summary>
	public			 int iTouchEle;
	public			 int iReleasedEle; 
	
	public virtual void Awake()
	{
		taskMgrScript = (TaskManagerScript)GameObject.Find("ApplicationController").GetComponent(typeof(TaskManagerScript));
		onlineMgrScript = (OnlineMultiplayerManagerScript)GameObject.Find("ApplicationController").GetComponent(typeof(OnlineMultiplayerManagerScript));
		gameFlow = (GameFlow)GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow));
		towerSetUpScript = (TowerSetUp)GameObject.Find("GameControlObj").GetComponent(typeof(TowerSetUp));
		inpMgr = (InputMgr)GameObject.Find("GameControlObj").GetComponent(typeof(InputMgr));
		arcadeScript = (ArcadeScript)GameObject.Find("GameControlObj").GetComponent(typeof(ArcadeScript));

		OSDCam = (Camera)GameObject.Find("OSDCamera").GetComponent(typeof(Camera));
		OSDEle = (OSDElements)GameObject.Find("OSDCamera").GetComponent(typeof(OSDElements));
		
		// True for every screen size except Mac. Those sizes use fixed x positions, while Mac
		// centres each button by its texture width.
		bool iPadScreen = (taskMgrScript.UIScreenSize != ScreenSize.GAME_SCREEN_MAC);
		
		pauseMenuImage = new Texture2D[4];	
		PauseOSDImageEles = new OSD_ImageElement[4];
		
		// Slots the mode does not offer stay null, which is why Hide, Show and CheckTouchText test
		// for null.
		for(int i = 0; i < 4; ++i)
		{
			PauseOSDImageEles[i] = null;
		}

		// Online multiplayer offers only continue (0) and quit (3).
		if( taskMgrScript.GetGameModeOnlineMultiplayer() )
		{
			eleStatus[0] = true;
			eleStatus[1] = false;
			eleStatus[2] = false;
			eleStatus[3] = true;
			
			pauseMenuImage[0] = TextureUtil.LoadTexture( "Continue" );
			pauseMenuImage[3] = TextureUtil.LoadTexture( "Quit" );

			PauseOSDImageEles[0] = OSDMeshUtils.CreateImage( pauseMenuImage[0], OSDLayer, TaskManagerScript.uiScaleFactor );
			PauseOSDImageEles[3] = OSDMeshUtils.CreateImage( pauseMenuImage[3], OSDLayer, TaskManagerScript.uiScaleFactor );
			
			// FontCoord divides x by 320 and y by 480 and leaves z alone. For example, (140, 232,
			// 5) becomes about (0.4375, 0.483, 5).
			int xtemp = iPadScreen ? 140 : (int)OSDEle.OSD_GetMacCenteredPosX(pauseMenuImage[3].width);
			PauseOSDImageEles[3].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xtemp, 232, 5));
			
			xtemp = iPadScreen ? 115 : (int)OSDEle.OSD_GetMacCenteredPosX(pauseMenuImage[0].width);
			PauseOSDImageEles[0].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xtemp, 292, 5));
		}
		else if( taskMgrScript.GetGameModePassNPlay() )
		{
			// Pass-and-play adds restart (1). Its y values run from continue at 312 down to quit
			// at 202.
			eleStatus[0] = true;
			eleStatus[1] = true;
			eleStatus[2] = false;
			eleStatus[3] = true;

			pauseMenuImage[0] = TextureUtil.LoadTexture( "Continue" );
			pauseMenuImage[1] = TextureUtil.LoadTexture( "Restart" );
			pauseMenuImage[3] = TextureUtil.LoadTexture( "Quit" );

			PauseOSDImageEles[0] = OSDMeshUtils.CreateImage( pauseMenuImage[0], OSDLayer, TaskManagerScript.uiScaleFactor );
			PauseOSDImageEles[1] = OSDMeshUtils.CreateImage( pauseMenuImage[1], OSDLayer, TaskManagerScript.uiScaleFactor );
			PauseOSDImageEles[3] = OSDMeshUtils.CreateImage( pauseMenuImage[3], OSDLayer, TaskManagerScript.uiScaleFactor );
			
			int xtemp = iPadScreen ? 140 : (int)OSDEle.OSD_GetMacCenteredPosX(pauseMenuImage[3].width);
			PauseOSDImageEles[3].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xtemp, 202, 5));
			
			xtemp = iPadScreen ? 125 : (int)OSDEle.OSD_GetMacCenteredPosX(pauseMenuImage[1].width);
			PauseOSDImageEles[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xtemp, 252, 5));
			
			xtemp = iPadScreen ? 115 : (int)OSDEle.OSD_GetMacCenteredPosX(pauseMenuImage[0].width);
			PauseOSDImageEles[0].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xtemp, 312, 5));
		}
		else
		{
			// Every other mode shows all four buttons, from continue at y 332 down to quit at 192.
			eleStatus[0] = true;
			eleStatus[1] = true;
			eleStatus[2] = true;
			eleStatus[3] = true;

			pauseMenuImage[0] = TextureUtil.LoadTexture( "Continue" );
			pauseMenuImage[1] = TextureUtil.LoadTexture( "Restart" );
			pauseMenuImage[2] = TextureUtil.LoadTexture( "Tutorial" );
			pauseMenuImage[3] = TextureUtil.LoadTexture( "Quit" );

			PauseOSDImageEles[0] = OSDMeshUtils.CreateImage( pauseMenuImage[0], OSDLayer, TaskManagerScript.uiScaleFactor );
			PauseOSDImageEles[1] = OSDMeshUtils.CreateImage( pauseMenuImage[1], OSDLayer, TaskManagerScript.uiScaleFactor );
			PauseOSDImageEles[2] = OSDMeshUtils.CreateImage( pauseMenuImage[2], OSDLayer, TaskManagerScript.uiScaleFactor );
			PauseOSDImageEles[3] = OSDMeshUtils.CreateImage( pauseMenuImage[3], OSDLayer, TaskManagerScript.uiScaleFactor );
			
			int xtemp = iPadScreen ? 140 : (int)OSDEle.OSD_GetMacCenteredPosX(pauseMenuImage[3].width);
			PauseOSDImageEles[3].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xtemp, 192, 5));
			
			xtemp = iPadScreen ? 117 : (int)OSDEle.OSD_GetMacCenteredPosX(pauseMenuImage[2].width);
			PauseOSDImageEles[2].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xtemp, 235, 5));

			xtemp = iPadScreen ? 125 : (int)OSDEle.OSD_GetMacCenteredPosX(pauseMenuImage[1].width);
			PauseOSDImageEles[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xtemp, 282, 5));
			
			xtemp = iPadScreen ? 115 : (int)OSDEle.OSD_GetMacCenteredPosX(pauseMenuImage[0].width);
			PauseOSDImageEles[0].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xtemp, 332, 5));
		}

		quitFlag = false;
	}

	public virtual int CheckTouchText(Vector3 pos)
	{
		// The loop does not break, so if several enabled buttons overlap the position, the highest
		// index wins. The result is -1 when nothing is hit.
		int touched_option = -1;
		
		for (int i = 0; i < 4; i++)
		{
			if (!eleStatus[i])
			{
				continue;
			}
			
			if ( PauseOSDImageEles[i] != null && PauseOSDImageEles[i].guiTexture.HitTest(pos, OSDCam) )
			{
				touched_option = i;
			}
		}
		
		return touched_option;
	}

	public virtual void Update()
	{
		// The touch position is read every frame, even on the quit path that does not use it.
		Vector3 MousePos = (Vector3)inpMgr.InpMgr_GetTouchPos(0);
		
		// quitFlag was set by the quit button on an earlier frame. TurnOff destroys this component
		// before the mode-specific screen change runs.
		if(quitFlag)
		{
			gameFlow.ResumeFromPaused();
			TurnOff();
			if(taskMgrScript.GetGameModeOnlineMultiplayer())
			{
				onlineMgrScript.QuitGame();
				taskMgrScript.TransitionBackUI();
			}
			else
			 	taskMgrScript.TransitionUIMainMenu();
		}
		else
		{
			if(inpMgr.InpMgr_GetTouchPressed(0))
				iTouchEle = CheckTouchText(MousePos);
			
			if(inpMgr.InpMgr_GetTouchReleased(0))
			{
				iReleasedEle = CheckTouchText(MousePos);
				
				// A tap counts only when press and release land on the same enabled button.
				// Pressing one button and releasing on another does nothing.
				if(iTouchEle == iReleasedEle && iReleasedEle != -1)
				{ 
					if(iReleasedEle == 0)
					{
						gameFlow.ResumeFromPaused();
						
						AudioManager.StopSoundEffect( 1 );
						AudioManager.Play(AudioTag.SOUNDFX, 1, 1.0f, 1.0f, false);
						
						inpMgr.InpMgr_TouchClearPressedReleased( 0 );
					}
					else if( iReleasedEle == 1 || iReleasedEle == 2 ) 
					{
						// Restart (1) and tutorial (2) share this path. Tutorial also clears the
						// two profile flags below before the game restarts.
						StatLog.LogStat( EStatItem.RESTART_GAME, 0 );
						AudioManager.StopSoundEffect( 1 );
						AudioManager.Play(AudioTag.SOUNDFX, 1, 1.0f, 1.0f, false);
						
						gameFlow.ResumeFromPaused();
						
						if(iReleasedEle == 2)
						{
							ProfileManager.SetCompletedTutorial(false);
							ProfileManager.SetSeenCautionLink(false);
						}
						
						
						// Arcade restarts through arcadeScript. Other modes reset the tower and
						// the static game timer. Both then return to the intro phase.
						if(taskMgrScript.GetGameModeArcade()){
							arcadeScript.RestartGame();
							gameFlow.SetGamePhase_Intro();
						}
						else{
							towerSetUpScript.ResetTower();
							GameFlow.gameTimer.Reset();
							gameFlow.SetGamePhase_Intro();
						}
						
						inpMgr.InpMgr_TouchClearPressedReleased( 0 );
					}
					else if(iReleasedEle == 3)
					{
						AudioManager.StopSoundEffect( 1 );
						AudioManager.Play(AudioTag.SOUNDFX, 1, 1.0f, 1.0f, false);
						gameFlow.Jenga_Shutdown();

						if( taskMgrScript.GetGameModeArcade() )
						{
							arcadeScript.QuitGame();
						}
						// The screen change is deferred to the next Update through quitFlag.
						quitFlag = true;
						
						inpMgr.InpMgr_TouchClearPressedReleased( 0 );
					}
				}
			}
		}
	}
	
	public virtual void Hide()
	{
		for (int i = 0; i < 4; i++)
		{
			if(PauseOSDImageEles[i] != null)
			{
				PauseOSDImageEles[i].go.active = false;
			}
		}
		
		OSDEle.OSDPaper_Hide();
		// Disabling the component stops Unity from calling Update, so taps are ignored while
		// hidden.
		enabled = false;
	}

	public virtual void Show()
	{
		float xtime = 0;
		
		// The paper's x is 32 on the iPad sizes, centred by paperTop's width on Mac, and 10
		// otherwise.
		if(taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD || taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3)
		{
			xtime = 32;
		}
		else if(taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC)
		{
			xtime = OSDEle.OSD_GetMacCenteredPosX(taskMgrScript.paperTop.width);
		}
		else
		{
			xtime = 10;
		}
		
		OSDEle.OSDMessage_Hide();
		
		for (int i = 0; i < 4; i++)
		{	
			if(PauseOSDImageEles[i] != null)
			{
				PauseOSDImageEles[i].go.active = true;
			}
		}
		
		OSDEle.OSDPaper_Set(new Vector3(xtime, 300, 3), EPAPERLENGTH.eONE, false);
		
		enabled = true;
	}

	public virtual void TurnOff()
	{
		Hide();
		this.enabled = false;
		// Destroy(this) removes only this component. The image GameObjects are left inactive by
		// Hide.
		Destroy(this);
	}

}

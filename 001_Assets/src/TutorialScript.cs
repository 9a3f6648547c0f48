/*
 * Shows a full-screen help or tip image while the game scene loads, after a licence check; the
 * image depends on game mode, games played and device. Awake picks the image and starts the scene
 * load through TaskManagerScript, and OnGUI draws the image on every repaint. Update waits until
 * the scene reports loaded and GameControlObj exists; then a touch or the end of the countdown
 * calls GameFlow.Jenga_Begin, and the next frame destroys this object. If the licence check fails,
 * a notice is shown instead and a touch quits once its timer has run out.
 */
using UnityEngine;

[System.Serializable]
public class TutorialScript : MonoBehaviour
{
	public TaskManagerScript taskMgrScript;
	public GameFlow gameFlow;
	public InputMgr inputMgrScript;
	public Texture2D tutorialTexture;
	public int  numberGamesPlayed;
	public int threshHold;
	public float delayTimer;
	public bool quitFlag;
	public bool unlicensed;
	
	public TutorialScript ()
	{
		// The first three games of a mode (counts 0, 1, 2) always show the help image; later games
		// pick one at random.
		threshHold = 3;
	}

	/// <summary>
	/// Returns false only when checking has been enabled, the network is reachable, the genuine
	/// check is available and it reports not genuine. On the first run the flag is only set, so
	/// checking starts on a later launch.
	/// </summary>
	public bool CheckForLicense()
	{
		// if demo version of game, lie about licensing status
		if ( SysInfoLibPlugin.SI_AppIsDemo() )
			return true;
			
 		if ( ProfileManager.GetLicenseCheckFlag() )
        {
	        // do not check for a licence if no network is avalilable
	        if ( iPhoneSettings.internetReachability == iPhoneNetworkReachability.None )
	            return true;

	     	// ensure the genuine check is available
	        if ( iPhoneUtils.isApplicationGenuineAvailable == false )
	            return true;

		 	// is the application genuine?
	        if ( iPhoneUtils.isApplicationGenuine == false )
	            return false;  // stop game init - user an infringement
		}
		else
			ProfileManager.SetLicenseCheckFlag( true );
		
        return true;  // continue game initialise
	}

	public void Awake ()
	{
		GameObject g = null;

		// Keeps this object alive through the scene load started by StartGameScene, so the image
		// stays up until gameplay begins.
		DontDestroyOnLoad (this);
		
		g = GameObject.Find ("ApplicationController");
		if (g)
			taskMgrScript = (TaskManagerScript)g.GetComponent (typeof(TaskManagerScript));

		// Online multiplayer starts after 1 second and other modes after 10, unless a touch comes
		// first.
		if ( !taskMgrScript.GetGameModeOnlineMultiplayer() )				
			delayTimer = 10.0f;
		else
			delayTimer = 1.0f;
		
		int idx = 0;
		bool mac;
		mac = taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC;
		
		// has the game been licensed?
		unlicensed = false;
		if ( !CheckForLicense() )
        {
			// stop the game and show the copyright/licensing text
            tutorialTexture = TextureUtil.LoadTexture( "Unlicensed" );
            unlicensed = true;
            delayTimer = 5.0f;
        }
        else
        {
			bool      ipad;
			ipad = Controls.positionOffset.x > 0;         
				
			// select tutorial texture for selected game mode
			if ( taskMgrScript.GetGameModeClassic() || taskMgrScript.GetGameModePassNPlay() || taskMgrScript.GetGameModeOnlineMultiplayer() )
			{
				numberGamesPlayed = ProfileManager.GetTrackerValue( EProfileTrackers.EPT_CLASSICMODE );
				if ( numberGamesPlayed < threshHold )
					tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Help_Classic" : "iPad_Help_Classic" );
				else
				{
					// Random.Range on ints excludes the upper bound, so Mac picks from 0..4, which
					// includes the Mac touch tip, and other screens from 0..3.
					idx = Random.Range( 0, mac ? 5 : 4 );
					if ( idx == 0 )
						tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Help_Classic" : "iPad_Help_Classic" );
					else if ( idx == 1 )
						tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Tips_Classic1" : "iPad_Tips_Classic1" );
					else if ( idx == 2 )
						tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Tips_Classic2" : "iPad_Tips_Classic2" );
					else if ( idx == 3 )
						tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Tips_TDD" : "iPad_Tips_TDD" );
					else if ( idx == 4 )
						tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Tips_TouchMac" : "iPad_Tips_TouchMac" );
				}
			}
			else if ( taskMgrScript.GetGameModeArcade() )
			{
				numberGamesPlayed = ProfileManager.GetTrackerValue( EProfileTrackers.EPT_ARCADEMODE );
				if ( numberGamesPlayed < threshHold )
					tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Help_Arcade" : "iPad_Help_Arcade" );
				else
				{
					idx = Random.Range( 0, mac ? 5 : 4 );
					if ( idx == 0 )
						tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Help_Arcade" : "iPad_Help_Arcade" );
					else if ( idx == 1 )
						tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Tips_Arcade1": "iPad_Tips_Arcade1"  );
					else if ( idx == 2 )
						tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Tips_Arcade2": "iPad_Tips_Arcade2"  );
					else if ( idx == 3 )
						tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Tips_TDD": "iPad_Tips_TDD"  );
					else if ( idx == 4 )
						tutorialTexture = TextureUtil.LoadTexture( !ipad ? "Tips_TouchMac": "iPad_Tips_TouchMac"  );
				}
			}
			
			quitFlag = false;
			// Only reached when licensed; the unlicensed path never loads the game scene.
			StartCoroutine( taskMgrScript.StartGameScene() );
		}
	}
	
	public void OnGUI()
	{
		if ( ChartboostExample.IsInterstitialVisible() )
			return;

		// Draws only on Repaint events. On Mac the image keeps a 1366:768 shape centred on screen;
		// for example, Screen.height 900 gives a ratio of about 800.4 and a width of about 1600.8.
		// Other screens stretch it to fill.
		if ( Event.current.type.Equals( EventType.Repaint ) )
		if ( taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC )
		{
			float  ratio;
			
			ratio = ( 683 ) * ( Screen.height / 768.0f );
			Graphics.DrawTexture ( new Rect ( Screen.width / 2 -ratio, 0, ratio*2, Screen.height) , tutorialTexture );
		}
		else
        	Graphics.DrawTexture ( new Rect ( 0, 0, Screen.width, Screen.height) , tutorialTexture );
	}

    
 	public void Update()
 	{
		GameObject g = null;
 		
		// Counts down every frame on both paths; in the unlicensed case it is clamped at 0 once
		// expired.
		delayTimer -= Time.deltaTime;
				
		// is game unlicensed
		if ( unlicensed )
		{
			if ( delayTimer <= 0 )
			{
				delayTimer = 0;

				// if user touches the game quits
				if ( Input.touchCount != 0 )
            		if ( Input.GetTouch( 0 ).phase == TouchPhase.Ended ) 
					  Application.Quit();
			}

			return;
		}

		// update remains until initialised
		if ( !taskMgrScript.gameSceneLoaded || !GameObject.Find( "GameControlObj" ) )
			return;
		
		// Reached only once the scene is loaded and GameControlObj exists.
		g = GameObject.Find( "GameControlObj" );
		if ( g )
		{
			inputMgrScript = (InputMgr) g.GetComponent( typeof(InputMgr) );
			
			// a touch or the timer running out begins gameplay
			if ( !quitFlag )
			{
				if ( inputMgrScript.InpMgr_GetTouchPressed( 0 ) || delayTimer <= 0 )
				{
					// quitFlag makes Jenga_Begin run only once; teardown happens on the following
					// frame through the else branch.
					quitFlag = true;
					
					gameFlow = (GameFlow) GameObject.Find( "GameControlObj" ).GetComponent( typeof(GameFlow) );
					gameFlow.Jenga_Begin();
				}
			}
			else
			{
				tutorialTexture = null;
				inputMgrScript = null;
				taskMgrScript = null;
				Destroy (this);
				Destroy (gameObject);
			}
		}
	}
}

/*
 * Builds and runs the game-over overlay drawn through the OSD camera. Awake looks up the shared
 * game components, reads the elapsed time, and takes one of three paths: online multiplayer builds
 * a win or lose message with XP and returns early, pass-and-play shows the winner's name, and
 * arcade or classic ranks the score against the profile leaderboard and may pay a coin bonus. Show
 * lays the paper backdrop and enables the component. While enabled, Update turns touch releases
 * into either online game-over handling or a local restart or quit. Hide and TurnOff take the
 * elements down, and TurnOff removes the component.
 */
using System;
using UnityEngine; 
using Boo.Lang.Runtime;

[System.Serializable]
public class OSDGameOver : MonoBehaviour {


		 private TaskManagerScript taskMgrScript ;
	 private InputMgr inpMgr ;
	 private GameFlow gameFlow ;
	 private TowerSetUp towerSetUpScript ;
	private ArcadeScript arcadeScript;
    private PassNPlay pnpScript;
    private OnlineMultiplayerManagerScript onlineMgrScript;
    
	 private OSDElements OSDEle ;
	
	 private Texture2D bannerImage ;
	 private Texture2D restartImage ;
	 private Texture2D quitImage ;
	
	 private OSD_ImageElement bannerEle = null; 
	 private OSD_ImageElement scoreStickerEle = null ;
	 private OSD_ImageElement scoreTargetEle = null ;
	 private OSD_ImageElement restartEle = null; 
	 private OSD_ImageElement quitEle = null ; 
	
	 /// <summary>
	 /// True for pass-and-play and for a ranked arcade or classic score. Awake uses it to choose
	 /// layouts, Show uses it to pick the longer paper, Hide uses it to know the sticker and target
	 /// images exist, and Update uses it to decide whether a restart submits the score.
	 /// </summary>
	 private bool bGoodScore ;
	 /// <summary>
	 /// Holds the EGOOD_SCORE result from ProfileManager.IsHighScore as an int. Any value below 1
	 /// counts as not good.
	 /// </summary>
	 private int iGoodScoreType ;
	 private int iScore ;
	 private float fTimeResult ;
	 private Camera OSDCam ;
	 /// <summary>
	 /// Layer passed to every CreateText and CreateImage call in this overlay.
	 /// </summary>
	 private int OSDLayer = 9  ;
	
	
	 /// <summary>
	 /// Set to 5 only in the online branch of Awake. Update decrements it once for each frame that
	 /// reports an online error.
	 /// </summary>
	 public int onlineFailPostingRetryCount;
	
	//Declare Game Over Parameters.
	
	//Game Over Variables.
	 public OSD_TextElement[] GameOverOSDText ; 
	 public int iTouchEle ; 
	
	 public int iReleasedEle ; 


 
 //Game Over FUNCTIONS
 
 public virtual void   Awake ()	 {
 
	
	 
	 // Every lookup depends on scene objects named ApplicationController, GameControlObj and
	 // OSDCamera.
	 taskMgrScript = (TaskManagerScript)GameObject.Find("ApplicationController").GetComponent(typeof(TaskManagerScript));
	 gameFlow = (GameFlow)GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow));
	 arcadeScript = (ArcadeScript)GameObject.Find("GameControlObj").GetComponent(typeof(ArcadeScript));
	 towerSetUpScript = (TowerSetUp)GameObject.Find("GameControlObj").GetComponent(typeof(TowerSetUp)); 
	 inpMgr = (InputMgr)GameObject.Find("GameControlObj").GetComponent(typeof(InputMgr));	
	 GameTimer gameTimer = (GameTimer)GameObject.Find("GameControlObj").GetComponent(typeof(GameTimer));
	onlineMgrScript = (OnlineMultiplayerManagerScript)GameObject.Find("ApplicationController").GetComponent (typeof(OnlineMultiplayerManagerScript));
	 
     pnpScript = (PassNPlay)GameObject.Find("GameControlObj").GetComponent(typeof(PassNPlay));
 
	 OSDCam = (Camera)GameObject.Find("OSDCamera").GetComponent(typeof(Camera));
	 OSDEle = (OSDElements)GameObject.Find("OSDCamera").GetComponent(typeof(OSDElements));
	
     // On Mac, text is centred at x 160 with LowerCenter anchors, and images use
     // OSD_GetMacCenteredPosX. Other screens use fixed left positions and keep the default
     // anchors.
     bool isMac = taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC;
	
	 GameOverOSDText = new OSD_TextElement[3];
	 GameOverOSDText[0] = OSDMeshUtils.CreateText(string.Empty  ,OSDLayer);
	 OSDEle.OSD_TextApplyFont(GameOverOSDText[0]);
	 
	 GameOverOSDText[0].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(120,354,5));
	 
	 // Read once here, in minutes. The same value later goes to IsHighScore and, on restart, to
	 // SubmitScore.
	 fTimeResult = gameTimer.GetFloatMinutes();
	
	
	if (taskMgrScript.GetGameModeOnlineMultiplayer())
	 {
		this.onlineFailPostingRetryCount = 5;
		 bGoodScore = false ; 
		GameOverOSDText[0].go.SetActive( false );
		
		
		bannerImage = TextureUtil.LoadTexture("Sticker_Online");
		bannerEle = OSDMeshUtils.CreateImage(bannerImage, OSDLayer, TaskManagerScript.uiScaleFactor);
         int bannerPosX = (int)(isMac ? OSDEle.OSD_GetMacCenteredPosX(bannerImage.width) : 130);
        bannerEle.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(bannerPosX,335,5));
		
		
		
		// Both XP values are fetched, and the message swaps them by outcome: the player is shown
		// the winner amount on a win and the loser amount on a loss, with the opponent shown the
		// other amount.
		float earnedForWin = onlineMgrScript.GetEarnedXpForWinner();
		float earnedForLose = onlineMgrScript.GetEarnedXpForLoser();
		
		//If we've arrived at the 'online gameover' state as a result of finishing a
		//turn based game normally then we are a winner! (Winning state may be reconsidered at some point).
		if (OnlineMgrState.ResumeWatchGameOver == onlineMgrScript.onlineCurrentState)
		{
			GameOverOSDText[1] = OSDMeshUtils.CreateText("Congratulations!\nYou won the game!"
				+ "\nYou earned " + earnedForWin + " XP"
				+ "\n" + onlineMgrScript.GetCurrentGameOpponentDisplayName() 
				+ " earned " + earnedForLose + " XP" ,OSDLayer);		
			
			StatLog.LogStat(EStatItem.WIN_MULTIPLAYER_GAME, 0);
		}
		else
		{
			GameOverOSDText[1] = OSDMeshUtils.CreateText("Unlucky!\nYou lost the game." 
				+ "\nYou earned " + earnedForLose + " XP"
				+ "\n" + onlineMgrScript.GetCurrentGameOpponentDisplayName() 
				+ " earned " + earnedForWin + " XP" ,OSDLayer);
			
			StatLog.LogStat(EStatItem.LOSE_MULTIPLAYER_GAME, 0);
		}
		GameOverOSDText[1].guiText.alignment =TextAlignment.Center;
			
		GameOverOSDText[1].guiText.anchor =  isMac ? TextAnchor.LowerCenter : GameOverOSDText[1].guiText.anchor ;
					
		// The font must be applied before GetScreenRect below, because the measured width depends
		// on it.
		OSDEle.OSD_TextApplyFont(GameOverOSDText[1]);
		
		int centeredPosX = (int) (isMac ? 160 : 90);
		
		Rect textRect = GameOverOSDText[1].guiText.GetScreenRect();
		// Centres the text on x 160 by subtracting half its scaled width. For example, a width of
		// 200 with resolutionScale.x of 1 gives x = 160 - 100 = 60.
		GameOverOSDText[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(160 - TaskManagerScript.resolutionScale.x * textRect.width/2.0f,230,7));
		
		// The rematch reminder is queued only while the profile reports that the player has not
		// yet been reminded.
		if( ! ProfileManager.GetRemindedAboutRematch())
		{
			onlineMgrScript.PushPendingNoticeStack(PushNotificationType.REMATCH_REMINDER, String.Empty, 0);
		}
		
		OSDEle.OSD_TextApplyFont(GameOverOSDText[1]);
		GameOverOSDText[1].guiText.material.color = new Color(1.0f,1.0f,1.0f);
		GameOverOSDText[1].guiText.alignment =TextAlignment.Center;
		
		
	 	// The early return skips the restart and quit buttons. In online mode, input is handled by
	 	// the online branch of Update instead.
	 	return;
	} 
	       	
	// Pass-and-play sets bGoodScore to true so it gets the sticker layout and the longer paper.
	// Its score type stays NOT_GOOD, so a restart finds no arcade or classic leaderboard to submit
	// to.
	if( taskMgrScript.GetGameModePassNPlay() )
	{
		GameOverOSDText[0].go.SetActive(false);
		
		bannerImage = TextureUtil.LoadTexture("CongratulationStars");
		Vector2 scale3 = TaskManagerScript.uiScaleFactor;
		bannerEle = OSDMeshUtils.CreateImage (bannerImage,OSDLayer,scale3);
		int bannerPosX = (int)(isMac ? OSDEle.OSD_GetMacCenteredPosX(bannerImage.width) : 36);
		bannerEle.go.transform.position =  OSDMeshUtils.FontCoord(new Vector3(bannerPosX,280,5));
		
		GameOverOSDText[2] = OSDMeshUtils.CreateText(taskMgrScript.GetPlayerDisplayName(pnpScript.PNP_GetWinner()),OSDLayer);
		OSDEle.OSD_TextApplyFont(GameOverOSDText[2]);
        int xPos2 = (int)(isMac ? 160 : 123);
        int yPos2 = (int)(isMac ? 207 : 210);
		
		GameOverOSDText[2].guiText.anchor =  isMac ? TextAnchor.LowerCenter : GameOverOSDText[2].guiText.anchor ;
		GameOverOSDText[2].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xPos2,yPos2,6));
	
		GameOverOSDText[1] = OSDMeshUtils.CreateText("You Won!",OSDLayer);
		OSDEle.OSD_TextApplyFont(GameOverOSDText[1]);
		GameOverOSDText[1].guiText.material.color = new Color(1.0f,1.0f,1.0f);
        int xPos1 = (int)(isMac ? 160 : 128);
		
        GameOverOSDText[1].guiText.anchor = isMac ? TextAnchor.LowerCenter : GameOverOSDText[1].guiText.anchor;
		GameOverOSDText[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xPos1,250,7));
	
		scoreStickerEle = OSDMeshUtils.CreateImage(taskMgrScript.headerSticker ,OSDLayer,TaskManagerScript.uiScaleFactor);
		int scoreStickerWidth = (int)(isMac ? OSDEle.OSD_GetMacCenteredPosX(taskMgrScript.headerSticker.width) : 100);
        scoreStickerEle.go.transform.position =  OSDMeshUtils.FontCoord(new Vector3(scoreStickerWidth,200,5));
		
		Vector2 scale2 = TaskManagerScript.uiScaleFactor * .6f ;
		scoreTargetEle = OSDMeshUtils.CreateImage(taskMgrScript.buttonHighscores,OSDLayer,scale2);
		// On Mac the highscores icon sits 22 units left of the sticker's centred x. It is derived
		// from the sticker width, not its own width.
		int buttonHighscoreWidth = (int)(isMac ? OSDEle.OSD_GetMacCenteredPosX(taskMgrScript.headerSticker.width)-22 : 58);
        scoreTargetEle.go.transform.position =  OSDMeshUtils.FontCoord(new Vector3(buttonHighscoreWidth,188,6));
		
		iGoodScoreType = (int) EGOOD_SCORE.NOT_GOOD;
	
		bGoodScore = true ; 
	}
	else
	{
	
	//Get Good Score values
	EProfileLeaderboard leaderboard = default(EProfileLeaderboard);
	if ( taskMgrScript.GetGameModeArcade() )
	{
		iScore = arcadeScript.GetPlayerScore();
		leaderboard = EProfileLeaderboard.ARCADE;
	}
	else if (taskMgrScript.GetGameModeClassic() )
	{
		iScore = towerSetUpScript.height;
		leaderboard = EProfileLeaderboard.CLASSIC;
	}

	// A demo build never ranks a score, so it always takes the plain game-over layout.
	if (SysInfoLibPlugin.SI_AppIsDemo()) {
		iGoodScoreType = (int) EGOOD_SCORE.NOT_GOOD;
		bGoodScore = false;
	} else  {
		iGoodScoreType = ProfileManager.IsHighScore( leaderboard , iScore, fTimeResult )  ; 	           
	    bGoodScore = (iGoodScoreType < 1) ? false : true ; 
	}
	
	if (bGoodScore)
	{
		// The coin bonus is 25 when the mode's leaderboard already has a best name or its tracker
		// value is 0; otherwise it stays 0.
		int xMultiplier= 0;
		bannerImage = TextureUtil.LoadTexture("CongratulationStars");
		Vector2 scale = TaskManagerScript.uiScaleFactor ;
		bannerEle = OSDMeshUtils.CreateImage (bannerImage,OSDLayer,scale);
        int bannerPos = (int)(isMac ? OSDEle.OSD_GetMacCenteredPosX(bannerImage.width) : 36);
        bannerEle.go.transform.position =  OSDMeshUtils.FontCoord(new Vector3(bannerPos,300,5));
		              
		GameOverOSDText[0].go.SetActive( false );
		  
		// This is an if without braces, so the inner check runs only in arcade mode. The same
		// applies to the classic check below.
		if (taskMgrScript.GetGameModeArcade())
		if (ProfileManager.GetBestNameForLeaderboard( EProfileLeaderboard.ARCADE ) != String.Empty
				|| ProfileManager.GetTrackerValue( EProfileTrackers.ARCADE ) == 0) {
		     xMultiplier = 25; 
		}
	
		
		if (taskMgrScript.GetGameModeClassic())
		if (ProfileManager.GetBestNameForLeaderboard( EProfileLeaderboard.CLASSIC ) != String.Empty
				|| ProfileManager.GetTrackerValue( EProfileTrackers.CLASSIC ) == 0) {
		     xMultiplier = 25; 
		}
		
		// The message follows the score type. HIGH_SCORE and FIRST_SCORE give "personal best",
		// WEEKLY_SCORE gives "weekly best", and any other good type gives "On the Leaderboard".
		// Two-line versions with coins sit at y 255 instead of 260 to make room for the extra
		// line.
		if (iGoodScoreType == (int) EGOOD_SCORE.HIGH_SCORE || iGoodScoreType == (int) EGOOD_SCORE.FIRST_SCORE ) {
			
		 	if (xMultiplier > 0) {
				 GameOverOSDText[1] = OSDMeshUtils.CreateText("New personal best!\n "+xMultiplier+" Coins!",OSDLayer);
             int xPos = isMac ? 160 : 70;
				
				 GameOverOSDText[1].guiText.anchor =  isMac ? TextAnchor.LowerCenter : GameOverOSDText[1].guiText.anchor;
				 GameOverOSDText[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xPos,255,7));
					
			} else {
				 GameOverOSDText[1] = OSDMeshUtils.CreateText("New personal best!",OSDLayer);
				int xPos = isMac ? 160 : 70;
				 GameOverOSDText[1].guiText.anchor = isMac ? TextAnchor.LowerCenter : GameOverOSDText[1].guiText.anchor;
				 GameOverOSDText[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xPos,260,7));
					
			}
				
		} else if ( iGoodScoreType == (int) EGOOD_SCORE.WEEKLY_SCORE) {
			if (xMultiplier > 0) {
				 GameOverOSDText[1] = OSDMeshUtils.CreateText("New weekly best!\n "+xMultiplier+" Coins!",OSDLayer);
				 int xPos4 = isMac ? 160 : 70;
				 GameOverOSDText[1].guiText.anchor =  isMac ? TextAnchor.LowerCenter : GameOverOSDText[1].guiText.anchor  ;
				 GameOverOSDText[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xPos4 ,255,7));
					
			} else {
				 GameOverOSDText[1] = OSDMeshUtils.CreateText("New weekly best!",OSDLayer);
				int xPos = isMac ? 160 : 70;
				 GameOverOSDText[1].guiText.anchor =  isMac ? TextAnchor.LowerCenter : GameOverOSDText[1].guiText.anchor ;
				 GameOverOSDText[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xPos,260,7));
					
			}
			
		} else { //Score on leader board
			
			if (xMultiplier > 0) {
				 GameOverOSDText[1] = OSDMeshUtils.CreateText("On the Leaderboard!\n  "+xMultiplier+" Coins!",OSDLayer);
            int xPos = isMac ? 160 : 65;
				 GameOverOSDText[1].guiText.anchor =  isMac ? TextAnchor.LowerCenter : GameOverOSDText[1].guiText.anchor;
				 GameOverOSDText[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xPos,255,7));
			} else {
				 GameOverOSDText[1] = OSDMeshUtils.CreateText("On the Leaderboard!",OSDLayer);
            int xPos = isMac ? 160 : 65;
				 GameOverOSDText[1].guiText.anchor = isMac ? TextAnchor.LowerCenter : GameOverOSDText[1].guiText.anchor;
				 GameOverOSDText[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(xPos,260,7));
			}
		} 
				//After setting the position of the score text apply the bonus ...
				if (xMultiplier > 0) {
					// Coins are credited here in Awake, once per overlay. The later choice between
					// restart and quit does not affect the bonus.
					ProfileManager.SetCurrency( ProfileManager.GetCurrency() + xMultiplier );	
				}


				OSDEle.OSD_TextApplyFont(GameOverOSDText[1]);
				GameOverOSDText[1].guiText.material.color = new Color(1.0f,1.0f,1.0f);
				// Off Mac, the score is anchored LowerRight at x 222, so longer numbers extend
				// leftward onto the sticker.
				GameOverOSDText[2] = OSDMeshUtils.CreateText(string.Empty + iScore ,OSDLayer);
				OSDEle.OSD_TextApplyFont(GameOverOSDText[2]);
				
				GameOverOSDText[2].guiText.anchor = isMac ? TextAnchor.LowerCenter : TextAnchor.LowerRight;
				GameOverOSDText[2].go.transform.position =  OSDMeshUtils.FontCoord(new Vector3(isMac ? 160 : 222, isMac ? 207 : 210, 6));
				
				
				scoreStickerEle = OSDMeshUtils.CreateImage(taskMgrScript.headerSticker  ,OSDLayer,TaskManagerScript.uiScaleFactor);
            int imageWidth = (int)(isMac ? OSDEle.OSD_GetMacCenteredPosX(taskMgrScript.headerSticker.width) : 100);
            scoreStickerEle.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(imageWidth,200,5));
				
				Vector2 scale1 = TaskManagerScript.uiScaleFactor *.6f ; 
				scoreTargetEle = OSDMeshUtils.CreateImage(taskMgrScript.buttonHighscores  ,OSDLayer,scale1);
				int highscoreWidth = (int)(isMac ? OSDEle.OSD_GetMacCenteredPosX(taskMgrScript.headerSticker.width)-22 : 58);
            scoreTargetEle.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(highscoreWidth,188,6));
	
	} else {
		// When the score is not good, empty slot 0 is made visible while slot 1 carries the score
		// sentence.
		GameOverOSDText[0].go.SetActive( true );

		
		
		// Slot 2 is filled with an empty text so the three-slot loops in Show and Hide find an
		// element in every index.
		GameOverOSDText[2] = OSDMeshUtils.CreateText(string.Empty  ,OSDLayer);
		OSDEle.OSD_TextApplyFont(GameOverOSDText[2]);
		
		GameOverOSDText[2].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(120,354,5));
		GameOverOSDText[2].go.SetActive( true );
		
		if ( taskMgrScript.GetGameModeArcade() )	
			GameOverOSDText[1] = 
				OSDMeshUtils.CreateText("You got a Score of "+arcadeScript.GetPlayerScore()+"!",OSDLayer);
		
		else if ( taskMgrScript.GetGameModeClassic() )
			GameOverOSDText[1] = 
				OSDMeshUtils.CreateText("You got "+towerSetUpScript.height +" Layers!",OSDLayer);
		
		OSDEle.OSD_TextApplyFont(GameOverOSDText[1]);
		
		
		if ( taskMgrScript.GetGameModeArcade() )
		{
            int xPos = isMac ? 160 : 70;
			GameOverOSDText[1].guiText.anchor =  isMac ? TextAnchor.LowerCenter : GameOverOSDText[1].guiText.anchor  ;	
			GameOverOSDText[1].go.transform.position = 
				OSDMeshUtils.FontCoord(new Vector3(xPos,290,7));
			
		}
		else if ( taskMgrScript.GetGameModeClassic() )
		{
			GameOverOSDText[1].guiText.anchor =  isMac ? TextAnchor.LowerCenter : GameOverOSDText[1].guiText.anchor  ;	
			int classicGameOverX = isMac ? 160 : 80;
			GameOverOSDText[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(classicGameOverX,290,7));
		}
		 
		GameOverOSDText[1].guiText.material.color = new Color(1.0f,1.0f,1.0f);
	}//END IF BGOODSCORE
	}
		
		
		
	// Restart and quit exist only for local modes. They sit lower (y 140 and 138) when the sticker
	// layout is shown and higher (y 220 and 218) otherwise.
	if (! taskMgrScript.GetGameModeOnlineMultiplayer())
	{
		restartImage = TextureUtil.LoadTexture ("PlayAgain");
		Vector2 scale2 = TaskManagerScript.uiScaleFactor ;
		restartEle = OSDMeshUtils.CreateImage (restartImage,OSDLayer,scale2);
		
		quitImage = TextureUtil.LoadTexture ("Quit");
		Vector2 scale1 = TaskManagerScript.uiScaleFactor ;
		quitEle = OSDMeshUtils.CreateImage (quitImage  ,OSDLayer ,scale1 );	
		
		// On Mac, quit sits left of centre by twice its scaled width. For example, a width of 64
		// with both scales at 1 gives 160 - 128 = 32, while restart starts at 160.
		int quitPosX = (int)(isMac ? (160 - quitImage.width * TaskManagerScript.uiScaleFactor.x * TaskManagerScript.resolutionScale.x *2) : 60);
		int restartPosX = isMac ? 160 : 150;
		int quitPosY ;
		int restartPosY;
		if (bGoodScore)
		{
			quitPosY = 140;
			restartPosY = 138;
			quitEle.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(quitPosX,quitPosY,5));
			restartEle.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(restartPosX,restartPosY,5));
		}
		else
		{
			quitPosY = 220;
			restartPosY = 218;
			quitEle.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(quitPosX,quitPosY,5));
			restartEle.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(restartPosX,restartPosY,5));
		}
	}
	
	
			
}



 /// <summary>
 /// Tests the pointer against all three text slots and returns the index of the last one hit, or -1
 /// if none is hit. A later slot overrides an earlier one when they overlap.
 /// </summary>
 public virtual int  CheckTouchText ( Vector3  pos  ) {
	
	int returnVal = -1;
	for( int i=0 ; i<3; i++)
	{
		if(GameOverOSDText[i].guiText.HitTest(pos, OSDCam) )
		returnVal = i ; 
		
	}
	
	return returnVal;	
}

 public virtual void   Update (){
	  
	Vector3 inputPos3 = new Vector3();
	bool bWasTouched = false;
	
	// The touch position is read every frame. It is used only in a frame where touch 0 is
	// released.
	inputPos3 = inpMgr.InpMgr_GetTouchPos(0);
	
	
	//Online multiplayer overrides the 'local game over' behaviour
	//Remove the touch controls on the game; the gameover starts a post gameover state
	//reset only happens when all devices have acknowledged
	if (taskMgrScript.GetGameModeOnlineMultiplayer())
	{
		//Wait for player to touch to set the gameover flag
		if (inpMgr.InpMgr_GetTouchReleased(0))
		{
			// Each release in online mode calls SetGameOver again; this flag only drives the
			// interstitial below.
			onlineMgrScript.SetGameOver();
			bWasTouched = true;
		}
		
		//Wait for online manager routing to complete, retry if error, abort if failed.
		if (onlineMgrScript.GetError() != OnlineMgrErrorCodes.None)
		{
			if (this.onlineFailPostingRetryCount > 0)
			{
				onlineMgrScript.RetryProcessingGame();
				this.onlineFailPostingRetryCount--;
			}
			else
			{
				onlineMgrScript.AbandonProcessingGame();
			}
		}
	}
	//Below is default 'local' game over behaviour
	//Read the touch controls for the game over screen
	else if(inpMgr.InpMgr_GetTouchReleased(0))
	{
		// Restart is tested before quit, so a release over both counts as a restart.
		if (restartEle.guiTexture.HitTest(inputPos3, OSDCam))
		{
			
			// The score is submitted only on restart, only for a good score, and only when the
			// leaderboard has a best name. Quitting submits nothing.
			if (bGoodScore) {
				if (taskMgrScript.GetGameModeArcade()) {
					
					if (ProfileManager.GetBestNameForLeaderboard( EProfileLeaderboard.ARCADE ) != String.Empty) {
						ProfileManager.SubmitScore(EProfileLeaderboard.ARCADE, ProfileManager.GetBestNameForLeaderboard(EProfileLeaderboard.ARCADE), iScore ,fTimeResult);
						
						// The leaderboard-entry stat is logged only for NEW_BEST or FIRST_SCORE.
						// Other good types submit without logging it.
						if(iGoodScoreType == (int)EGOOD_SCORE.NEW_BEST || iGoodScoreType == (int)EGOOD_SCORE.FIRST_SCORE) {
							StatLog.LogStat( EStatItem.GOT_LOCAL_LEADERBOARD_ENTRY, 0);
						}
					}
				
				} else if (taskMgrScript.GetGameModeClassic()) {
					
					if (ProfileManager.GetBestNameForLeaderboard( EProfileLeaderboard.CLASSIC ) != String.Empty) {
						    ProfileManager.SubmitScore(EProfileLeaderboard.CLASSIC, ProfileManager.GetBestNameForLeaderboard( EProfileLeaderboard.CLASSIC ), iScore ,fTimeResult);
						
						if(iGoodScoreType == (int)EGOOD_SCORE.NEW_BEST || iGoodScoreType == (int)EGOOD_SCORE.FIRST_SCORE) {
							StatLog.LogStat( EStatItem.GOT_LOCAL_LEADERBOARD_ENTRY, 0);
						}
					} 
				}
			}
			
			StatLog.LogStat( EStatItem.RESTART_GAME, 0);
			AudioManager.StopSoundEffect(1);
			AudioManager.Play(AudioTag.SOUNDFX,1, 1f,1f,false);
			// ResumeFromGameOver runs before the mode reset, and SetGamePhase_Intro comes last in
			// both branches.
			gameFlow.ResumeFromGameOver();
			 
			if( taskMgrScript.GetGameModeArcade())
			{
				arcadeScript.RestartGame();//  Function called at Arcade_Init but we want to re init game values 
				gameFlow.SetGamePhase_Intro();
				
			}
			else
			{	
			towerSetUpScript.ResetTower();
			GameFlow.gameTimer.Reset();
			gameFlow.SetGamePhase_Intro();
			}
		    bWasTouched = true;
		}
		else if (quitEle.guiTexture.HitTest(inputPos3, OSDCam))
		{
			
			// The game is shut down before rolling back to the EnvironmentOptions stage.
			gameFlow.Jenga_Shutdown();
			taskMgrScript.RollBackToUIStage(UIStage.EnvironmentOptions);
			bWasTouched = true;
		}
	}
	
	
	//Always only do this when there has been a valid touch from player ending the gameover state
	if (bWasTouched)
	{
		AdManager.ShowCachedInterstitial(false);
	}
		
	

}
//Game Over Functions.
 public virtual void   Hide (){
	 int field = 0;
	
	
	 if (taskMgrScript.GetGameModeOnlineMultiplayer())
	 {
		 this.GameOverOSDText[1].go.SetActive( false );
			
		//This has been loaded dynamically, hence the conditional
		if (this.bannerEle != null)
		{
			this.bannerEle.go.SetActive( false );
		}
		
	 	this.OSDEle.OSDPaper_Hide();
	 }
	 else
	 {
		 for(field=0;field<3;field++)
	    GameOverOSDText[field].go.SetActive( false );
	
	 	if (bGoodScore)
	 	{
			scoreStickerEle.go.SetActive( false );
			scoreTargetEle.go.SetActive( false );
	 	}
	
		//This has been loaded dynamically, hence the conditionals
		if (this.bannerEle != null)
		{
			this.bannerEle.go.SetActive( false );
		}
		
		if (this.restartEle != null)
		{
		 	this.restartEle.go.SetActive( false );
		}
		
		if (this.quitEle != null)
		{
		 	this.quitEle.go.SetActive( false );
		}
		
	 	this.OSDEle.OSDPaper_Hide();
	 }
	
	this.enabled = false ;
	
}
 public virtual void   Show (){
	int field = 0 ; 
	float xpos = 0;
	
	// Paper x is 34 on either iPad size, centred on Mac from the paper texture width, and 10 on
	// any other screen.
	if (taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD || taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3) {
				xpos = 34;
	} else if (taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC) {
				xpos = OSDEle.OSD_GetMacCenteredPosX(taskMgrScript.paperTop.width);
	} else  {
				xpos = 10;
	}
       		
	if (taskMgrScript.GetGameModeOnlineMultiplayer())
	{
		this.OSDEle.OSDPaper_Set(new Vector3(xpos,300,3) , EPAPERLENGTH.eONE , false) ; 
        // Online, sound effect 7 plays only for the winner's state. Locally, it plays for a good
        // score, which also gets the two-length paper to fit the sticker.
        if(onlineMgrScript.onlineCurrentState == OnlineMgrState.ResumeWatchGameOver) {
            AudioManager.Play(AudioTag.SOUNDFX,7, 1f,1f,false);
        }
	}
	else
	{
		for(field=0;field<3;field++)	
		{
			this.GameOverOSDText[field].go.SetActive( true );
		}
	
		if (bGoodScore)
		{
			this.OSDEle.OSDPaper_Set(new Vector3(xpos,300,3) , EPAPERLENGTH.eTWO , false) ; 
			AudioManager.Play(AudioTag.SOUNDFX,7, 1f,1f,false);
		}
		else
		{
			this.OSDEle.OSDPaper_Set(new Vector3(xpos,300,3) , EPAPERLENGTH.eONE , false) ; 
		}
	}
	
	// Enabling the component here is what lets Update start handling touches.
	this.enabled = true;	
}
 /// <summary>
 /// Hide deactivates the created elements, the texture references are cleared, and Destroy removes
 /// only this component at the end of the frame.
 /// </summary>
 public virtual void   TurnOff (){
	this.Hide();
	
	
	this.enabled = false ; 
	
	restartImage = null ;
	quitImage = null;
	bannerImage = null ; 
	
 	UnityEngine.Object.Destroy(this);
}
}

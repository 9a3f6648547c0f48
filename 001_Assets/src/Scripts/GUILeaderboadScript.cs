/*
 * Runs the high-score screen. Awake loads textures and builds the visual objects into a scrolling
 * ScreenCollection, Update turns each frame's input into animations and actions, and OnGUI paints
 * the result. A shared ten-slot buttons array links these stages, and each slot has a fixed
 * meaning. Choosing arcade or classic goes through SetViewMode, and choosing a tab goes through
 * SetLeaderboardMode; both reconfigure the Leaderboard object. Leaving the screen takes two
 * phases: QueueNewScreen sets transitioningOut, Update plays shrink animations until every button
 * finishes, and then SetNewScreen tears the screen down and navigates away.
 */
using System;
using UnityEngine;

/**
 * GUILeaderboardScript
 *
 * GUILeaderboardScript
 * 
 * This class handles the graphics and the rendering of the leaderboard menu and renders classic/arcade and global/weekly/local leaderboards
 * dependent on what the user selects.
 */

[Serializable]
public class GUILeaderboadScript : MonoBehaviour
{ 
	public MenuControllerScript parentScript; 
	public TaskManagerScript taskMgrScript;
	public bool showLocalLeaderBoard;
	public bool showOnlineLeaderBoard;
	
	//buttons
	public VerticalScrollList leaderboardList = null;
	/// <summary>
	/// Ordered modes that the arrow buttons step through. currentModeIndex indexes into this array,
	/// and SetupScreen assumes arcade sits at index 0 and classic at index 1.
	/// </summary>
	public LeaderboardViewMode[] modesArray = new LeaderboardViewMode [] {LeaderboardViewMode.VIEW_ARCADE,LeaderboardViewMode.VIEW_CLASSIC};
	public UIPaperObject[] paperBackground;
    public UIHeaderStickerObject headerSticker;
    public Rect headerStickerPosition;
    public float headerStickerRotation;
    /// <summary>
    /// SetupScreen fills all ten slots: 0 back, 1 achievements, 2 previous mode, 3 next mode, 4
    /// classic sticker, 5 arcade sticker, 6 global tab, 7 weekly tab, 8 local tab and 9 Game Center
    /// tab. Update, OnGUI and QueueNewScreen address the buttons by these indices.
    /// </summary>
    public UIButtonObject[] buttons;

	//text
	public UITextureObject highScoreTextTexture;
    public UITextureObject highScoreStickerTexture;
	public UITextObject localButtonText;
	public UITextObject globalButtonText;
	public UITextObject weeklyButtonText_1;
	public UITextObject weeklyButtonText_2;
	public UITextObject gameCentreButtonText_1;
	public UITextObject gameCentreButtonText_2;
	
	//draw params for buttons
	public Rect workingPosition;
	/// <summary>
	/// Rest positions of the back and achievement buttons. Update slides the buttons away from
	/// these positions while the list scrolls and back to them when it stops.
	/// </summary>
	public Rect backButtonPosition;
	public Rect achievementButtonPosition;
	public float scale;
	
	/// <summary>
	/// QueueNewScreen sets this flag. While it is true, Update only plays the exit animation and no
	/// taps are acted on.
	/// </summary>
	public bool transitioningOut;
	/// <summary>
	/// True only when Game Center reported both supported and authenticated during setup. It
	/// decides whether Update may show the Game Center labels.
	/// </summary>
	public bool supportsGameCentre;
	
	/// <summary>
	/// Scrolling container for most visual objects. The back and achievement buttons and the middle
	/// paper tile are kept out of it and are drawn directly in OnGUI.
	/// </summary>
	public ScreenCollection leaderboardScreenCollection;

	public LeaderboardViewMode currentMode;
	/// <summary>
	/// Position of currentMode within modesArray. SetViewMode does not change it, so every caller
	/// must keep it in step with currentMode.
	/// </summary>
	public int currentModeIndex;
	
	public Vector2 slideDestination;
	public float spacing;

	/// <summary>
	/// Decides where to go once the exit animation ends: true navigates back, false opens the
	/// achievements screen.
	/// </summary>
	public bool m_navigateBack;
	
	public UITextureObject leaderboardPaperTop;
	public UITextureObject leaderboardPaperBottom;
	/// <summary>
	/// Template tile that is never added to the collection. OnGUI stamps it repeatedly to fill the
	/// paper behind the list.
	/// </summary>
	public UITextureObject leaderboardPaperMiddle;
	
	public UIHeaderStickerObject leaderboardHeader;
	
	/// <summary>
	/// Separator under the player's rank. It is shown only while the player's rank is above zero.
	/// </summary>
	public UITextureObject blackLine;
	public UITextObject userName;
	public UITextObject userRank;
	public UITextObject userScore;
	public Leaderboard leaderboard;
	public UISideBlocks sideBlocks;

	public Texture2D titleHighscores;
	public Texture2D stickerHighscores;
	public Texture2D enviroLeftButton;
	public Texture2D enviroRightButton;
	public Texture2D stickerClassic;
	public Texture2D stickerArcade;
	public Texture2D buttonAchievements;
	public Texture2D tabSticker;
	public Texture2D stickerPlay;
	public Texture2D boostsWhiteBGBox;
	public Texture2D numberOneTexture;
	public Texture2D numberTwoTexture;
	public Texture2D numberThreeTexture;
	
	/// <summary>
	/// Input snapshot, refreshed from the MenuControllerScript every frame.
	/// </summary>
	public UIInputData uiInput;

	/**
	 * Awake
	 */
	public virtual void Awake()
	{ 
		// SetupScreen reads layout textures from taskMgrScript and input from parentScript, so
		// both lookups must be done before it runs.
		GameObject gameObject = GameObject.Find("ApplicationController");

        if (gameObject)
            taskMgrScript = (TaskManagerScript)gameObject.GetComponent(typeof(TaskManagerScript));
		
		parentScript = (MenuControllerScript)this.GetComponent(typeof(MenuControllerScript));
		showLocalLeaderBoard = false;
		showOnlineLeaderBoard = false;
		
		// The textures must be loaded first, because SetupScreen passes them into the objects it
		// constructs.
		this.LoadUIAssetLeaderboard ();
		this.SetupScreen ();

		// This is cleared only after SetupScreen has read RecentlyGotHighScore to decide whether
		// the achievement button should pulse.
		ProfileManager.ClearRecentlyGotHighScore ();
	}
	
	/**
	 * DisplayLocalLeaderboard
	 */
	public virtual void  DisplayLocalLeaderboard()
	{
	}
	
	/**
	 * DisplayOnlineLeaderboard
	 */
	public virtual void  DisplayOnlineLeaderboard()
	{
	}
	
	/**
	 * Update
	 */
	public virtual void  Update()
	{
		// Input is read once per frame, and the same snapshot goes to the side blocks, the
		// collection, the buttons and the leaderboard.
		uiInput = parentScript.GetUIInputData();

		// SetupScreen may start the achievement button pulsing; the pulse stops as soon as either
		// the high-score timer or the achievement notification timer reaches zero.
		ProfileManager.UpdateNotificationTimers();

		//buttons[1] // achievements 
		if(ProfileManager.GetRecentHighScoreNotificationTime() <= 0 || ProfileManager.GetRecentAchievementNotificationTime() <= 0)
			buttons[1].m_bPulse = false;

		sideBlocks.Update(uiInput);

		if(transitioningOut)
		{
			// Stays true only if every existing button reports its shrink animation complete, so
			// the screen changes on the frame the slowest button finishes.
			bool finishedAnimationOut = true;

			sideBlocks.SetTransistionOut();

			// The tab labels are hidden at once so they do not float over the shrinking tab
			// stickers.
			localButtonText.SetEnabled(false);
			globalButtonText.SetEnabled(false);
			weeklyButtonText_1.SetEnabled(false);
			weeklyButtonText_2.SetEnabled(false);
			gameCentreButtonText_2.SetEnabled(false);
			gameCentreButtonText_1.SetEnabled(false);

			for(int i=0;i<10;i++)
			{
				if(buttons[i] != null)
				{
					buttons[i].Update( uiInput, false );
					buttons[i].PerformShrinkAnimation();
					if(!buttons[i].GetAnimationComplete())
						finishedAnimationOut = false;
				}
			}
						
			if(finishedAnimationOut)
				SetNewScreen();
		}
		else
		{
			leaderboardScreenCollection.Update(uiInput);
			leaderboardScreenCollection.Move(uiInput);
			
			// The player's own row is read on every frame, so it follows type or mode changes made
			// by the taps further down. The labels are written at the end of Update.
			int userRankInt = leaderboard.GetUserRank();
			float userTime = leaderboard.GetUserTime();
		    int userScoreInt = leaderboard.GetUserScore();
		    string userScoreText = Leaderboard.AddCommasToScore(userScoreInt.ToString());
			
			// Classic mode replaces the comma-formatted text entirely: the raw score is shown as
			// the height, followed by the converted time. For example, a score of 57 gives
			// "height:57 time:" followed by the output of ConvertFloatStringToTimeString.
			if(leaderboard.GetLeaderboardGameMode() == LeaderboardGameMode.CLASSIC)
			{
				userScoreText = "height:"+userScoreInt.ToString();
				userScoreText += " time:"+Leaderboard.ConvertFloatStringToTimeString(userTime.ToString());
			}

			// While the list scrolls, the back button slides one width to the left and the
			// achievement button one width to the right of their rest positions. This does not
			// happen on a Mac window wider than the small width. When scrolling stops, both
			// buttons slide back. On the wide Mac window, SetupScreen has already moved the rest
			// positions one width outward, so the else branch holds the buttons there.
			if(leaderboardScreenCollection.GetScrolling() && (taskMgrScript.UIScreenSize != ScreenSize.GAME_SCREEN_MAC || Screen.width == TaskManagerScript.uiSmallWindowWidth))
			{
				slideDestination.x = backButtonPosition.x - backButtonPosition.width;
				slideDestination.y = backButtonPosition.y;

				buttons[0].PerformSlideAnimation(slideDestination);

				slideDestination.x = achievementButtonPosition.x + achievementButtonPosition.width;
				slideDestination.y = achievementButtonPosition.y;					

				buttons[1].PerformSlideAnimation(slideDestination);
			}
			else
			{
				slideDestination.x = backButtonPosition.x;
				slideDestination.y = backButtonPosition.y;

				buttons[0].PerformSlideAnimation(slideDestination);

				slideDestination.x = achievementButtonPosition.x;
				slideDestination.y = achievementButtonPosition.y;


				buttons[1].PerformSlideAnimation(slideDestination);
			}


			
			// Every button receives this frame's scrolling flag and runs its shake animation,
			// which happens only outside the exit transition.
			for(int i=0;i<10;i++)
			{
				if(buttons[i] != null)
				{
					buttons[i].Update( uiInput, leaderboardScreenCollection.GetScrolling() );
					buttons[i].PerformShakeAnimation();
				}
			}
			
			leaderboard.Update( uiInput, leaderboardScreenCollection.GetScrolling() );
			
			// Check runs for hover feedback while the pointer is down or has just been released.
			// Each arrow is checked only when a step in its direction exists.
			if((uiInput.m_released || uiInput.m_touching) && !leaderboardScreenCollection.GetScrolling() )
			{
				//buttons[2]; //mode prev
				if(currentModeIndex > 0)
				{
					buttons[2].Check(uiInput.m_position, uiInput.m_released);
				}
				
				//buttons[3]; //mode next
				if(currentModeIndex < modesArray.Length-1)
				{
					buttons[3].Check(uiInput.m_position, uiInput.m_released);
				}
				
				//arcade & classic
				buttons[5].Check(uiInput.m_position, uiInput.m_released);
				buttons[4].Check(uiInput.m_position, uiInput.m_released);

				//mode buttons
				buttons[8].Check( uiInput.m_position, uiInput.m_released);
				buttons[6].Check( uiInput.m_position, uiInput.m_released);
				buttons[7].Check( uiInput.m_position, uiInput.m_released);
				buttons[9].Check( uiInput.m_position, uiInput.m_released);
				
				//close buttons[ button
				buttons[0].Check(uiInput.m_position, uiInput.m_released);
				buttons[1].Check(uiInput.m_position, uiInput.m_released);
			}
			else
			{
				// Outside a touch, or while the list scrolls, hover state is cleared so that no
				// button stays highlighted.
				buttons[2].m_hoveredOver = false;
				buttons[3].m_hoveredOver = false;
				
				//arcade & classic
				buttons[5].m_hoveredOver = false;
				buttons[4].m_hoveredOver = false;
				
				//mode buttons
				buttons[8].m_hoveredOver = false;
				buttons[6].m_hoveredOver = false;
				buttons[7].m_hoveredOver = false;
				buttons[9].m_hoveredOver = false;
				
				//close buttons[ button
				buttons[0].m_hoveredOver = false;
				buttons[1].m_hoveredOver = false;
			}
			
			// Actions fire only on a release, and never at the end of a scroll drag.
			if(uiInput.m_released && !leaderboardScreenCollection.GetScrolling())
			{
				if(currentModeIndex > 0)
				{
					// Changing the index first and then passing modesArray at that index to
					// SetViewMode keeps currentModeIndex and currentMode in step.
					if(buttons[2].Check (uiInput.m_position, true))
					{
						currentModeIndex-=1;
						SetViewMode( modesArray[currentModeIndex] );
					}
				}
				
				if(currentModeIndex < modesArray.Length-1)
				{
					if(buttons[3].Check (uiInput.m_position, true))
					{
						currentModeIndex+=1;
						SetViewMode( modesArray[currentModeIndex] );
					}
				}
				
				// Only the sticker for the current mode is enabled (see the end of Update).
				// Tapping it switches to the other mode and finds that mode's index by searching
				// modesArray. With the default array, tapping arcade at index 0 finds classic at
				// index 1.
				if(currentMode == LeaderboardViewMode.VIEW_ARCADE)
				{		
					if(buttons[5].Check(uiInput.m_position, true))
					{
						currentModeIndex=0;
						while(currentModeIndex < modesArray.Length)
						{
							if(modesArray[currentModeIndex] == LeaderboardViewMode.VIEW_CLASSIC)
							{
								SetViewMode( LeaderboardViewMode.VIEW_CLASSIC );
								break;
							}
							currentModeIndex+=1;
						}
					}
				}
				else if(currentMode == LeaderboardViewMode.VIEW_CLASSIC)
				{
					if(buttons[4].Check(uiInput.m_position, true))
					{
						currentModeIndex=0;
						while(currentModeIndex < modesArray.Length)
						{
							if(modesArray[currentModeIndex] == LeaderboardViewMode.VIEW_ARCADE)
							{
								SetViewMode( LeaderboardViewMode.VIEW_ARCADE );
								break;
							}
							currentModeIndex+=1;
						}
					}
				}
				
				
				//mode buttons
				if(buttons[8].Check(uiInput.m_position, true))
				{
					SetLeaderboardMode(LeaderboardType.LOCAL);
				}
				
				if(buttons[6].Check(uiInput.m_position, true))
				{
					SetLeaderboardMode(LeaderboardType.GLOBAL);
				}
				
				if(buttons[7].Check(uiInput.m_position, true))
				{
					SetLeaderboardMode(LeaderboardType.WEEKLY);
				}
				
				if(buttons[9].Check(uiInput.m_position, true)) //gamecenter button
				{
					// Arcade opens the native Game Center board with argument 1, and classic opens
					// it with argument 0.
					if(currentMode == LeaderboardViewMode.VIEW_ARCADE)
					{
						GCLibPlugin.GCLib_ShowLeaderboard(1);
					}
					else if(currentMode == LeaderboardViewMode.VIEW_CLASSIC)
					{
						GCLibPlugin.GCLib_ShowLeaderboard(0);
					}
				}

				// Both exits only queue the change. The screen actually switches in a later
				// Update, after the exit animation.
				if(buttons[0].Check (uiInput.m_position, true)) //close buttons[
					QueueNewScreen(true); 
					
				if(buttons[1].Check (uiInput.m_position, true)) // achievement buttons[
					QueueNewScreen(false); 
			}
			else
			{       
				//local notifications sent from the system do not enable the back button
				//to return to the screen, this is a catch which does just that.
				if(Input.GetKeyUp(KeyCode.Escape))
				{
					// Escape is handled only in frames that have no non-scrolling release.
					QueueNewScreen(true);
				}
			}
			
			// Score, rank and separator stay hidden while the rank is zero or below, so an
			// unranked player sees only the name.
			userName.SetTextWithinBounds(leaderboard.GetUserName());
			userScore.SetTextWithinBounds(userScoreText);
			userRank.SetTextWithinBounds( ConvertToOrdinalNumber(userRankInt));
			userScore.SetEnabled(userRankInt > 0);
			userRank.SetEnabled(userRankInt > 0);
			
			blackLine.SetEnabled(userRankInt > 0);
			
			// Each tab label appears once its sticker's animation has completed, so the text shows
			// up together with the finished sticker.
			localButtonText.SetEnabled( buttons[8].GetAnimationComplete());
			globalButtonText.SetEnabled( buttons[6].GetAnimationComplete());
			weeklyButtonText_1.SetEnabled( buttons[7].GetAnimationComplete());
			weeklyButtonText_2.SetEnabled( buttons[7].GetAnimationComplete());
			
			// Without Game Center support, these labels keep the disabled state that SetupScreen
			// gave them.
			if(supportsGameCentre)
			{
				gameCentreButtonText_1.SetEnabled( buttons[9].GetAnimationComplete());
				gameCentreButtonText_2.SetEnabled( buttons[9].GetAnimationComplete());
			}
			
			// The two mode stickers swap visibility with currentMode, and each arrow hides at its
			// end of modesArray. With two modes, index 0 shows only the next arrow and index 1
			// shows only the previous one.
			buttons[5].SetEnabled( (currentMode == LeaderboardViewMode.VIEW_ARCADE));
			buttons[4].SetEnabled( (currentMode == LeaderboardViewMode.VIEW_CLASSIC));
			buttons[2].SetEnabled( (currentModeIndex > 0));
			buttons[3].SetEnabled( currentModeIndex < modesArray.Length-1);
		}
	}
	
	/**
	 *  SetViewMode
	 */
	public virtual void SetViewMode( LeaderboardViewMode viewMode )
	{ 
		// Stores the mode and persists it through the task manager, so the next SetupScreen
		// restores it. Callers must set currentModeIndex themselves.
		currentMode = viewMode;
		
		taskMgrScript.SetLastViewedLeaderboard(currentMode);
		
		// Maps the view mode to the leaderboard's game mode. Any other view value leaves the game
		// mode unchanged.
		if(viewMode == LeaderboardViewMode.VIEW_CLASSIC)
		{
			leaderboard.SetLeaderboardGameMode(LeaderboardGameMode.CLASSIC);
		}
		else if(viewMode == LeaderboardViewMode.VIEW_ARCADE)
		{
			leaderboard.SetLeaderboardGameMode(LeaderboardGameMode.ARCADE);
		}
	}
	
	/**
	 * LoadUIAssetLeaderboard
	 *
	 * Load assets for the UI
	 */
	public virtual void LoadUIAssetLeaderboard()
	{
		// Textures are loaded by resource name. EndScene drops these references so that
		// Resources.UnloadUnusedAssets can free them.
		titleHighscores = TextureUtil.LoadTexture("Button_Hiscores");
		stickerHighscores = TextureUtil.LoadTexture("Sticker_Hiscore");
		enviroLeftButton = TextureUtil.LoadTexture("Large_Left_Arrow");
		enviroRightButton = TextureUtil.LoadTexture("Large_Right_Arrow");
		stickerClassic = TextureUtil.LoadTexture("Sticker_Classic");
		stickerArcade = TextureUtil.LoadTexture("Sticker_Arcade");
		buttonAchievements = TextureUtil.LoadTexture("Button_achievement");
		tabSticker = TextureUtil.LoadTexture("tab_sticker");
		stickerPlay = TextureUtil.LoadTexture("Sticker_Play");
		boostsWhiteBGBox = TextureUtil.LoadTexture("Flashes");
		
		numberOneTexture = TextureUtil.LoadTexture("No_1");
		numberTwoTexture = TextureUtil.LoadTexture("No_2");
		numberThreeTexture = TextureUtil.LoadTexture("No_3");
	}
	
	/**
	 * SetupScreen
	 *
	 * Create Visual objects
	 */
	public virtual void SetupScreen()
	{
		// One pulse size and a random scale of 12 are shared by every button constructor below.
		Vector2 buttonPulseSize = new Vector2(0.1f,0.1f);
		float scaleRandom = 12;
		
		// The initial height of 5.45 screen heights is replaced on each repaint in OnGUI with a
		// height based on the bottom of the list.
		leaderboardScreenCollection = new ScreenCollection(new Rect(0,0,Screen.width,Screen.height*5.45f),33);
		sideBlocks = new UISideBlocks();
		
		//general purpose buttons array
		buttons = new UIButtonObject[10];
		
		//papner background
		paperBackground = new UIPaperObject[2];
		workingPosition.x = 26;
		workingPosition.y = 183;
		
		Rect paperBackgroundPosition;
		paperBackgroundPosition = Controls.CreateRect((int)workingPosition.x,(int)workingPosition.y,taskMgrScript.paperTop);
		paperBackground[0] = new UIPaperObject(paperBackgroundPosition,0,0, taskMgrScript.paperTop,taskMgrScript.paperMiddle,taskMgrScript.paperBottom,true);
		leaderboardScreenCollection.AddItem(paperBackground[0]);
		
		paperBackgroundPosition = Controls.CreateRect(26,440,taskMgrScript.paperTop);
		paperBackground[1] = new UIPaperObject(paperBackgroundPosition,5,0, taskMgrScript.paperTop,taskMgrScript.paperMiddle,taskMgrScript.paperBottom,false);
		leaderboardScreenCollection.AddItem(paperBackground[1]);
		// The lower paper sheet is created disabled. The visible lower paper comes instead from
		// the leaderboardPaper objects built further down.
		paperBackground[1].SetEnabled(false);
		
		Rect highScoreTextPosition;
		highScoreTextPosition = Controls.CreateRect(25,25,stickerHighscores);
		highScoreStickerTexture = new UITextureObject(highScoreTextPosition,stickerHighscores);
		leaderboardScreenCollection.AddItem(highScoreStickerTexture);
		
		//highscores
		highScoreTextPosition = Controls.CreateRect(125,25,titleHighscores);
		highScoreTextTexture = new UITextureObject(highScoreTextPosition,titleHighscores);
		leaderboardScreenCollection.AddItem(highScoreTextTexture);
		
		//-----prev left arrow
		Rect prevArrowPosition;
		prevArrowPosition = Controls.CreateRect(407,61,enviroLeftButton);
		
		//buttons[2] (mode prev) when classic is selected
		buttons[2] = new UIButtonObject(prevArrowPosition,prevArrowPosition,0,string.Empty,TextStyle.WHITE, enviroLeftButton, scaleRandom, 0.1f,  buttonPulseSize);
		leaderboardScreenCollection.AddItem(buttons[2]);
		
		//-----classic
		Rect classicPosition;
		classicPosition = Controls.CreateRect(419,12,stickerClassic);
		
		buttons[4] = new UIButtonObject(classicPosition,classicPosition,0,string.Empty,TextStyle.WHITE, stickerClassic, scaleRandom, 0.22f,  buttonPulseSize);
		leaderboardScreenCollection.AddItem(buttons[4]);
		
		//-----arcade
		Rect arcadePosition ;
		arcadePosition = Controls.CreateRect(459,12,stickerArcade);
		
		buttons[5] = new UIButtonObject(arcadePosition,arcadePosition,0,string.Empty,TextStyle.WHITE, stickerArcade, scaleRandom, 0.22f, buttonPulseSize);
		leaderboardScreenCollection.AddItem(buttons[5]);
		
		//-----next right arrow
		Rect nextArrowPosition;
		nextArrowPosition = Controls.CreateRect(556,61,enviroRightButton);
		
		//buttons[3] (mode next)
		buttons[3] = new UIButtonObject(nextArrowPosition,nextArrowPosition,0,string.Empty,TextStyle.WHITE, enviroRightButton, scaleRandom, 0.18f, buttonPulseSize);
		leaderboardScreenCollection.AddItem(buttons[3]);
		
		//leaderboard header
		headerStickerPosition = Controls.CreateRect(16,410,taskMgrScript.headerSticker);
		headerSticker = new UIHeaderStickerObject(headerStickerPosition,4.4f, taskMgrScript.headerSticker, "Best of the rest");
		headerSticker.SetEnabled(false);
		leaderboardScreenCollection.AddItem(headerSticker);
		
		//close buttons[
		backButtonPosition = Controls.CreateRect(4,865,taskMgrScript.buttonBack);
		// The back and achievement buttons are offset by the task manager's UI offsets and are
		// never added to the collection. They therefore stay fixed while the list scrolls, and
		// OnGUI draws them directly.
		backButtonPosition.y += taskMgrScript.GetUIPositionOffsetY();

        // On a Mac window wider than the small width, the back button rests one width further
        // left, and Update never slides it away from there.
        if (taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC && Screen.width != TaskManagerScript.uiSmallWindowWidth)
				backButtonPosition.x = backButtonPosition.x - backButtonPosition.width;
			
		//buttons[0] close buttons[ 
		buttons[0] = new UIButtonObject(backButtonPosition, backButtonPosition,0,string.Empty,TextStyle.WHITE, taskMgrScript.buttonBack, scaleRandom, 0.423f,  buttonPulseSize);
		buttons[0].MoveTo(new Vector2(backButtonPosition.x, backButtonPosition.y));
		
		//close achievements button
		achievementButtonPosition = Controls.CreateRect(526,808,buttonAchievements);
		// The horizontal offset is applied twice here, while the back button receives only the
		// vertical offset.
		achievementButtonPosition.x += taskMgrScript.GetUIPositionOffsetX() * 2.0f;
		achievementButtonPosition.y += taskMgrScript.GetUIPositionOffsetY();
		
		if(taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC && Screen.width != TaskManagerScript.uiSmallWindowWidth)
			achievementButtonPosition.x += achievementButtonPosition.width;
		
		//buttons[1] achievement buttons[ 
		buttons[1] = new UIButtonObject(achievementButtonPosition, achievementButtonPosition,0,string.Empty,TextStyle.WHITE, buttonAchievements, scaleRandom, 0.423f,  buttonPulseSize);
		buttons[1].MoveTo(new Vector2(achievementButtonPosition.x, achievementButtonPosition.y));
		
		
		// The pulse starts only when a recent high score or achievement still has notification
		// time left. Update stops it once a timer runs out.
		if((ProfileManager.RecentlyGotHighScore() && ProfileManager.GetRecentHighScoreNotificationTime() > 0) ||
			(ProfileManager.RecentlyGotAchievement() && ProfileManager.GetRecentAchievementNotificationTime() > 0))
		{
			buttons[1].m_bPulse = true;
			buttons[1].m_fPulseSize = 0.2f;
			buttons[1].m_fPulseDuration = 0.45f;
		}
		else 
		{
			buttons[1].m_bPulse = false;
		}
		
		//global button
		Rect localButtonPosition;
		localButtonPosition = Controls.CreateRect(103,169,tabSticker);
		
		// buttons[6] is the Global tab despite the local-named rect; Update maps it to
		// LeaderboardType.GLOBAL.
		buttons[6] = new UIButtonObject(localButtonPosition, localButtonPosition,0,string.Empty,TextStyle.WHITE, tabSticker, scaleRandom, 0.223f,  buttonPulseSize);
		buttons[6].m_textObject.SetScale(new Vector2(0.8f,0.8f));
		leaderboardScreenCollection.AddItem(buttons[6]);
		
		Rect localButtonPosition_2;
		localButtonPosition_2 = Controls.CreateRect(103,165,tabSticker);
		globalButtonText = new UITextObject( localButtonPosition_2, "Global", TextStyle.BLACK, false, 0);
		globalButtonText.SetScale(new Vector2(0.8f,0.8f));
		leaderboardScreenCollection.AddItem(globalButtonText);

		//Week
		Rect weekPosition;
		weekPosition = Controls.CreateRect(228,169,tabSticker);
		
		buttons[7] = new UIButtonObject(weekPosition, weekPosition,0,string.Empty,TextStyle.WHITE, tabSticker, scaleRandom, 0.283f,  buttonPulseSize);
		buttons[7].m_textObject.SetScale(new Vector2(0.8f,0.8f));
		leaderboardScreenCollection.AddItem(buttons[7]);
		
		Rect weekPosition_1;
		weekPosition_1 = Controls.CreateRect(228,154,tabSticker);
		
		weeklyButtonText_1 = new UITextObject( weekPosition_1,"This", TextStyle.BLACK, false, 0);
		weeklyButtonText_1.SetScale(new Vector2(0.8f,0.8f));
		
		leaderboardScreenCollection.AddItem(weeklyButtonText_1);
		
		Rect weekPosition_2;
		weekPosition_2 = Controls.CreateRect(228,176,tabSticker);
		
		weeklyButtonText_2 = new UITextObject( weekPosition_2,"Week", TextStyle.BLACK, false, 0);
		weeklyButtonText_2.SetScale(new Vector2(0.8f,0.8f));
		
		leaderboardScreenCollection.AddItem(weeklyButtonText_2);
		
		//Local
		Rect localPosition = Controls.CreateRect(352,169,tabSticker);
		
		buttons[8] = new UIButtonObject(localPosition, localPosition,0,string.Empty,TextStyle.WHITE, tabSticker, scaleRandom,0.3f,  buttonPulseSize);
		leaderboardScreenCollection.AddItem(buttons[8]);
		
		Rect localPosition_2;
		localPosition_2 = Controls.CreateRect(352,165,tabSticker);
		localButtonText = new UITextObject(localPosition_2, "Local", TextStyle.BLACK, false, 0);
		localButtonText.SetScale(new Vector2(0.8f,0.8f));
		leaderboardScreenCollection.AddItem(localButtonText);
		
		//Game Center Buttons[
		Rect gameCentrePosition = new Rect();
		
		gameCentrePosition = Controls.CreateRect(475,169,tabSticker);
		
		buttons[9] = new UIButtonObject(gameCentrePosition, gameCentrePosition,0,string.Empty,TextStyle.WHITE, tabSticker, scaleRandom,0.323f,  buttonPulseSize);
		buttons[9].m_textObject.SetScale(new Vector2(0.8f,0.8f));
		leaderboardScreenCollection.AddItem(buttons[9]);
		
		Rect gameCentrePosition_1;
		gameCentrePosition_1 = Controls.CreateRect(475,154,tabSticker);
		
		gameCentreButtonText_1 = new UITextObject(gameCentrePosition_1,"Game", TextStyle.BLACK, false, 0);
		gameCentreButtonText_1.SetScale(new Vector2(0.8f,0.8f));
		leaderboardScreenCollection.AddItem(gameCentreButtonText_1);
		
		Rect gameCentreButtonText_2_Position;
		gameCentreButtonText_2_Position = Controls.CreateRect(475,176,tabSticker);
		
		gameCentreButtonText_2 = new UITextObject(gameCentreButtonText_2_Position,"Center", TextStyle.BLACK, false, 0);
		gameCentreButtonText_2.SetScale(new Vector2(0.8f,0.8f));
		leaderboardScreenCollection.AddItem(gameCentreButtonText_2);
		 
		
		// IsAuthenticated is queried only when CheckSupported returns 1, and both calls must
		// return 1 for the Game Center button to be enabled.
		bool init = GCLibPlugin.GCLib_CheckSupported() == 1;
		bool auth = init && GCLibPlugin.GCLib_IsAuthenticated() == 1;
		supportsGameCentre = init && auth;
		
		buttons[9].SetEnabled(supportsGameCentre);
		gameCentreButtonText_1.SetEnabled(supportsGameCentre);
		gameCentreButtonText_2.SetEnabled(supportsGameCentre);
		
		// Every tab label starts hidden, including the Game Center labels that were just enabled
		// above. Update shows each one after its sticker has animated in.
		localButtonText.SetEnabled(false);
		globalButtonText.SetEnabled(false);
		weeklyButtonText_1.SetEnabled(false);
		weeklyButtonText_2.SetEnabled(false);
		gameCentreButtonText_2.SetEnabled(false);
		gameCentreButtonText_1.SetEnabled(false);

		//common background
		Rect position = new Rect();
		
		// The top piece uses the middle texture at y 440, and the bottom piece starts one
		// middle-texture height lower. OnGUI later moves the bottom piece under the filled area.
		position = Controls.CreateRect(26,440,taskMgrScript.paperMiddle);
		
		leaderboardPaperTop = new UITextureObject( position, taskMgrScript.paperMiddle);
		
		position = Controls.CreateRect(26,440 + taskMgrScript.paperMiddle.height,taskMgrScript.paperBottom);
		
		leaderboardPaperBottom = new UITextureObject(position, taskMgrScript.paperBottom);
		
		// Only the x position and size of this tile matter, because OnGUI overwrites its y for
		// every stamp.
		position = Controls.CreateRect(26,0,taskMgrScript.paperMiddle);
		
		leaderboardPaperMiddle = new UITextureObject(position, taskMgrScript.paperMiddle);
		
		Rect headerStickerPlaceHolder = Controls.CreateRect(16,415,taskMgrScript.headerSticker);
		
		leaderboardHeader = new UIHeaderStickerObject(headerStickerPlaceHolder,4.4f, taskMgrScript.headerSticker, "Best of the rest");

		//usernames
		//UserName
		position = Controls.CreateRect(26,235,taskMgrScript.paperTop.width,60);
		
		// The player's row stacks the rank at y 235, the name at y 280 and the score at y 320,
		// with the separator line at y 291 between the name and the score.
		userRank = new UITextObject( position, string.Empty, TextStyle.BLACK, false, 0);
		userRank.m_anchor = TextAnchor.MiddleCenter;
		userRank.SetEnabled(false);
		
		position = Controls.CreateRect(66,280,(taskMgrScript.paperTop.width - 80),60);
		
		userName = new UITextObject( position, string.Empty, TextStyle.DROP_SHADOW, false, 0);
		userName.m_anchor = TextAnchor.MiddleCenter;
		
		position = Controls.CreateRect(26,320,taskMgrScript.paperTop.width,60);
		
		userScore = new UITextObject( position, string.Empty, TextStyle.BLACK, false, 0);
		userScore.m_anchor = TextAnchor.MiddleCenter;
		userScore.SetEnabled(false);
		
		position = Controls.CreateRect(68,291,506,4);
		
		// A 506 by 4 strip of the flash texture, tinted black, serves as the separator line.
		blackLine = new UITextureObject( position, boostsWhiteBGBox);
		blackLine.SetColor(Color.black);
		blackLine.SetEnabled(false);
		
		leaderboardScreenCollection.AddItem(leaderboardPaperTop);
		leaderboardScreenCollection.AddItem(leaderboardPaperBottom);
		leaderboardScreenCollection.AddItem(leaderboardHeader);
		leaderboardScreenCollection.AddItem(userName);
		leaderboardScreenCollection.AddItem(userRank);
		leaderboardScreenCollection.AddItem(userScore);
		leaderboardScreenCollection.AddItem(blackLine);

        Rect leaderboardPosition = Controls.CreateRect(0, 500, 300, 600);
		
		LeaderboardType leaderboardType = LeaderboardType.GLOBAL;
		
		LeaderboardGameMode leaderboardGameMode = default(LeaderboardGameMode);
		
		uiInput = parentScript.GetUIInputData();
		// Restores the last viewed mode. The index mapping of 0 for arcade and 1 for classic
		// matches the default order of modesArray. Any other value keeps the default game mode and
		// leaves the index unchanged.
		currentMode = taskMgrScript.GetLastViewedLeaderboard();
		
		if(currentMode == LeaderboardViewMode.VIEW_ARCADE)
		{
			currentModeIndex = 0;
			leaderboardGameMode = LeaderboardGameMode.ARCADE;
		}
		else if(currentMode == LeaderboardViewMode.VIEW_CLASSIC)
		{
			currentModeIndex = 1;
			leaderboardGameMode = LeaderboardGameMode.CLASSIC;
		}
		
		// The leaderboard rectangle is moved left by the platform offset, scaled by the UI scale
		// factor.
		leaderboardPosition.x -= taskMgrScript.GetUIPlatformOffsetX()  * TaskManagerScript.uiScaleFactor.x;
		leaderboard = new Leaderboard( leaderboardPosition, leaderboardGameMode, leaderboardType, numberOneTexture,numberTwoTexture,numberThreeTexture);

		// This call must come after the leaderboard exists, because SetLeaderboardMode forwards
		// the type to it. The screen therefore opens on the Global tab with the Global label in
		// white.
		SetLeaderboardMode(leaderboardType);
		leaderboardScreenCollection.AddItem((UIObject)leaderboard);
		
		// Both flags are reset so that a rebuilt screen starts outside any exit transition.
		transitioningOut = false;
		m_navigateBack = false;
	}

	/**
	 * OnGUI
	 */
	public virtual void OnGUI()
	{
        // Nothing is drawn while an interstitial ad is visible.
        if (ChartboostExample.IsInterstitialVisible())
            return;

		UITextObject.ApplyGUIShift ();
		
		// Drawing runs only for Layout and Repaint, which skips the input events that IMGUI also
		// sends through OnGUI.
		if(Event.current.type.Equals(EventType.Repaint) || Event.current.type.Equals(EventType.Layout))
		{
			// paper fill
			Rect position;

			GUI.skin = taskMgrScript.jengaSkin;
			
			// The paper fill runs from the lower edge of the top paper, or from the visible top of
			// the list if that is lower, down to the visible bottom of the list. Example: paper
			// edge 500, list bottom 820, tile height 100 gives tiles at 500, 600, 700 and 800,
			// with the bottom piece at 900. If the list ends above the edge, no tile is drawn and
			// the bottom piece sits at the edge.
			float boardStart = Mathf.Max(leaderboardPaperTop.m_position.y + leaderboardPaperTop.m_position.height, leaderboard.GetListVisualTopY());

			float boardEnd = Mathf.Max(leaderboardPaperTop.m_position.y + leaderboardPaperTop.m_position.height,leaderboard.GetListVisualBottomY());

			float i;
			for(i = boardStart; i < boardEnd; i += leaderboardPaperMiddle.m_position.height)
			{
				position = leaderboardPaperMiddle.m_position;
				position.y = i;
				leaderboardPaperMiddle.Draw(position);
			}

			leaderboardPaperBottom.m_position.y = i;

			// The scroll extent follows the list: its actual bottom plus 250 scaled units, but
			// never less than the screen height.
			leaderboardScreenCollection.m_position.height = Mathf.Max(leaderboard.GetListActualBottomY() +  250.0f*TaskManagerScript.uiScaleFactor.y, Screen.height);
			// Later GUI calls paint over earlier ones. The paper tiles and side blocks therefore
			// lie under the collection, and the back and achievement buttons sit on top of
			// everything.
			sideBlocks.Draw(TaskManagerScript.uiSmallWindowWidth, taskMgrScript.currentUIStage);
			
			leaderboardScreenCollection.Draw();
			
			buttons[0].Draw(); //close buttons[
			
			buttons[1].Draw(); //achievement buttons[
		}
	}
	
	/**
	 * SetLeaderboardMode
	 *
	 * Recognizes the type of leaderboard being loaded
	 *
	 * @param leaderboardType - weekly, local, or global leaderboard
	 */
	public virtual void SetLeaderboardMode(LeaderboardType leaderboardType )
	{
		// The selected tab's label turns white and the others turn black. The Game Center labels
		// are not restyled.
		localButtonText.SetStyle(leaderboardType == LeaderboardType.LOCAL ? TextStyle.WHITE : TextStyle.BLACK);
		globalButtonText.SetStyle(leaderboardType == LeaderboardType.GLOBAL ? TextStyle.WHITE : TextStyle.BLACK);
		weeklyButtonText_1.SetStyle(leaderboardType == LeaderboardType.WEEKLY ? TextStyle.WHITE : TextStyle.BLACK);
		weeklyButtonText_2.SetStyle(leaderboardType == LeaderboardType.WEEKLY ? TextStyle.WHITE : TextStyle.BLACK);
		
		leaderboard.SetLeaderboardType(leaderboardType);
	}
	
	/**
	 * EndScene
	 */
	public virtual void EndScene()
	{
		// Dropping the texture references before Resources.UnloadUnusedAssets lets Unity free
		// them. Destroy(this) removes only this component, at the end of the frame.
		titleHighscores = null;
		stickerHighscores = null;
		enviroLeftButton = null;
		enviroRightButton = null;
		stickerClassic = null;
		stickerArcade = null;
		buttonAchievements = null;
		tabSticker = null;
		stickerPlay = null;
		numberOneTexture = null;
		numberTwoTexture = null;
		numberThreeTexture = null;
		
		Destroy (this);
		
		Resources.UnloadUnusedAssets();
	}
	
	/**
	 * ConvertToOrdinalNumber
	 *
	 * Appends the ordinal suffix to a whole number, treating 11 to 13 as special cases.
	 * e.g. 11th, 21st, 32nd, 43rd
	 */
	public static string ConvertToOrdinalNumber( int number )
	{
		string rtnString = "";
		
		// True outside the teens: the remainder by 100 is below 10 or above 20. So 11, 12, 13 and
		// 111 take "th", while 21 gives "21st", 102 gives "102nd" and 103 gives "103rd".
		bool treatAsNorthumbrian = ((number % 100 < 10) ||
		                             (number % 100 > 20));

		// A negative number gives a negative remainder and falls to default, so -3 returns "-3"
		// with no suffix, while 0 returns "0th".
		switch ( number % 10 )
		{
		case 0:
			rtnString = "th";
			break;
		case 1:
			if(treatAsNorthumbrian)
				rtnString = "st";
			else
				rtnString = "th";
			break;
		case 2:
			if(treatAsNorthumbrian)
				rtnString = "nd";
			else
				rtnString = "th";
			break;
		case 3:
			if(treatAsNorthumbrian)
				rtnString = "rd";
			else
				rtnString = "th";
			break;
		case 4:
			rtnString = "th";
			break;
		case 5:
			rtnString = "th";
			break;
		case 6:
			rtnString = "th";
			break;
		case 7:
			rtnString = "th";
			break;
		case 8:
			rtnString = "th";
			break;
		case 9:
			rtnString = "th";
			break;
		default:
			rtnString = "";
			break;
		}
		return (number.ToString() + rtnString);
	}
	
	/**
	 * QueueNewScreen
	 */
	public virtual void QueueNewScreen(bool navigateBack)
	{
		// Starts the exit: records the direction and flags every button. Update then runs the
		// shrink animations and calls SetNewScreen once they all finish. A repeated call only
		// overwrites the direction.
		m_navigateBack = navigateBack;
		
		transitioningOut = true;
		
		for(int i=0;i<10;i++)
		{
			if(buttons[i] != null)
			{
				buttons[i].SetTransitioningOut(true);
			}
		}
	}
	
	/**
	 * SetNewScreen
	 */
	public virtual void SetNewScreen()
	{
		// The flag is cleared first so that no more exit frames run. EndScene destroys this
		// component before the parent navigates.
		transitioningOut = false;
		
		if(m_navigateBack)
		{
			EndScene();
			parentScript.NavigateBackUI();
		}
		else
		{
			EndScene();
			parentScript.NavigateToUIStage(UIStage.Achievements);
            // The stat is logged with a value of 0 only on the path to the achievements screen.
            StatLog.LogStat(EStatItem.ACCESSED_ACHIEVEMENTS, 0);
		}
	}
	
	/**
	 * Main
	 */
	public virtual void Main()
	{
	}
}

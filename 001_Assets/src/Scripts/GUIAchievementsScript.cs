/*
 * Runs the achievements menu screen: it loads one texture per achievement, lays out a scrollable
 * screen of paper, title and achievement buttons, and shows a popup with an achievement's title
 * and description when a button is released on. Awake loads the textures before SetupScreen
 * because SetupScreen builds the buttons from achievement_texture. Update moves the scroll,
 * animates the buttons and turns releases and Escape into popup or exit actions, and OnGUI draws
 * the current state. The back button or Escape sets transitioningOut. Once every shrink animation
 * has finished, SetNewScreen releases the textures and returns to the previous menu.
 */
using UnityEngine;

[System.Serializable]
public class GUIAchievementsScript : MonoBehaviour
{
	public MenuControllerScript parentScript;
	public TaskManagerScript taskMgrScript;

	public UIPaperObject paperBackground;
	public UITextureObject popupBackground;
	public UIPaperObject popupPaper;
	public UITextObject popupText;
	
	public UITextureObject achivementTitle;
    public UIButtonObject backButton;
    public UIButtonObject[] achivementButtons;
    public UIButtonObject achivementButtonPopup;
    /// <summary>
    /// One flag per achievement, set only when its progress is above zero; OnGUI draws unacquired
    /// ones as an outline only, and a hidden slot stays false.
    /// </summary>
    public bool[] achivementAcquired;
    
    /// <summary>
    /// Resting place of the back button; while the list scrolls it slides one width to the left of
    /// this point and then returns here.
    /// </summary>
    public Rect backButtonPosition;
    public float scale;
    
    public ScreenCollection achievementScreenCollection;
	public Vector2 slideDestination;
    public bool displayingPopup;
    public bool transitioningOut;
    /// <summary>
    /// Index of the achievement shown in the popup, or -1 while no popup is open; OnGUI reads it
    /// only while displayingPopup is true.
    /// </summary>
    public int selectedIndex;
	
	public UISideBlocks sideBlocks;
	public UIInputData uiInput;
	
	public Texture2D stickerPlay;
	public Texture2D titleAchievements;
	public Texture2D buttonAchievements;
	public Texture2D boostsWhiteBGBox;

	public Texture2D[] achievement_texture;
	public Color outlineColor = Color.gray;
	
	// Use this for initialization
	public virtual void Awake () {
        GameObject levelController;
        
        // find the level data object
		levelController = GameObject.Find ("ApplicationController");
		// If ApplicationController is not found, taskMgrScript keeps its current value, yet
		// SetupScreen, Update and OnGUI all dereference it.
		if (levelController) taskMgrScript = (TaskManagerScript)levelController.GetComponent (typeof(TaskManagerScript));
		
	    parentScript	= (MenuControllerScript)GetComponent (typeof(MenuControllerScript));
	    
	    LoadUIAssetAchievements();
			    
		SetupScreen ();
		
		ProfileManager.ClearRecentlyGotAchievement();
	}
	
	public virtual void Update()
	{
		uiInput = parentScript.GetUIInputData();
		sideBlocks.Update( uiInput );
	
		// Exit branch: each frame every button shrinks, and done stays true only if all of them
		// and the back button report a finished animation, so SetNewScreen runs once, on the first
		// frame they have all finished.
		if (transitioningOut)
		{
			bool done = true;
			sideBlocks.SetTransistionOut();	
			for (int i = 0; i < achivementButtons.Length; i++)
			{
				achivementButtons[i].PerformShrinkAnimation();
				achivementButtons[i].Update(uiInput, achievementScreenCollection.GetScrolling());
				if (!achivementButtons[i].GetAnimationComplete())
					done = false;
			}
			
			backButton.PerformShrinkAnimation();
			backButton.Update(uiInput, achievementScreenCollection.GetScrolling());
			if (!backButton.GetAnimationComplete())
				done = false;
			
			if (done)
				SetNewScreen();
		}
		else
		{
			achievementScreenCollection.Move(uiInput);
			// While the list is scrolling, the back button slides off to the left, hovers are
			// cleared and any popup closes, except on a Mac-sized screen whose width differs from
			// the small window width.
			if (achievementScreenCollection.GetScrolling() && (taskMgrScript.UIScreenSize != ScreenSize.GAME_SCREEN_MAC || Screen.width == TaskManagerScript.uiSmallWindowWidth))
			{
				// For example, a back button at x 4 with width 100 slides to x -96.
				slideDestination.x = backButtonPosition.x - backButtonPosition.width;
				slideDestination.y = backButtonPosition.y;
				backButton.PerformSlideAnimation(slideDestination);
				for (int i = 0; i < achivementButtons.Length; i++)
					achivementButtons[i].m_hoveredOver = false;
				StopDisplayingPopup();
			} else {
				slideDestination.x = backButtonPosition.x;
				slideDestination.y = backButtonPosition.y;
				backButton.PerformSlideAnimation(slideDestination);
			}
			
			backButton.Update( uiInput, achievementScreenCollection.GetScrolling() );
			backButton.PerformShakeAnimation();
			for (int i = 0; i < achivementButtons.Length; i++)
			{
				achivementButtons[i].Update( uiInput, achievementScreenCollection.GetScrolling() );
				achivementButtons[i].PerformShakeAnimation();
			}
			
			// Hover and press states update only while input is active, the list is still and no
			// popup covers the screen; otherwise every achievement hover is cleared.
			if ((uiInput.m_touching || uiInput.m_released) && !achievementScreenCollection.GetScrolling() && !displayingPopup)
			{
				backButton.Check( uiInput.m_position, false );
				for (int i = 0; i < achivementButtons.Length; i++)
					achivementButtons[i].Check(	uiInput.m_position, uiInput.m_released );
			}
			else
			{
				for (int i = 0; i < achivementButtons.Length; i++)
					achivementButtons[i].m_hoveredOver = false;
			}
			// Records whether the popup was open before Escape is handled, so the later Escape
			// branch cannot start an exit on the same frame that Escape only closed the popup.
			bool popupWasShown = displayingPopup;
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				if (!displayingPopup)
				{
					transitioningOut = true;
					for (int i = 0; i < achivementButtons.Length; i++)
						achivementButtons[i].SetTransitioningOut( true );						
					backButton.SetTransitioningOut( true );
					AudioManager.StopSoundEffect(1);
					AudioManager.Play( AudioTag.SOUNDFX, 1, 1, 1, false );
				}
				else
					StopDisplayingPopup();
			}

			// A release on a still list with no popup open opens the popup for each button hit, so
			// with overlaps the highest index wins; a release on the back button starts the exit
			// instead.
			if ( uiInput.m_released && !achievementScreenCollection.GetScrolling() && !displayingPopup )
			{
				for (int i = 0; i < achivementButtons.Length; i++)
				{
					if (achivementButtons[i].Check(uiInput.m_position, true))
						StartDisplayingPopup(i);
				}
				
				if( backButton.Check(uiInput.m_position, true)  )
				{
					transitioningOut = true;
					for (int i = 0; i < achivementButtons.Length; i++) {
					achivementButtons[i].SetTransitioningOut( true );
					}

					backButton.SetTransitioningOut( true );
				}
			}
			else if (uiInput.m_released)
				StopDisplayingPopup();
			
			else if (Input.GetKeyUp(KeyCode.Escape) && !popupWasShown)
			{
				transitioningOut = true;
				for (int i = 0; i < achivementButtons.Length; i++)
					achivementButtons[i].SetTransitioningOut( true );						
				backButton.SetTransitioningOut( true );
			}
		}
	}
	
	public virtual void LoadUIAssetAchievements( )
	{
		string sResourceName;
		
	    stickerPlay 	    = TextureUtil.LoadTexture("Sticker_Play");
		titleAchievements   = TextureUtil.LoadTexture("Title_achievements");
		buttonAchievements  = TextureUtil.LoadTexture("Button_achievement");
		boostsWhiteBGBox	= TextureUtil.LoadTexture("Flashes");
		
		
		sResourceName			= null;
		achievement_texture		= new Texture2D[ (int)EProfileAchievement.NUM_ACHIEVEMENTS ];
		
		for ( int i = 0; i < (int)EProfileAchievement.NUM_ACHIEVEMENTS; i++ )
		{
			sResourceName			= ProfileManager.GetAchievementResourceName( (EProfileAchievement)i );
			achievement_texture[i]	= TextureUtil.LoadTexture(sResourceName);
		}
	}

	public virtual void SetupScreen ()
	{
		int numIcons;
        GameObject levelController;
        
        // find the level data object
		levelController = GameObject.Find ("ApplicationController");
		if (levelController) taskMgrScript = (TaskManagerScript)levelController.GetComponent (typeof(TaskManagerScript));
		
	    parentScript	= (MenuControllerScript)GetComponent (typeof(MenuControllerScript));

		float buttonScale = 0.1f;
		float buttonMargin = 12;
		
		sideBlocks = new UISideBlocks();
		
		// The scroll area is 1.9 screen heights tall, and its item count is the number of
		// achievements plus three.
		achievementScreenCollection = new ScreenCollection( new Rect( 0, 0, Screen.width, Screen.height * 1.9f), (int)EProfileAchievement.NUM_ACHIEVEMENTS + 3  /* paper, title, back button */);
		
		// Create paper
		Rect paperRect = Controls.CreateRect(26, 153, taskMgrScript.paperTop);
		paperBackground = new UIPaperObject(paperRect, 8, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle,
			taskMgrScript.paperBottom, true);
		achievementScreenCollection.AddItem(paperBackground);
		
		// Create achievement popup box
		Rect popupPaperRect = Controls.CreateRect(320 - taskMgrScript.paperTop.width/2, 250, taskMgrScript.paperTop);
		popupPaper = new UIPaperObject(popupPaperRect, 1, 4.4f, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		
		// Create screen darkening background
		popupBackground = new UITextureObject(new Rect(0, 0, Screen.width, Screen.height), boostsWhiteBGBox);
		popupBackground.m_position = new Rect(0, 0, Screen.width, Screen.height);
		
		Rect popupTextRect = new Rect();
		popupTextRect.x = Screen.width/2f - taskMgrScript.paperTop.width/2f * TaskManagerScript.uiScaleFactor.x;
		popupTextRect.y =  popupPaper.m_position.y + 200*TaskManagerScript.uiScaleFactor.y;
		popupTextRect.width = taskMgrScript.paperTop.width*TaskManagerScript.uiScaleFactor.x;
		popupTextRect.height = taskMgrScript.paperTop.height*TaskManagerScript.uiScaleFactor.y;
		popupText = new UITextObject(popupTextRect, "", TextStyle.DROP_SHADOW, false, 0);
				
		// Create the achievements title			
		Rect titleRect = Controls.CreateRect(12, 10, titleAchievements);
		achivementTitle = new UITextureObject(titleRect, titleAchievements);
		achivementTitle.m_position = titleRect;
		achievementScreenCollection.AddItem(achivementTitle);
		
		// Shrink the back button to fit with the other access buttons
		backButtonPosition	= Controls.CreateRect( 4, 865, taskMgrScript.buttonBack );
		backButton 			= new UIButtonObject ( backButtonPosition, backButtonPosition , 0,
			 "", TextStyle.WHITE, taskMgrScript.buttonBack, buttonMargin, 0.423f, new Vector2(buttonScale, buttonScale) );
		backButton.MoveTo(new Vector2(backButtonPosition.x, backButtonPosition.y));

		
		// Create the achievement buttons
		int x = 0;
		int y = 0;
		numIcons = (int)EProfileAchievement.NUM_ACHIEVEMENTS;
		
		achivementButtons = new UIButtonObject[ numIcons ];
		achivementAcquired = new bool[ numIcons ];
		
		for( int i = 0; i < numIcons; i++ )
		{
			// With Facebook disabled the TWEET slot gets an empty button that is neither laid out
			// nor added to the scroll area; it does not advance x, so the grid leaves no gap.
			if( taskMgrScript.disableFacebook && i == (int)EProfileAchievement.TWEET )
			{
				achivementButtons[i] = new UIButtonObject();	// hidden: a disabled button, so the Update loops over all slots run
				continue;
			}
			
			if ( ProfileManager.GetAchievementProgress((EProfileAchievement)i) > 0)
				achivementAcquired[i] = true;
			else
				achivementAcquired[i] = false;
				
			// Grid of three columns 174 apart and rows 141 apart: the fifth laid-out button (x 1,
			// y 1) lands at (254, 373).
			Rect achivementButtonRect	= Controls.CreateRect(80 + x*174, 232 + y*141, achievement_texture[i]);
			achivementButtons[i]			= new UIButtonObject ( achivementButtonRect, achivementButtonRect, 0, "", TextStyle.WHITE,
				achievement_texture[i], buttonMargin, i*0.09f, new Vector2( buttonScale, buttonScale ) );
				
			achievementScreenCollection.AddItem(achivementButtons[i]);
			x++;
			if (x >= 3)
			{
				x = 0;
				y++;
			}
		}
		
		// The popup button starts with the first achievement texture at full scale; OnGUI swaps in
		// the selected achievement's texture before each popup draw.
		Rect achivementButtonRectPopup		= Controls.CreateRect(254, 373, achievement_texture[0]);
		achivementButtonPopup					= new UIButtonObject ( achivementButtonRectPopup, achivementButtonRectPopup, 0, "", TextStyle.WHITE,
			achievement_texture[0], buttonMargin, 0.00f , new Vector2( 1, 1 ) );
			
		uiInput					= parentScript.GetUIInputData();
		
		// Starts with the popup closed, selectedIndex at -1 and no exit pending, also when
		// SetupScreen is called again.
		StopDisplayingPopup();
		transitioningOut = false;
	}
	
	public virtual void OnGUI()
	{
		
		// Nothing is drawn while a Chartboost interstitial is on screen.
		if (ChartboostExample.IsInterstitialVisible())
			return;
	
		UITextObject.ApplyGUIShift();
		
		// Drawing happens only for Layout and Repaint events, not for input events.
		if( Event.current.type.Equals(EventType.Repaint) || Event.current.type.Equals(EventType.Layout))
		{
			Rect popupTextRect;
			
    		GUI.skin = taskMgrScript.jengaSkin;
			sideBlocks.Draw( TaskManagerScript.uiSmallWindowWidth, taskMgrScript.currentUIStage );	
        	achivementTitle.Draw();
			paperBackground.Draw();
			
			// Replaces the gray default every frame, so the inspector value of outlineColor has no
			// effect on drawing.
			outlineColor = new Color(145/255.0f, 135/255.0f, 119/255.0f, 1.0f);
			
			// Draw the achievement buttons
			for (int i = 0; i < achivementButtons.Length; i++) {
			// Skips the hidden TWEET slot, which has no laid-out button.
			if( taskMgrScript.disableFacebook && i == (int)EProfileAchievement.TWEET )
			{
				continue;
			}
			
                if ( achivementAcquired[i])
                    achivementButtons[i].Draw();
                else
                    achivementButtons[i].DrawTextureOutline(outlineColor);
			}
				
			// Draw the back button
			backButton.Draw();
					
			if (displayingPopup)
			{
				// Get screen darkening background
				Color tempColor = new Color(0, 0, 0, 0.35f );
				
				// Draw background
				popupBackground.Draw(tempColor);
				
				// Draw paper box
				popupPaper.Draw();
							
				// Set the position of the pop up information
				popupTextRect = Controls.CreateRect( 26, 300, taskMgrScript.paperTop.width, 60 );
				popupText.SetPosition( popupTextRect );							
				popupText.m_style = TextStyle.DROP_SHADOW;
				popupText.m_text = ProfileManager.GetAchievementTitle( (EProfileAchievement)selectedIndex, false );
				popupText.Draw();
				
				// Draw the larger version of the achievement button
				achivementButtonPopup.m_textureObject.m_texture = achivementButtons[selectedIndex].m_textureObject.m_texture;
				if ( achivementAcquired[selectedIndex] )
					achivementButtonPopup.Draw();
				else
					achivementButtonPopup.DrawTextureOutline(outlineColor);
				
				// Set the position of the achievement description
				popupTextRect = Controls.CreateRect( 56, 450, taskMgrScript.paperTop.width-60,  200);
				popupText.SetPosition( popupTextRect );
				popupText.m_style = TextStyle.BLACK;
				// The description text depends on whether the achievement has been acquired.
				popupText.m_text = ProfileManager.GetAchievementDescription((EProfileAchievement)selectedIndex,achivementAcquired[selectedIndex]);
				
				// Draw the text
				popupText.Draw();
			}
		}
	}
	
	public virtual void StartDisplayingPopup(int index)
	{
		selectedIndex = index;
		displayingPopup = true;
		popupBackground.SetEnabled(true);
		popupText.SetEnabled(true);
		popupPaper.SetEnabled(true);
	}
	
	public virtual void StopDisplayingPopup()
	{
		// Reset to -1 so no stale index is left once the popup is closed.
		selectedIndex = -1;
		displayingPopup = false;
		popupBackground.SetEnabled(false);
		popupText.SetEnabled(false);
		popupPaper.SetEnabled(false);
	}
	
	public virtual void EndScene ()
	{
	    stickerPlay	    	= null;
		titleAchievements   = null;
		buttonAchievements  = null;
	    
	    achievement_texture = null;

		// Unity defers Destroy until the end of the frame, so NavigateBackUI in SetNewScreen still
		// runs after this; UnloadUnusedAssets can then free the textures whose references were
		// cleared above.
		Destroy( this );
		Resources.UnloadUnusedAssets();
	}
	
	public virtual void SetNewScreen()
	{
		// Cleared before teardown so the exit branch in Update cannot call this a second time.
		transitioningOut = false;
		EndScene();
		parentScript.NavigateBackUI();
	}
}

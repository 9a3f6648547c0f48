/*
 * Shows achievement and level-up notices as paper sheets that slide up from the bottom of the
 * screen, one at a time in creation order. CreateNew handles profile achievements and
 * CreateNewCustom handles the environment unlock and rank level-up. Each builds a popup on its own
 * GameObject, loads its image and text style, and gives it the next queue number from the shared
 * add counter. Update advances the timer only for the popup whose number matches the shared show
 * counter; when its time runs out it destroys itself and bumps that counter so the next one
 * starts. OnGUI draws through Display unless the popup is manual, in which case Display must be
 * called by other code.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementPopup : MonoBehaviour
{
    
           /// <summary>
           /// Next queue number to hand out; each created popup takes the current value and then
           /// increments it, shared across all popups.
           /// </summary>
           [NonSerialized]
           
           static int iAPAddIndex;
           /// <summary>
           /// Queue number of the popup allowed to tick and draw; only the expiring popup advances
           /// it, so popups show strictly in the order they were created.
           /// </summary>
           [NonSerialized]
           
           static int iAPShowIndex;
        
            /// <summary>
            /// Seconds the popup stays up, slides included; LoadResources raises it to 5 for the
            /// custom level-up popup.
            /// </summary>
            public float fAPMaxDisplayTime = 3f;
            /// <summary>
            /// Seconds for each slide; with the default 3s total this leaves 2s fully shown.
            /// </summary>
            public float fAPTransTime = 0.5f;

            public int iAPID;
            public float fAPDisplayTimer;
            /// <summary>
            /// Phase of the level-up pulse, cycling from 0 up to 1 while fully shown.
            /// </summary>
            public float fAPEffectTimer;

            public Texture2D pAPImage;

            public bool bAPIsCustom;
            /// <summary>
            /// When set, OnGUI does not draw and Display must be invoked elsewhere, though Update
            /// still expires the popup on time.
            /// </summary>
            public bool bManualCall;

            public GUIStyle pAPTextStyle;

            public int iAPShowID;

            public string sAPText = string.Empty;

                      public virtual void  SetID ( int id ) { iAPID = id;}
                      public virtual int  GetID (  ) { return iAPID;}

                      public virtual void  SetCustom ( bool isCustom ) { bAPIsCustom = isCustom;}
                      public virtual bool  IsCustom (  ) { return bAPIsCustom;}

                      public virtual void  SetManualCall ( bool isManual ) { bManualCall = isManual;}
                      public virtual bool  IsManualCall (  ) { return bManualCall;}

                      public virtual void  SetText ( string sText ) { sAPText = sText ;}

                      public virtual void  SetShowID ( int id ) { iAPShowID = id;}

                      /// <summary>
                      /// Resets both timers, picks the image and builds the text style. Custom id 0
                      /// uses the environment image, custom id 1 the level-up image with a 5s
                      /// lifetime, and any other custom id gets no image; non-custom ids ask
                      /// ProfileManager for the resource name. Needs a GameObject named
                      /// ApplicationController carrying TaskManagerScript.
                      /// </summary>
                      public virtual void  LoadResources (  ) 
                      {
                      	bool bOk = true;
                      	string sAchievementImage = null;
                      	
                      	TaskManagerScript pTaskManagerScript = null;
                      	GameObject pApplicationControllerObject = null;
                      	
                      	bool bSmall = false;

                      	pApplicationControllerObject = GameObject.Find("ApplicationController");
                      	pTaskManagerScript = (TaskManagerScript)pApplicationControllerObject.GetComponent(typeof(TaskManagerScript));
                      	
                      	fAPDisplayTimer = 0;
                      	fAPEffectTimer = 0;
                      	
                      	if (bAPIsCustom == bOk)
                      	{
                      		switch (iAPID)
                      		{
                      			case 0:
                      				sAchievementImage = "EnviroB_image";
                      				break;
                      			case 1:
                      				sAchievementImage = "XPLevelUp";
                      				fAPMaxDisplayTime = 5f;
                      				break;
                      		}
                      	}
                      	else
                      		sAchievementImage = ProfileManager.GetAchievementResourceName((EProfileAchievement)iAPID);
                      		
                      	if (sAchievementImage != null)
                      		pAPImage = TextureUtil.LoadTexture(sAchievementImage);
                      	else
                      		pAPImage = null;
                      		
                      	pAPTextStyle = new GUIStyle();
                      	pAPTextStyle.normal.background = null;
                      	pAPTextStyle.normal.textColor = Color.black;
                      	
                      	// bSmall is never set, so the regular UIFont is used.
                      	pAPTextStyle.font = ( bSmall ) ? pTaskManagerScript.UIFontSmall : pTaskManagerScript.UIFont;
                      	
                      	pAPTextStyle.alignment = TextAnchor.MiddleCenter;
                      	pAPTextStyle.wordWrap = true;
                      }

                      /// <summary>
                      /// The passed style is left with a white text colour after this call, since
                      /// the colour is changed on the style itself.
                      /// </summary>
                      public virtual void  DropShadowLabel ( Rect position , string text , GUIStyle style ) 
                      {
                      	// Apply a dark drop shadow
                      	position.x += 1;
                      	position.y += 1;
                      	style.normal.textColor = Color.black;
                      	GUI.Label(position, text, style);
                      
                      	// Apply a white highlight at the original position
                      	position.x -= 1;
                      	position.y -= 1;
                      	style.normal.textColor = Color.white;
                      	GUI.Label(position, text, style);
                      }

                      public virtual void  Awake (  ) { fAPDisplayTimer = 0;}

                      /// <summary>
                      /// Only the popup at the head of the queue ticks, so popups waiting behind it
                      /// keep their timers at zero.
                      /// </summary>
                      public virtual void  Update (  ) 
                      {
                      	if (iAPShowID == iAPShowIndex)
                      	{
                      		TaskManagerScript pTaskManagerScript = null;
                      		GameObject pApplicationControllerObject = null;
                      
                      		pApplicationControllerObject = GameObject.Find("ApplicationController");
                      		pTaskManagerScript = (TaskManagerScript)pApplicationControllerObject.GetComponent(typeof(TaskManagerScript));
                      		
                      		// At 60 fps (about 0.0167 per frame) the clamp has no effect, while a
                      		// 2-second hitch counts as only 0.05.
                      		fAPDisplayTimer += Mathf.Min(pTaskManagerScript.RealTimerDelta(), 0.05f); // MAX ~ 0.05 to avoid this timer being 'skipped' when a level loads!
                      		
                      		// Expiry drops the texture and style, destroys the object and moves
                      		// the show counter on, so the next queued popup starts ticking on its
                      		// next Update.
                      		if (fAPDisplayTimer >= fAPMaxDisplayTime)
                      		{
                      			pAPImage = null;
                      			pAPTextStyle = null;
                      			
                      			GameObject.DestroyObject(this.gameObject);
                      			
                      			iAPShowIndex = iAPShowIndex + 1;
                      		}
                      	}
                      }

                      /// <summary>
                      /// Nothing is drawn while the interstitial reported by ChartboostExample is
                      /// visible, but Update keeps the timer running, so a popup can expire unseen.
                      /// </summary>
                      public virtual void  OnGUI (  ) 
                      {
                        
                       if(ChartboostExample.IsInterstitialVisible()){return;}
                      	
                      	UITextObject.ApplyGUIShift();

                      	if (IsManualCall() == false)
                      		Display();
                      }

                      public virtual void  Display (  ) 
                      {
                      	bool bOk = true;
                      
                      	// Drawing only on Repaint stops layout and input events from drawing the
                      	// textures again and from advancing the level-up pulse timer extra times
                      	// per frame.
                      	if (Event.current.type.Equals(EventType.Repaint) && iAPShowID == iAPShowIndex)
                      	{
                      		float fImageAspectRatio = 0f;
                      		float fImageInverseAspectRatio = 0f;
                      	
                      		float fTexWidth;
                      		float fTexHeight;
                      		float fTransition;
                      		
                      		TaskManagerScript pTaskManagerScript = null;
                      		GameObject pApplicationControllerObject = null;
                      		
                      		float fLeft;
                      		float fBottom;
                      		float fTop;
                      		float fBoardHeight;
                      		float fBoardWidth;
                      		
                      		Rect cRect = new Rect();
                      		
                      		int iState;
                      		
                      		pApplicationControllerObject = GameObject.Find("ApplicationController");
                      		pTaskManagerScript = (TaskManagerScript)pApplicationControllerObject.GetComponent(typeof(TaskManagerScript));
                      		
                      		GUI.skin = pTaskManagerScript.jengaSkin;

                      		// Board is a sixth of the UI height and five sixths of its width,
                      		// centred horizontally; e.g. a 960x600 UI gives an 800x100 board at
                      		// left 80.
                      		fBoardHeight = (pTaskManagerScript.UIHeight / 6);                      		
                      		fBoardWidth = ((pTaskManagerScript.UIWidth / 6) * 5);

                      		// This calculates up to 3 separate states (0 - 2 [0.5s -> showing -> 0.5s]) in which we can be showing the achievement so we know what stage it's got to!
                      		if (fAPDisplayTimer < fAPTransTime)
                      		{
                      			fTransition = fAPDisplayTimer / fAPTransTime;
                      			iState = 0;
                      		}
                      		else if (fAPDisplayTimer >= (fAPMaxDisplayTime - fAPTransTime))
                      		{
                      			// Example with 3s total and 0.5s slides: timer 0.25 gives 0.5 in
                      			// state 0, 1.5 gives 1 in state 1, 2.75 gives 1 - 0.25/0.5 = 0.5
                      			// in state 2.
                      			fTransition = 1f - ((fAPDisplayTimer - (fAPMaxDisplayTime - fAPTransTime)) / fAPTransTime);
                      			iState = 2;
                      		}
                      		else
                      		{
                      			fTransition = 1f;
                      			iState = 1;
                      		}
                      		
                      		fTop = pTaskManagerScript.UIHeight;
                      		fBottom = fBoardHeight;
                      		
                      		fLeft = (pTaskManagerScript.UIWidth - fBoardWidth) / 2;
                      		
                      		// The board slides from just below the screen bottom up to sit flush
                      		// on it; with UIHeight 600, a 100 board and transition 0.5, the top is
                      		// at 550.
                      		fTop = fTop - (fBottom * fTransition);

                      		cRect.x = fLeft;
                      		cRect.y = fTop;
                      		cRect.width = fBoardWidth;
                      		// The top paper strip takes a quarter of the board height, and the
                      		// middle piece below it takes the remaining three quarters.
                      		cRect.height = (fBoardHeight / 4);
                      		
                      		// Now we lay the 'Sheet' down (TOP)

                      		Graphics.DrawTexture(cRect, pTaskManagerScript.paperTop);
                      		
                      		cRect.x = fLeft;
                      		cRect.y = (fTop + ((fBoardHeight/ 4)));
                      		cRect.width = fBoardWidth;
                      		cRect.height = ((fBoardHeight / 4) * 3);
                      		
                      		// Now we lay the 'Sheet' down (MIDDLE)
                      		
                      		Graphics.DrawTexture(cRect, pTaskManagerScript.paperMiddle);
                      
                      		// Now we lay the Image down
                      		if (bAPIsCustom == bOk)
                      		{
                      			switch (iAPID)
                      			{
                      				case 0:
                      					// Environment image is board width / 4.75 wide and 0.66 as
                      					// tall, inset by board/14 and centred vertically on the
                      					// board.
                      					cRect.width = (fBoardWidth / 4.75f);
                      					cRect.height = (cRect.width * 0.66f);
                      					
                      					cRect.x = fLeft + ((fBoardWidth / 14));
                      					cRect.y = fTop + ((fBoardHeight - cRect.height) / 2);
                      					break;
                      				case 1:
                      					fImageAspectRatio = (float)(pAPImage.width) / (float)(pAPImage.height );
                      					fImageInverseAspectRatio = (float)(pAPImage.height) / (float)(pAPImage.width );

                      					// The pulse only runs while fully shown, at twice real
                      					// time, wrapping at 1 so one cycle lasts half a second.
                      					if (iState == 1)
                      					{
                      						fAPEffectTimer += Mathf.Min(pTaskManagerScript.RealTimerDelta(), 0.05f) * 2f; // MAX ~ 0.05 to avoid this timer being 'skipped' when a level loads!
                      						if (fAPEffectTimer >= 1f)
                      							fAPEffectTimer -= 1;
                      					}

                      					// Grows with the slide-in but keeps full size while
                      					// sliding out; at 1.3 times board width the banner
                      					// overhangs both sides of the board.
                      					if (iState == 0 || iState == 1)
                      						cRect.width = (fBoardWidth * 1.3f * fTransition);
                      					else
                      						cRect.width = (fBoardWidth * 1.3f);
                      						
                      					// Triangle pulse adds up to 14 pixels: phase 0.25 adds 7,
                      					// 0.5 adds 14, 0.75 adds 7 again.
                      					if (fAPEffectTimer < 0.5f)
                      						cRect.width += (fAPEffectTimer * 28);
                      					else
                      						cRect.width += ((0.5f - (fAPEffectTimer - 0.5f)) * 28);
                      						
                      					// Height follows the image's own aspect ratio; x centres
                      					// the wider banner over the board, and y lifts it above
                      					// the board top by up to 60% of its height.
                      					cRect.height = (cRect.width * fImageInverseAspectRatio);


                      					cRect.x = fLeft - ((cRect.width - fBoardWidth)/2);
                      					cRect.y = (fTop - (fTransition * cRect.height * 0.6f));
                      					break;
                      			}
                      		}
                      		else
                      		{
                      			// On the Mac game screen at any width other than the small window
                      			// width, the icon is sized from board height (80%), otherwise from
                      			// board width; it is square in both cases.
                      			if (pTaskManagerScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC
						                && Screen.width != TaskManagerScript.uiSmallWindowWidth)
                      			{
                      				cRect.width = ((fBoardHeight) * 0.8f);
                      				cRect.height = ((fBoardHeight) * 0.8f);
                      			}
                      			else
                      			{
                      				cRect.width = (fBoardWidth / 4.75f);
                      				cRect.height = (fBoardWidth / 4.75f);
                      			}
                      				
                      			cRect.x = fLeft + ((fBoardWidth / 14));
                      			cRect.y = fTop + ((fBoardHeight - cRect.height) / 2);
                      		}
                      		
                      		// Custom ids other than 0 and 1 load no image, so nothing is drawn
                      		// here for them.
                      		if (pAPImage != null)
                      			Graphics.DrawTexture(cRect, pAPImage);
                      	
                      		// Now we lay the Text down
                      		if (bAPIsCustom == bOk)
                      		{
                      			switch (iAPID)
                      			{
                      				case 0:
                      					// Text fills the board to the right of the image, with a
                      					// board/20 gap after the image and board/20 margins on the
                      					// right and bottom.
                      					cRect.x = cRect.x + (cRect.width) + (fBoardWidth / 20);
                      					cRect.y = fTop;
                      					cRect.width = (fLeft + fBoardWidth) - cRect.x - (fBoardWidth / 20);
                      					cRect.height = (fTop + fBoardHeight) - cRect.y - (fBoardWidth / 20);
                      					
                      					DropShadowLabel(cRect, sAPText, pAPTextStyle);
                      					break;
                      				case 1:
                      					// Level-up text spans the full board width, from 30% to
                      					// 90% of the board height.
                      					cRect.x = fLeft;
                      					cRect.y = fTop + (fBoardHeight * 0.3f);
                      					cRect.width = fBoardWidth;
                      					cRect.height = fBoardHeight * 0.6f;
                      					
                      					DropShadowLabel(cRect, sAPText, pAPTextStyle);
                      					break;
                      			}
                      		}
                      		else
                      		{
                      			cRect.x = cRect.x + (cRect.width) + (fBoardWidth / 20);
                      			cRect.y = fTop;
                      			cRect.width = (fLeft + fBoardWidth) - cRect.x - (fBoardWidth / 20);
                      			cRect.height = (fTop + fBoardHeight) - cRect.y - (fBoardWidth / 20);
                      				
                      			DropShadowLabel(cRect, sAPText, pAPTextStyle);
                      		}
                      	}   	
                      }

                      /// <summary>
                      /// Creates a queued popup for a profile achievement. It logs the stat, plays
                      /// the achievement sound, flags a recent achievement and sets the achievement
                      /// title as text; the show number is taken before the add counter increments.
                      /// </summary>
                      public static  AchievementPopup CreateNew ( int id ) 
                      {
                      	GameObject pAPObject = new GameObject();
                      	AchievementPopup pAP = (AchievementPopup)pAPObject.AddComponent(typeof(AchievementPopup));
                      	
                      	// Kept across scene loads so a popup queued before a level change still
                      	// gets its turn; the clamped timers cover the load hitch.
                      	GameObject.DontDestroyOnLoad(pAP);
                      	
                      	pAP.SetID(id);
                      	pAP.SetCustom(false);
                      	pAP.SetManualCall(false);
                      	pAP.LoadResources();
                      	
                      	pAP.SetShowID(iAPAddIndex);
                      	pAPObject.active = true;
                      	
                      	iAPAddIndex += 1;
                      	
                      	StatLog.LogStat(EStatItem.GOT_ACHIEVEMENT, id);
                      	
                      	AudioManager.Play(AudioTag.SOUNDFX, (int)ESoundEffects.ACHIEVEMENT, 1f, 1f, false);
                      	
                      	ProfileManager.SetRecentlyGotAchievement(true);
                      	
                      	pAP.SetText(ProfileManager.GetAchievementTitle((EProfileAchievement)id, false));
                      	
                      	return pAP;
                      }

                      /// <summary>
                      /// Creates a queued custom popup: id 0 announces an environment unlock and id
                      /// 1 a rank level-up read from OnlineMultiplayerManagerScript, while other
                      /// ids get no text or sound. Id 1 is manual, so its Display call must come
                      /// from outside OnGUI.
                      /// </summary>
                      public static  AchievementPopup CreateNewCustom ( int id ) 
                      {
                      	GameObject pAPObject = new GameObject("AchievementPopupObj");
                      	AchievementPopup pAP = (AchievementPopup)pAPObject.AddComponent(typeof(AchievementPopup));
                      	
                      	GameObject.DontDestroyOnLoad(pAP);
                      	
                      	pAP.SetID(id);
                      	pAP.SetCustom(true);
                      	
                      	if (id == 1)
                      		pAP.SetManualCall(true);
                      	else
                      		pAP.SetManualCall(false);
                      		
                      	pAP.LoadResources();
                      	
                      	pAP.SetShowID(iAPAddIndex);
                      	pAPObject.active = true;
                      
                      	pAPObject.transform.position = new Vector3(pAPObject.transform.position.x, pAPObject.transform.position.y, 10);
                      	
                      	iAPAddIndex += 1;

                      	switch (id)
                      	{
                      		case 0:
                      			pAP.SetText("Unlocked a new Environment!");

								AudioManager.Play(AudioTag.SOUNDFX, (int)ESoundEffects.ACHIEVEMENT, 1f, 1f, false);
                      			break;
                      		case 1:
                      			GameObject pMultiplayerManagerObject = null;
                      			OnlineMultiplayerManagerScript pOnlineMultiplayerManager = null;
                      			
                      			pMultiplayerManagerObject = GameObject.Find("ApplicationController");
                      			pOnlineMultiplayerManager = (OnlineMultiplayerManagerScript)pMultiplayerManagerObject.GetComponent(typeof(OnlineMultiplayerManagerScript));

                      			pAP.SetText("You've reached " + pOnlineMultiplayerManager.GetUserRank() + " (Level " + pOnlineMultiplayerManager.GetUserRankValue() + ")");

								AudioManager.Play(AudioTag.SOUNDFX, (int)ESoundEffects.LEVEL_UP, 1f, 1f, false);
                      			break;
                      	}
                      	
                      	return pAP;
                      }
}

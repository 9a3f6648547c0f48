/*
 * Runs the boost shop screen, where the player spends coins on power-ups or returns them for a
 * full refund. Awake finds the task manager and the parent menu controller and loads textures.
 * SetupScreen then reads the coin total and owned counts from ProfileManager and builds the
 * buttons. Each frame, Update takes input from the parent, handles buying and refunding on
 * release, and advances the fade and grow tweens for boosts the player can't afford. When Back or
 * Play is released, the buttons shrink out; once every button is idle, the counts and coins are
 * saved, EndScene tears down, and the parent navigates. OnGUI only draws, during layout and
 * repaint events, from the same fields that Update changes.
 */
using UnityEngine;


/// <summary>
/// Awake takes MenuControllerScript from the same GameObject, and Update polls that component for
/// input on every frame.
/// </summary>
[System.Serializable]
public class GUIPowerUpScript : MonoBehaviour 
{
	
	
	//External references
	public TaskManagerScript taskMgrScript;
	/// <summary>
	/// Found on this GameObject in Awake; it supplies the input snapshot each frame and performs
	/// the navigation once the exit animation finishes.
	/// </summary>
	public MenuControllerScript parentScript;
	
	//Power UP Basics
	public int MAX_USER_POWERUP						= 5;		//user can only have five of the same powerups
	/// <summary>
	/// Owned count for each boost. SetupScreen reads these from ProfileManager, and they are
	/// written back only when the exit transition completes. On this screen a purchase moves a
	/// count from 0 to 1 and a refund moves it back to 0.
	/// </summary>
	public int numberDoubleMultiplier		;
	public int numberWildCard				;
	public int numberExtraTime			;
	public int numberRewind			;
	
	/// <summary>
	/// Overlay tint for a boost the player owns, because OnGUI picks it whenever the count is above
	/// zero.
	/// </summary>
	public Color alphaGreen;
	/// <summary>
	/// Grey tints for a boost that is unaffordable and not owned, one per boost. The matching tween
	/// in Update rewrites each alpha, so every boost fades in on its own.
	/// </summary>
	public Color alphaGreyRewind;
	public Color alphaGreyExtraTime;
	public Color alphaGreyDoubleMultiplier;
	public Color alphaGreyWildCard;
	 
	/// <summary>
	/// Working copy of the player's currency. Buying and refunding change only this field, and
	/// ProfileManager.SetCurrency receives it on exit.
	/// </summary>
	public int userCoins				;
	
	//Menu Variables
	public Vector2 		center						= new Vector2(0,0);					//rotate center
	public Rect			linePosition				= new Rect(26,28,180,27);
	/// <summary>
	/// Scratch rect shared by SetupScreen, OnGUI and OnGUI_DrawBoostAndDescription. Each user
	/// overwrites it before reading, except the row background, which relies on OnGUI having just
	/// set it to the row position.
	/// </summary>
	public Rect			position					= new Rect(26,28,180,27);
	/// <summary>
	/// Normalised texture coordinates reused for every boost button. Rect is a struct, so each
	/// button keeps the value it was given, and later edits don't move earlier buttons.
	/// </summary>
	public Rect 		sourceRect;
	/// <summary>
	/// Holds GUI.matrix while the rotated and scaled stamp is drawn, so the transform can be undone
	/// afterwards.
	/// </summary>
	public Matrix4x4 	originalMatrix;
	
	/// <summary>
	/// Has UIConstants.BOOSTMENU_BUTTON_N slots, addressed by UIConstants indices and filled in
	/// SetupScreen.
	/// </summary>
	public UIButtonObject[] 	buttons;
	public UIPaperObject		paperBG;
	public UIHeaderStickerObject headerSticker;
	public UITextObject		descriptionText;
	
	//Buildables Cost
	public	int			wildCardCost					= 50;
	/// <summary>
	/// The same cost is charged on purchase and returned on refund, so a buy followed by a refund
	/// leaves the coins unchanged.
	/// </summary>
	public	int			extraTimeCost					= 100;
	public	int			doubleMultiplierCost			= 150;
	public	int			rewindCost						= 250;
		
	//Crates
	public Texture2D			stickerPig;
	public Texture2D			buttonBoost;

	public Texture2D			boostsTexturePage;
	public Texture2D			boostsWhiteBGBox;
	public Texture2D			soldTexture;
	
	public Texture2D			stickerPlay;
	public Texture2D			buttonPlay;
	public Texture2D			coinTexture;
	
	
	//Animation
	//Cant Afford
	public bool					transitionAway;
	/// <summary>
	/// True while a boost's grey overlay is fading in. CheckWhichBoostCanAfford sets and clears
	/// these flags.
	/// </summary>
	public bool					animateCantAffordWildCard;
	public bool					animateCantAffordExtraTime;
	public bool					animateCantAffordDoubleMultiplier;
	public bool					animateCantAffordRewind;
	/// <summary>
	/// Records which of Back or Play started the exit, so Update knows where to navigate once the
	/// shrink animation ends.
	/// </summary>
	public PowerUpButtonIDs		clickedButton;
	
	//Ani
	public float alphaBlendValueExtraTime;
	/// <summary>
	/// Tween progress from 0 to 1, multiplied by desiredAlphaValue to give each grey tint its
	/// alpha.
	/// </summary>
	public float alphaBlendValueDoubleMultiplier;
	public float alphaBlendValueRewind;
	public float alphaBlendValueWildCard;
	/// <summary>
	/// Progress added per second. SetupScreen sets these to 4, so a fade goes from 0 to 1 in 0.25
	/// s.
	/// </summary>
	public float extraTimeAniSpeed;
	public float doubleMultiplierAniSpeed;
	public float rewindAniSpeed;
	public float wildCardAniSpeed;
	
	//Grow
	public Vector2 scaleWildCard;
	/// <summary>
	/// Grow scale for each boost, restarted at 0.01 and clamped at 1.
	/// </summary>
	public Vector2 scaleExtraTime;
	public Vector2 scaleDoubleMultiplier;
	public Vector2 scaleRewind;
	//Drawing and UI Information
	public float desiredAlphaValue;
	
	//New
	public UISideBlocks				sideBlocks;
	/// <summary>
	/// Latest input snapshot from the parent. It is frozen, with m_released forced false, while the
	/// screen transitions away.
	/// </summary>
	public UIInputData				uiInput;

	/// <summary>
	/// Draws the whole screen in back-to-front order: side blocks, coin counter, paper, header, the
	/// four boost rows, then Back and Play. It reads state only and changes nothing except the
	/// shared scratch fields.
	/// </summary>
	public virtual void  OnGUI (){
	
		// Nothing is drawn while an interstitial ad covers the screen.
		if (ChartboostExample.IsInterstitialVisible ()) return;
		
		// Only layout and repaint events draw, which keeps input events from doing the drawing
		// work a second time.
		if(Event.current.type.Equals(EventType.repaint) || Event.current.type.Equals(EventType.layout))
		{
			// The skin is set on every call because GUI.skin does not carry over from one OnGUI
			// call to the next.
			GUI.skin = taskMgrScript.jengaSkin;
			
			//--------------------
			//Draw side blocks
			//--------------------
			sideBlocks.Draw(TaskManagerScript.uiSmallWindowWidth, taskMgrScript.currentUIStage);
			
			//--------------------
			//Sticker Pig
			//--------------------
			position 	= Controls.CreateRect(235, 22, stickerPig);
			Graphics.DrawTexture(position, stickerPig);
			
			//--------------------
			//Button_Boost_206x134
			//--------------------
			position	= Controls.CreateRect(67, 0, buttonBoost);
			Graphics.DrawTexture(position, buttonBoost);
			// Moves the rect from the boost button's corner onto its label area, where the coin
			// count is centred.
			position.x	+= 84 * TaskManagerScript.uiScaleFactor.x;
			position.y	+= 22 * TaskManagerScript.uiScaleFactor.x;
			
			//Coins
			descriptionText.m_style		= TextStyle.DROP_SHADOW;
			descriptionText.m_position	= position;
			descriptionText.m_anchor	= TextAnchor.MiddleCenter;
			// Concatenating with an empty string turns the int into text, for example 120 becomes
			// "120".
			descriptionText.m_text		= string.Empty + userCoins;
			descriptionText.Draw();
		
			//--------------------
			//Sticker Paper
			//--------------------
			paperBG.Draw();
			
			//--------------------
			//Sticker Header
			//--------------------
			headerSticker.Draw();
			
					
			//---------------------
			//Draw four powerUps
			//---------------------
			position = Controls.CreateRect(68, 262, boostsWhiteBGBox);
			//Left over from old engine design / engine needs high coordinates
			position.y -= Controls.positionOffset.y;
			
			// The rows start at y 262, and each one after the first is 156 design units lower.
			// This matches the button rows created in SetupScreen at 266, 422, 578 and 734.
			OnGUI_DrawBoostAndDescription(	position,
											true,
											PowerUpButtonIDs.WILDCARD,
											numberWildCard <= 0 ? alphaGreyWildCard : alphaGreen,
											numberWildCard,
											wildCardCost,
											"Wildcard",
											"Can act as ANY",
											"color block!",
											string.Empty);
								
			// The step is scaled like every other offset, so it stays at 156 design units at any
			// resolution.
			position.y += 156 * TaskManagerScript.uiScaleFactor.y;
			OnGUI_DrawBoostAndDescription(	position,
											true,
											PowerUpButtonIDs.EXTRA_TIME,
											numberExtraTime <= 0 ? alphaGreyExtraTime : alphaGreen,
											numberExtraTime,
											extraTimeCost,
											"Extra time",
											"Add 30 seconds to",
											"your game time!",
											string.Empty);
			
			position.y += 156 * TaskManagerScript.uiScaleFactor.y;
			OnGUI_DrawBoostAndDescription(	position,
											true,
											PowerUpButtonIDs.DOUBLE_MULTIPLIER,
											numberDoubleMultiplier <= 0 ? alphaGreyDoubleMultiplier : alphaGreen,
											numberDoubleMultiplier,
											doubleMultiplierCost,
											"Combo bonus",
											"Increase your combo",
											"by two!",
											string.Empty);
			
			position.y += 156 * TaskManagerScript.uiScaleFactor.y;
			// This is the last row, so drawLine is false and no separator is drawn under it.
			OnGUI_DrawBoostAndDescription(  position,
											false,
											PowerUpButtonIDs.REWIND,
											numberRewind <= 0 ? alphaGreyRewind : alphaGreen,
											numberRewind,
											rewindCost,
											"Rewind",
											"Tower collapsed?",
											"Rewind time to",
											"try again!");
			
			//---------------------
			//Back button
			//---------------------
			buttons[UIConstants.POWERUPMENU_ButtonIndex_Back].Draw();
			
			//---------------------
			//Play button
			//---------------------
			buttons[UIConstants.POWERUPMENU_ButtonIndex_PlayButton].Draw();
		}
	}
	
	/// <summary>
	/// Draws one boost row relative to initialPosition: background, title, cost, coin icon, three
	/// description lines, an optional separator, the boost button, and the overlay for owned or
	/// unaffordable boosts. The button is looked up by casting powerUpId to int, so each boost's
	/// PowerUpButtonIDs value must equal its slot in buttons. The background is drawn at the shared
	/// position field, which OnGUI has just set to the same rect.
	/// </summary>
	public virtual void  OnGUI_DrawBoostAndDescription ( Rect initialPosition,
													  bool drawLine,
													  PowerUpButtonIDs powerUpId,
													  Color soldOutColour,
													  int numberOfBoostsPurchased,
													  int boostCost,
													  string titleText,
													  string descriptionText_line1,
													  string descriptionText_line2,
													  string descriptionText_line3)
	{
		Rect p;
		p = default(Rect);
		
		
		//--------------------
		//BG
		//--------------------
		//Flashes_506x155_toPinch_01
		Graphics.DrawTexture(Controls.ConvertRectToScreenResolution(position), boostsWhiteBGBox);

		
		//--------------------
		//Descriptions
		//--------------------
		Texture2D buttonTexture = null;
		// The title sits 136 units right of and 53 units above the row origin, in a 500-unit-wide
		// box anchored on the left.
		p = initialPosition;
		p.x	+= 136 * TaskManagerScript.uiScaleFactor.x;
		p.y -= 53 * TaskManagerScript.uiScaleFactor.y;
		p.width	= 500 * TaskManagerScript.uiScaleFactor.x;
		descriptionText.m_style		= TextStyle.DROP_SHADOW;
		descriptionText.SetPosition(p);
		descriptionText.m_anchor	= TextAnchor.MiddleLeft;
		descriptionText.m_text		= titleText;
		descriptionText.Draw();
		
		// The cost is right-anchored so that its last digit ends just before the coin icon,
		// whatever the number of digits.
		p.x	= initialPosition.x + -25 * TaskManagerScript.uiScaleFactor.x;
		p.y	= initialPosition.y + -52 * TaskManagerScript.uiScaleFactor.y;
		descriptionText.m_style		= TextStyle.BLACK;
		descriptionText.SetPosition(p);
		descriptionText.m_anchor	= TextAnchor.MiddleRight;
		descriptionText.m_text		= string.Empty + boostCost;
		descriptionText.Draw();
		
		//coin:320x320			
		p			= Controls.CreateRect( 0, 0, coinTexture);
		// The coin rect is built from raw offsets, so Controls.positionOffset is added back to
		// both axes and the rect is drawn without screen conversion.
		p.x	= initialPosition.x + 481 * TaskManagerScript.uiScaleFactor.x;
		p.y	= initialPosition.y + -1 * TaskManagerScript.uiScaleFactor.y;
		p.x			+= Controls.positionOffset.x;
		p.y			+= Controls.positionOffset.y;
		Graphics.DrawTexture(p, coinTexture);
		
		
		// The three description lines start 16 units above the row origin and are spaced 34 units
		// apart. That puts them at -16, +18 and +52, all scaled by uiScaleFactor.y.
		p =  Controls.CreateRect(0, 0, 500, boostsWhiteBGBox.height);
		p.x	= initialPosition.x + 136 * TaskManagerScript.uiScaleFactor.x;
		p.y	= initialPosition.y + -16 * TaskManagerScript.uiScaleFactor.y;
		descriptionText.m_style		= TextStyle.BLACK;
		descriptionText.SetPosition(p);
		descriptionText.m_anchor	= TextAnchor.MiddleLeft;
		descriptionText.m_text		= descriptionText_line1;
		descriptionText.Draw();
		
		p.y	+= 34 * TaskManagerScript.uiScaleFactor.y;
		descriptionText.SetPosition(p);
		descriptionText.m_text		= descriptionText_line2;
		descriptionText.Draw();
		
		p.y	+= 34 * TaskManagerScript.uiScaleFactor.y;
		descriptionText.SetPosition(p);
		descriptionText.m_text		= descriptionText_line3;
		descriptionText.Draw();
		
		//Line_ProgressBarHard_506x4
		if (drawLine)
		{
				// The separator is drawn 142 units below the row origin, inside the 156-unit
				// spacing between rows.
				p			= Controls.CreateRect(0, 0, 506, 4);
				p.x	= initialPosition.x + 0 * TaskManagerScript.uiScaleFactor.x;
				p.y	= initialPosition.y + 142 * TaskManagerScript.uiScaleFactor.y;
				Graphics.DrawTexture(Controls.ConvertRectToScreenResolution(p), boostsWhiteBGBox, new Rect(0, 0, 0, 0), 0, 0, 0, 0);
		}
			
		//--------------------
		//Button
		//--------------------		
		buttons[(int)powerUpId].Draw();
			
		//--------------------
		//Button_Boosts_Sold
		//--------------------
		
		if (numberOfBoostsPurchased > 0 || userCoins < boostCost)
		{
			// An overlay covers the row when the boost is owned, tinted green, or when the player
			// can't afford it, tinted by the grey whose alpha is tweening. An owned boost gets the
			// overlay even when the player has enough coins.
			p = Controls.CreateRect(68, 256, 506, 155);
			p.y	= initialPosition.y + -10 * TaskManagerScript.uiScaleFactor.y;
			Graphics.DrawTexture(Controls.ConvertRectToScreenResolution(p), boostsWhiteBGBox, new Rect(0.5f, 0.5f, 0, 0), 0, 0, 0, 0, soldOutColour);
			
			if (numberOfBoostsPurchased > 0)
			{
				// The sold stamp is only drawn for an owned boost. It is tilted -4.4 degrees and
				// scaled about its own centre.
				originalMatrix = GUI.matrix;
				buttonTexture = soldTexture;
				p = Controls.CreateRect(	(int)(321 - 0.5f * buttonTexture.width),
											(int)(326 - 0.5f * buttonTexture.height),
											buttonTexture);
				p.y	= initialPosition.y + 25 * TaskManagerScript.uiScaleFactor.y;
				center.x	= p.x + (p.width / 2);
				center.y	= p.y + (p.height / 2);
				GUIUtility.RotateAroundPivot(-4.4f, Controls.ConvertVectorToScreenResolution(center));
				GUIUtility.ScaleAroundPivot(scaleWildCard, Controls.ConvertVectorToScreenResolution(center));
				Graphics.DrawTexture(Controls.ConvertRectToScreenResolution(p), buttonTexture);
				// Restoring the matrix stops the rotation and scale from affecting the next row
				// and the later buttons.
				GUI.matrix = originalMatrix;
			}
		}
	}
	
	
	/// <summary>
	/// Updates the grey fade for each boost. The fade restarts at alpha 0 and scale 0.01 only if it
	/// isn't already running, the coins are below the cost and the boost isn't owned. The flag
	/// clears as soon as the coins cover the cost. An owned, unaffordable boost keeps its current
	/// flag. For example, with 120 coins, Wildcard (50) and Extra time (100) clear, while Combo
	/// bonus (150) and Rewind (250) start their fade if not owned.
	/// </summary>
	public virtual void  CheckWhichBoostCanAfford (){
		//-------------------------
		//Check we can afford buildables
		//-------------------------
		if (!animateCantAffordWildCard && userCoins < wildCardCost && numberWildCard<1)
		{
			// Restarting from nearly zero makes the overlay grow in instead of popping in, and the
			// flag guard stops later calls from restarting a fade that is already running.
			animateCantAffordWildCard = true;
			alphaBlendValueWildCard = 0;
			scaleWildCard.x = 0.01f;
			scaleWildCard.y = 0.01f;
		}
		// This is checked separately from the start condition, so a boost that becomes affordable
		// stops animating even when it is owned.
		if (userCoins >= wildCardCost)
		{
			animateCantAffordWildCard = false;
		}
		
		if (!animateCantAffordExtraTime && userCoins < extraTimeCost && numberExtraTime < 1)
		{
			animateCantAffordExtraTime = true;
			alphaBlendValueExtraTime = 0;
			scaleExtraTime.x = 0.01f;
			scaleExtraTime.y = 0.01f;
		}
		if (userCoins >= extraTimeCost)
		{
			animateCantAffordExtraTime = false;
		}
		
		if (!animateCantAffordDoubleMultiplier && userCoins < doubleMultiplierCost && numberDoubleMultiplier < 1)
		{
			animateCantAffordDoubleMultiplier = true;
			alphaBlendValueDoubleMultiplier = 0;
			scaleDoubleMultiplier.x = 0.01f;
			scaleDoubleMultiplier.y = 0.01f;
		}
		if (userCoins >= doubleMultiplierCost)
		{
			animateCantAffordDoubleMultiplier = false;
		}
	
		if (!animateCantAffordRewind && userCoins < rewindCost && numberRewind < 1)
		{
			animateCantAffordRewind = true;
			alphaBlendValueRewind = 0;
			scaleRewind.x = 0.01f;
			scaleRewind.y = 0.01f;
		}
		if (userCoins >= rewindCost)
		{
			animateCantAffordRewind = false;
		}
	
	}
	
	
	/// <summary>
	/// Each frame this runs input, then purchase handling, then the tweens, then either the exit
	/// transition or the idle button animation. Purchases only happen on release, so pressing and
	/// dragging off a button buys nothing.
	/// </summary>
	public virtual void  Update (){
		
		// The side blocks get the previous frame's snapshot, because uiInput is refreshed after
		// this call.
		sideBlocks.Update( uiInput );
		
		// Input stops being read once an exit has started, so no further purchases can happen
		// during the shrink.
		if( !transitionAway )
			uiInput	= parentScript.GetUIInputData();
		
		//---------------------
		//TouchBuildComponents
		//---------------------
		if (uiInput.m_pressed || uiInput.m_touching)
		{
			//Check We can afford Buildable Else disabled
			if (userCoins >= rewindCost || numberRewind > 0)
				buttons[UIConstants.REWIND_ButtonIndex].Check(uiInput.m_position, false);
			// Unaffordable, unowned boosts get no press feedback, matching the release rules
			// below, which also ignore them.
			if (userCoins >= doubleMultiplierCost || numberDoubleMultiplier > 0)
				buttons[UIConstants.DOUBLEMULTIPLIER_ButtonIndex].Check(uiInput.m_position, false);
			if (userCoins >= extraTimeCost || numberExtraTime > 0)
				buttons[UIConstants.EXTRATIME_ButtonIndex].Check(uiInput.m_position, false);
			if (userCoins >= wildCardCost || numberWildCard > 0)
				buttons[UIConstants.WILDCARD_ButtonIndex].Check(uiInput.m_position, false);
			
			//Back button
			buttons[UIConstants.POWERUPMENU_ButtonIndex_Back].Check(uiInput.m_position, false);
			
			//Play button
			buttons[UIConstants.POWERUPMENU_ButtonIndex_PlayButton].Check(uiInput.m_position, false);
		}
		
		if (uiInput.m_released)
		{
			//--------------------
			//Rewind
			//--------------------
			if (userCoins >= rewindCost && numberRewind < 1)
			{
				// A tap buys only when the player can afford it and doesn't own one. For example,
				// with 300 coins, tapping Rewind leaves 50 coins and numberRewind at 1.
				if (buttons[UIConstants.REWIND_ButtonIndex].Check(uiInput.m_position, true))
				{
					userCoins -= rewindCost;
					numberRewind++;
					StatLog.LogStat( EStatItem.BOOST_BOUGHT, 4 );
				}
			}
			else if(numberRewind > 0)
			{
				// Tapping an owned boost refunds it in full. Continuing the example, the second
				// tap goes here because 50 < 250, restoring 300 coins and a count of 0.
				if (buttons[UIConstants.REWIND_ButtonIndex].Check(uiInput.m_position, true))
				{
					userCoins	+= rewindCost;
					numberRewind--;
				}
			}
			
			//--------------------
			//Double Multiplier
			//--------------------
			if (userCoins >= doubleMultiplierCost && numberDoubleMultiplier < 1)
			{
				// The branches for each boost run in sequence and change userCoins, but each one
				// only acts if its own button is hit at the release position.
				if (buttons[UIConstants.DOUBLEMULTIPLIER_ButtonIndex].Check(uiInput.m_position, true))
				{
					userCoins -= doubleMultiplierCost;
					numberDoubleMultiplier++;
					StatLog.LogStat( EStatItem.BOOST_BOUGHT, (int) PowerUpButtonIDs.DOUBLE_MULTIPLIER );
				}
			}
			else if(numberDoubleMultiplier > 0)
			{
				if	(buttons[UIConstants.DOUBLEMULTIPLIER_ButtonIndex].Check(uiInput.m_position, true))
				{
					userCoins			+= doubleMultiplierCost;
					numberDoubleMultiplier--;
				}
			}

			//--------------------
			//Extra Time
			//--------------------
			if (userCoins >= extraTimeCost && numberExtraTime<1 )
			{
				if (buttons[UIConstants.EXTRATIME_ButtonIndex].Check(uiInput.m_position, true))
				{
					userCoins -= extraTimeCost;
					numberExtraTime++;
					StatLog.LogStat( EStatItem.BOOST_BOUGHT, (int) PowerUpButtonIDs.EXTRA_TIME );
				}
			}
			else if(numberExtraTime > 0)
			{
				if (buttons[UIConstants.EXTRATIME_ButtonIndex].Check(uiInput.m_position, true))
				{
					userCoins	+= extraTimeCost;
					numberExtraTime--;
				}	
			}
			//--------------------
			//Wild Card
			//--------------------
			if (userCoins >= wildCardCost && numberWildCard < 1)
			{
				if (buttons[UIConstants.WILDCARD_ButtonIndex].Check(uiInput.m_position, true))
				{
					userCoins -= wildCardCost;
					numberWildCard++;
					StatLog.LogStat( EStatItem.BOOST_BOUGHT, (int) PowerUpButtonIDs.WILDCARD );
				}
			}
			else if(numberWildCard > 0)
			{
				if (buttons[UIConstants.WILDCARD_ButtonIndex].Check(uiInput.m_position, true))
				{
					userCoins	+= wildCardCost;
					numberWildCard--;
				}
			}
			
			//--------------------
			//Back button
			//--------------------
			if (buttons[UIConstants.POWERUPMENU_ButtonIndex_Back].Check(uiInput.m_position, true))
			{
				// Setting this flag freezes input and starts the shrink animation on the following
				// frames. Nothing is saved until that animation finishes.
				transitionAway = true;
				clickedButton = PowerUpButtonIDs.BACK;
			}
			
			//--------------------
			//Play button
			//--------------------
			if (buttons[UIConstants.POWERUPMENU_ButtonIndex_PlayButton].Check(uiInput.m_position, true))
			{
				transitionAway = true;
				clickedButton = PowerUpButtonIDs.PLAY_TEXT;
			}
			
			// Runs after every release, so the grey fades match the coins left after any purchase
			// or refund.
			CheckWhichBoostCanAfford();
		}
		
		
		//---------------------
		//UPDATE CantAffordAnimations
		//---------------------
		//TWEEN EXTRA TIME
		if (animateCantAffordExtraTime)
		{
			// Alpha and scale both advance at the same speed and clamp at 1. The scale therefore
			// reaches full size about when the tint reaches its full alpha.
			alphaBlendValueExtraTime = alphaBlendValueExtraTime + extraTimeAniSpeed * Time.deltaTime;
			if(!(alphaBlendValueExtraTime<=1))
			alphaBlendValueExtraTime = 1;
			alphaGreyExtraTime.a = desiredAlphaValue * alphaBlendValueExtraTime;
			//Grow
			scaleExtraTime.x = scaleExtraTime.x + extraTimeAniSpeed * Time.deltaTime;
			scaleExtraTime.y = scaleExtraTime.y + extraTimeAniSpeed * Time.deltaTime;
			if (!(scaleExtraTime.x<=1))
				scaleExtraTime.x = 1;
			if (!(scaleExtraTime.y<=1))
				scaleExtraTime.y = 1;
		}
		
		//TWEEN DOUBLE MULTIPLIER
		if (animateCantAffordDoubleMultiplier)
		{
			alphaBlendValueDoubleMultiplier = alphaBlendValueDoubleMultiplier + doubleMultiplierAniSpeed * Time.deltaTime;
			if(!(alphaBlendValueDoubleMultiplier<=1))
			alphaBlendValueDoubleMultiplier = 1;
			alphaGreyDoubleMultiplier.a = desiredAlphaValue * alphaBlendValueDoubleMultiplier;
			//Grow
			scaleDoubleMultiplier.x = scaleDoubleMultiplier.x + doubleMultiplierAniSpeed * Time.deltaTime;
			scaleDoubleMultiplier.y = scaleDoubleMultiplier.y + doubleMultiplierAniSpeed * Time.deltaTime;
			if (!(scaleDoubleMultiplier.x<=1))
				scaleDoubleMultiplier.x = 1;
			if (!(scaleDoubleMultiplier.y<=1))
				scaleDoubleMultiplier.y = 1;
		}
		
		//TWEEN REWIND
		if (animateCantAffordRewind)
		{
			alphaBlendValueRewind = alphaBlendValueRewind + rewindAniSpeed * Time.deltaTime;
			if (!(alphaBlendValueRewind<=1))
				alphaBlendValueRewind = 1;
			alphaGreyRewind.a = desiredAlphaValue * alphaBlendValueRewind;
			//Grow
			scaleRewind.x = scaleRewind.x + rewindAniSpeed * Time.deltaTime;
			scaleRewind.y = scaleRewind.y + rewindAniSpeed * Time.deltaTime;
			if (!(scaleRewind.x<=1))
				scaleRewind.x = 1;
			if (!(scaleRewind.y<=1))
				scaleRewind.y = 1;
		}
		
		//TWEEN WILD CARD
		if (animateCantAffordWildCard)
		{
			alphaBlendValueWildCard = alphaBlendValueWildCard + wildCardAniSpeed * Time.deltaTime;
			if (!(alphaBlendValueWildCard<=1))
				alphaBlendValueWildCard = 1;
			alphaGreyWildCard.a = desiredAlphaValue * alphaBlendValueWildCard;
			//Grow
			scaleWildCard.x = scaleWildCard.x + wildCardAniSpeed * Time.deltaTime;
			scaleWildCard.y = scaleWildCard.y + wildCardAniSpeed * Time.deltaTime;
			if (!(scaleWildCard.x<=1))
				scaleWildCard.x = 1;
			if (!(scaleWildCard.y<=1))
				scaleWildCard.y = 1;
		}
		
		// Buttons shrink every frame until all of them report IDLE, and only then is anything
		// saved or navigated.
		if(transitionAway)
		{
			sideBlocks.SetTransistionOut();
			
			//-------------------------
			//Animate Buttons Out
			//-------------------------
			int doneCount 		= 0;
			// Clearing the release flag means the buttons updated below can't register a click
			// while they shrink.
			uiInput.m_released 	= false;
			
			for (int i=0; i<UIConstants.BOOSTMENU_BUTTON_N; i++){
				buttons[i].SetTransitioningOut( true );
				buttons[i].Update( uiInput, false );
				buttons[i].PerformShrinkAnimation();
				if( buttons[i].m_transitionState == UIButtonObject.TransitionState.IDLE )
					doneCount++;
			}
	
			if( doneCount == UIConstants.BOOSTMENU_BUTTON_N )
			{
				// Profile slots are the PowerUpButtonIDs value minus one, the same mapping
				// SetupScreen uses to read them.
				ProfileManager.SetPowerupLevel( (int)(PowerUpButtonIDs.REWIND) - 1, numberRewind );
				ProfileManager.SetPowerupLevel( (int)(PowerUpButtonIDs.EXTRA_TIME) - 1, numberExtraTime );
				ProfileManager.SetPowerupLevel( (int)(PowerUpButtonIDs.DOUBLE_MULTIPLIER) - 1, numberDoubleMultiplier );
				ProfileManager.SetPowerupLevel( (int)(PowerUpButtonIDs.WILDCARD) - 1, numberWildCard );
				ProfileManager.SetCurrency( userCoins );
				// Destroy on a component takes effect after the current frame's updates, so the
				// navigation calls below still run.
				EndScene();
				if( this.clickedButton == PowerUpButtonIDs.BACK )
				{
					this.parentScript.NavigateBackUI();						//Back Button
				}
				else if( this.clickedButton == PowerUpButtonIDs.PLAY_TEXT )
				{
					// Play moves the menu to Idle and starts the tutorial scene as a coroutine on
					// this component.
					this.parentScript.NavigateToUIStage(UIStage.Idle);		
					StartCoroutine( taskMgrScript.StartTutorialScene() );		//Play button
				}
			}
		}
		else
		{
			//-------------------------
			//Keep Animating Buttons
			//------------------------
			for (int i=0; i<UIConstants.BOOSTMENU_BUTTON_N; i++)
			{
				// While the screen stays open, every button keeps updating and plays its shake
				// animation.
				buttons[i].Update(uiInput, false);
				buttons[i].PerformShakeAnimation();
			}
		}
	}
	
	
	/// <summary>
	/// Gets references, loads textures and builds the screen before the first Update or OnGUI,
	/// because both depend on the buttons and counts that SetupScreen creates.
	/// </summary>
	public virtual void  Awake (){
		GameObject appControllerObj = null;
		// The task manager lives on a separate GameObject found by name. If it isn't found,
		// taskMgrScript keeps its serialized value.
		appControllerObj	= (GameObject)GameObject.Find("ApplicationController");
		
		if (appControllerObj)
			taskMgrScript			= (TaskManagerScript)appControllerObj.GetComponent(typeof(TaskManagerScript));
		
		parentScript 		= (MenuControllerScript)GetComponent(typeof(MenuControllerScript));

     	// The demo coin total is written before SetupScreen, because SetupScreen is where
     	// userCoins is read from ProfileManager.
     	if (SysInfoLibPlugin.SI_AppIsDemo())
        {
          //force 2000 coins if demo
          ProfileManager.SetCurrency(2000);
        }

		// Textures must load before SetupScreen, which sizes the boost buttons from
		// boostsTexturePage.
		LoadUIAssetPowerUp();
		SetupScreen();
	}

    //Load Textures
    public virtual void LoadUIAssetPowerUp()
    {
      // Each field is assigned from TextureUtil.LoadTexture by resource name. OnGUI and
      // SetupScreen use them, and EndScene clears them.
      stickerPig = TextureUtil.LoadTexture("Sticker_PiggyWiggy");
      buttonBoost = TextureUtil.LoadTexture("Button_Boost");

      boostsTexturePage = TextureUtil.LoadTexture("Boosts");
      boostsWhiteBGBox = TextureUtil.LoadTexture("Flashes");
      soldTexture = TextureUtil.LoadTexture("sold");

      stickerPlay = TextureUtil.LoadTexture("Sticker_Play");
      buttonPlay = TextureUtil.LoadTexture("Button_Play");
      coinTexture = TextureUtil.LoadTexture("coin");
    }

	/// <summary>
	/// Builds the runtime state from the saved profile and the texture sizes: coins and counts,
	/// paper, header, text object, all buttons, tints and tween values. It finishes by evaluating
	/// affordability so the fades reflect the starting coins.
	/// </summary>
	public virtual void  SetupScreen (){
		Vector2 scaleFactor	= new Vector2(1,1);
		float sideBlocksOffsetX = 12;
		
		// Rebuilding buttons here means a second call replaces every button and resets the tweens.
		sideBlocks	= new UISideBlocks();
		
		//---------------------
		//Create Buttons 
		//---------------------
		buttons			= new UIButtonObject[UIConstants.BOOSTMENU_BUTTON_N];
		
		//Coin spend saved from playerpref
		userCoins 				= ProfileManager.GetCurrency();
	    // Counts are read from profile slots at the enum value minus one, the same slots that
	    // Update writes back.
	    numberDoubleMultiplier 	= ProfileManager.GetPowerupLevel( (int)(PowerUpButtonIDs.DOUBLE_MULTIPLIER) - 1 );
	    numberWildCard 			= ProfileManager.GetPowerupLevel( (int)(PowerUpButtonIDs.WILDCARD) - 1 );
	    numberExtraTime 		= ProfileManager.GetPowerupLevel( (int)(PowerUpButtonIDs.EXTRA_TIME) - 1 );
	    numberRewind 			= ProfileManager.GetPowerupLevel( (int)(PowerUpButtonIDs.REWIND) - 1 );
		
		//Background paper
		//Menu_PaperRipped_800x480_02
		position	= Controls.CreateRect(26, 183, taskMgrScript.paperTop);
		//Left over from old engine design / engine needs high coordinates
		position.y -= Controls.positionOffset.y;
		// Each rect from Controls.CreateRect has positionOffset.y subtracted before it is used, as
		// the existing note explains.
		paperBG 	= new UIPaperObject(position, 3, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);

		//Header Stickers
		//Sticker_ThreeBySet_208x236
		position				= Controls.CreateRect(152, 164, taskMgrScript.headerSticker);
		//Left over from old engine design / engine needs high coordinates
		position.y -= Controls.positionOffset.y;
		headerSticker			= new UIHeaderStickerObject(position, -4.4f, taskMgrScript.headerSticker, "Buy boosts");

		
		//---------------------
		//New Button params
		//---------------------
	    descriptionText			= new UITextObject(position, string.Empty, TextStyle.BLACK, false, 0);
	    // Each boost button shows one quarter of the boost sheet, half its width and half its
	    // height. Wildcard starts at (0.5, 0.5), Extra time at (0, 0.5), Combo bonus at (0, 0) and
	    // Rewind at (0.5, 0).
	    sourceRect.x			= .5f;
	    sourceRect.y			= .5f;
	    sourceRect.width		= .5f;
	    sourceRect.height		= .5f;
	
		//---------------------
		//Create WildCard Button
		//---------------------
		//WildCard_108x118 x4
		position	= Controls.CreateRect(	70, 
											266,
											(int)(0.5f * boostsTexturePage.width), 
											(int)(0.5f * boostsTexturePage.height));
		//Left over from old engine design / engine needs high coordinates                              
		position.y -= Controls.positionOffset.y;
		
		// The second rect passed to each boost button is the same rect made four times wider.
		Rect temp;
		temp = default(Rect);
		temp = position;
		temp.width *= 4;
		
		// The boost rows are created at y 266, 422, 578 and 734, which is 156 units apart and
		// matches the spacing OnGUI draws.
		buttons[UIConstants.WILDCARD_ButtonIndex]				= new UIButtonObject( position,
																						temp,
																						0, 
																						string.Empty,
																						TextStyle.WHITE,
																						boostsTexturePage,
																						sideBlocksOffsetX, 
																						.18f,
																						scaleFactor);
		this.buttons[UIConstants.WILDCARD_ButtonIndex].m_textureObject.m_textureCoords	=  sourceRect;
		
		//---------------------
		//Create ExtraTime Button
		//---------------------
		//WildCard_108x118 x4
		sourceRect.x		= 0;
		sourceRect.y		= 0.5f;
		sourceRect.width	= 0.5f;
		sourceRect.height	= 0.5f;
		
		position	= Controls.CreateRect(	81, 
											422,
											(int)(0.5f * boostsTexturePage.width), 
											(int)(0.5f * boostsTexturePage.height));
		//Left over from old engine design / engine needs high coordinates                              
		position.y -= Controls.positionOffset.y;
		
		temp = position;
		temp.width *= 4;
		
		buttons[UIConstants.EXTRATIME_ButtonIndex]				= new UIButtonObject( position,
																						temp,
																						0,
																						string.Empty,
																						TextStyle.WHITE, 
																						boostsTexturePage,
																						sideBlocksOffsetX, 
																						.319f,
																						scaleFactor);
		this.buttons[UIConstants.EXTRATIME_ButtonIndex].m_textureObject.m_textureCoords	= sourceRect;

		//---------------------
		//Create DoubleMultiplier Button
		//---------------------
		//WildCard_108x118 x4
		sourceRect.x		= 0;
		sourceRect.y		= 0;
		sourceRect.width	= 0.5f;
		sourceRect.height	= 0.5f;
		position	= Controls.CreateRect(	70, 
											578,
											(int)(0.5f * boostsTexturePage.width), 
											(int)(0.5f * boostsTexturePage.height));
		//Left over from old engine design / engine needs high coordinates                              
		position.y -= Controls.positionOffset.y;
		
		temp = position;
		temp.width *= 4;
		
		buttons[UIConstants.DOUBLEMULTIPLIER_ButtonIndex]		= new UIButtonObject( position,
																						temp,
																						0,
																						string.Empty,
																						TextStyle.WHITE, 
																						boostsTexturePage,													
																						sideBlocksOffsetX, 
																						.22f,
																						scaleFactor);
		this.buttons[UIConstants.DOUBLEMULTIPLIER_ButtonIndex].m_textureObject.m_textureCoords	= sourceRect;
		
		//---------------------
		//Create Rewind Button
		//---------------------
		//WildCard_108x118 x4
		sourceRect.x		= 0.5f;
		sourceRect.y		= 0;
		sourceRect.width	= 0.5f;
		sourceRect.height	= 0.5f;
		position	= Controls.CreateRect(70, 
											734,
											(int)(0.5f * boostsTexturePage.width), 
											(int)(0.5f * boostsTexturePage.height));
		//Left over from old engine design / engine needs high coordinates                              
		position.y -= Controls.positionOffset.y;
		
		temp = position;
		temp.width *= 4;
		
		buttons[UIConstants.REWIND_ButtonIndex]					= new UIButtonObject( position,
																						temp,
																						0,
																						string.Empty,
																						TextStyle.WHITE, 
																						boostsTexturePage,
																						sideBlocksOffsetX, 
																						.385f,
																						scaleFactor);
		this.buttons[UIConstants.REWIND_ButtonIndex].m_textureObject.m_textureCoords	= sourceRect;
		
		//---------------------
		//Back | Play
		//---------------------
		position = Controls.CreateRect(4, 865, taskMgrScript.buttonBack);
		buttons[UIConstants.POWERUPMENU_ButtonIndex_Back]		= new UIButtonObject(	position,
																						position,
																						0,
																						string.Empty,
																						TextStyle.WHITE, 
																						taskMgrScript.buttonBack,
																						sideBlocksOffsetX,
																						.423f,
																						scaleFactor);
		
		//sticker_play:286x456
		position				= Controls.CreateRect(494, 834, stickerPlay);
		buttons[UIConstants.POWERUPMENU_ButtonIndex_StickerPlay]= new UIButtonObject(position,
																						position,
																						0,
																						string.Empty,
																						TextStyle.WHITE, 
																						stickerPlay,
																						sideBlocksOffsetX,
																						.479f,
																						scaleFactor);
		
		//Button_Play:320x320
		position 				= Controls.CreateRect(432, 834, buttonPlay);
		buttons[UIConstants.POWERUPMENU_ButtonIndex_PlayButton]	= new UIButtonObject(	position,
																						position,
																						0,
																						string.Empty,
																						TextStyle.WHITE, 
																						buttonPlay,
																						sideBlocksOffsetX,
																						.479f,
																						scaleFactor);

		// Input is taken once here so that Update's first frame has a snapshot before it
		// refreshes.
		uiInput					= parentScript.GetUIInputData();
		
		//---------------------
		//Init color greens
		//---------------------
		alphaGreen				= new Color(0.0156f, 0.2314f, 0.0156f, 0.211764f);
		
		//#b7b8b9
		alphaGreyRewind			= new Color(0.7176f, 0.7216f, 0.7255f, desiredAlphaValue);
		
		//#b7b8b9
		alphaGreyExtraTime		= new Color(0.7176f, 0.7216f, 0.7255f, desiredAlphaValue);
		
		//#b7b8b9
		alphaGreyDoubleMultiplier	= new Color(0.7176f, 0.7216f, 0.7255f, desiredAlphaValue);
		
		//#b7b8b9
		alphaGreyWildCard		= new Color(0.7176f, 0.7216f, 0.7255f, desiredAlphaValue);
		
		//---------------------
		//Init to don't transition
		//---------------------
		transitionAway				= false;
		// All fades start off, and CheckWhichBoostCanAfford below turns on the ones that need to
		// run.
		animateCantAffordWildCard	= false;
		animateCantAffordExtraTime	= false;
		animateCantAffordDoubleMultiplier= false;
		animateCantAffordRewind		= false;
		
		//---------------------
		//Cant Afford Ani Vars 
		//---------------------
		wildCardAniSpeed		= 4;
		// At 4 per second each fade and grow completes in about a quarter of a second.
		extraTimeAniSpeed		= 4;
		doubleMultiplierAniSpeed= 4;
		rewindAniSpeed			= 4;
		
		//Grow
		scaleWildCard.x 	= 1;
		// Full scale means the stamp is drawn at normal size unless a fade restarts it.
		scaleWildCard.y 	= 1;
		scaleExtraTime.x	= 1;
		scaleExtraTime.y	= 1;
		scaleDoubleMultiplier.x	= 1;
		scaleDoubleMultiplier.y	= 1;
		scaleRewind.x		= 1;
		scaleRewind.y		= 1;

		//---------------------
		//Check boost purchase state
		//---------------------
		CheckWhichBoostCanAfford();
		// This is set after the grey tints were built, so their starting alpha comes from the
		// field's earlier value until a running tween rewrites it.
		desiredAlphaValue		= 0.222721f;
	}
	
	/// <summary>
	/// Drops texture references, removes this component and asks Unity to unload unreferenced
	/// assets. Textures still referenced elsewhere are not unloaded.
	/// </summary>
	public virtual void  EndScene (){
		stickerPig			= null;
		buttonBoost			= null;

		boostsTexturePage		= null;
		boostsWhiteBGBox			= null;
		soldTexture				= null;
		
		stickerPlay				= null;
		coinTexture				= null;
		Destroy(this);
		// Once the fields are cleared, the textures this screen loaded can be freed here if
		// nothing else holds them.
		Resources.UnloadUnusedAssets();
	}

	public virtual void  Main (){
	}

}

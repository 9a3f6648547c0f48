/*
 * Runs the in-game camera feature: it captures a screenshot, plays a white flash, then shows the
 * photo on a paper panel with email, Facebook, photo-album and continue buttons, plus modal
 * message popups. Show starts a phase machine (IDLE, TAKE_PICTURE, DO_FLASH, LOAD_PICTURE,
 * INTERFACE) that Update advances each frame, while OnGUI draws whatever the current phase needs.
 * The screenshot is a handshake with SysInfoLibPlugin: Show raises a request, an OnGUI repaint
 * fulfils and clears it, and Update waits for the clear before flashing. All state is static, so
 * every instance shares it; Awake must run first because it creates the textures and computes the
 * layout that the other methods read.
 */
using UnityEngine;

//	OSDCamera

[System.Serializable]
public class OSDCamera : MonoBehaviour
{
	/// <summary>
	/// Component references found by GameObject name in Awake; nothing checks them for null, so
	/// Awake needs those objects and components to exist.
	/// </summary>
	[System.NonSerialized]
	static TaskManagerScript taskMgrScript = null;
	[System.NonSerialized]
	static OnlineMultiplayerManagerScript onlineMgrScript = null;
	[System.NonSerialized]
	static GameFlow gameFlow = null;
	[System.NonSerialized]
	static InputMgr inpMgr = null;
	[System.NonSerialized]
	static TowerSetUp towerSetUpScript = null;
	[System.NonSerialized]
	static Camera OSDCam = null;
	[System.NonSerialized]
	static int OSDLayer = 9;
	/// <summary>
	/// Flash progress runs from 0 to 2: the first half ramps the alpha up, the second half fades it
	/// out.
	/// </summary>
	[System.NonSerialized]
	static float fCameraFlashTimer = 0.0f;
	[System.NonSerialized]
	static float fCameraFlashAlpha = 0.0f;
	[System.NonSerialized]
	static Texture2D pCameraFlashImage = null;
	/// <summary>
	/// Starts as a 2x2 placeholder and gets the screenshot's pixels in the LOAD_PICTURE phase.
	/// </summary>
	[System.NonSerialized]
	static Texture2D pPictureImage = null;
	[System.NonSerialized]
	static float fPhotoWidth = 0.0f;
	[System.NonSerialized]
	static float fPhotoHeight = 0.0f;
	[System.NonSerialized]
	static Texture2D pEmailImage = null;
	[System.NonSerialized]
	static Texture2D pFacebookImage = null;
	[System.NonSerialized]
	static Texture2D pAlbumImage = null;
	[System.NonSerialized]
	static Texture2D pContinueImage = null;
	[System.NonSerialized]
	static Texture2D pPopupButtonImage = null;
	[System.NonSerialized]
	static Material pAdditiveMaterial = null;
	/// <summary>
	/// Current step of the camera sequence; Show only starts a new capture when this is IDLE.
	/// </summary>
	[System.NonSerialized]
	static CameraPhase cameraPhase = CameraPhase.IDLE;
	/// <summary>
	/// Button index held down this frame, or -1. Update resets it every frame and OnGUI reads it to
	/// draw the highlight.
	/// </summary>
	[System.NonSerialized]
	static int iPressedElement = 0;
	/// <summary>
	/// Index 0 is the photo, 1 email, 2 Facebook, 3 album and 4 continue; the same indices serve as
	/// iPressedElement values.
	/// </summary>
	[System.NonSerialized]
	static Rect[] vElementRect = null;
	/// <summary>
	/// Layout values in UI units, set once in Awake (the photo rect is set later in LOAD_PICTURE).
	/// </summary>
	[System.NonSerialized]
	static float fDispY = 0.0f;
	[System.NonSerialized]
	static float fDispX = 0.0f;
	[System.NonSerialized]
	static float fInterfaceDrawWidth = 0.0f;
	[System.NonSerialized]
	static float fInterfaceDrawHeight = 0.0f;
	[System.NonSerialized]
	static float fTopHeight = 0.0f;
	[System.NonSerialized]
	static float fMidHeight = 0.0f;
	[System.NonSerialized]
	static float fBottomHeight = 0.0f;
	[System.NonSerialized]
	static float fPhotoWToH = 0.0f;
	[System.NonSerialized]
	static float fPhotoHToW = 0.0f;
	[System.NonSerialized]
	static float fButtonSize = 0.0f;
	[System.NonSerialized]
	static float fPopupHeight = 0.0f;
	[System.NonSerialized]
	static float fPopupPaperMidHeight = 0.0f;
	[System.NonSerialized]
	static float fPopupPaperTopBotHeight = 0.0f;
	[System.NonSerialized]
	static float fPopupPaperY = 0.0f;
	/// <summary>
	/// Popup layout values, recomputed in Update while a popup is open and drawn in OnGUI.
	/// </summary>
	[System.NonSerialized]
	static bool bPopupShowOK = false;
	[System.NonSerialized]
	static bool bPopupShowCancel = false;
	/// <summary>
	/// Popup button hit areas. OnGUI writes them and the next Update tests touches against them, so
	/// hits use the last repaint's layout.
	/// </summary>
	[System.NonSerialized]
	static Rect rPopupOKRect = default(Rect);
	[System.NonSerialized]
	static Rect rPopupCancelRect = default(Rect);
	/// <summary>
	/// 0 means no popup. 1 means mail is unavailable, 3 means publish succeeded, 4 means publish
	/// failed and 5 asks to log in (OK and Cancel).
	/// </summary>
	[System.NonSerialized]
	static int iCurrentPopup = 0;
	[System.NonSerialized]
	static GUIStyle pCameraTextStyle = null;
	/// <summary>
	/// Set by the Facebook button and handled at the start of the next INTERFACE Update, so
	/// publishing runs outside the touch handling.
	/// </summary>
	[System.NonSerialized]
	static bool bWantFacebookPublish = false;
	[System.NonSerialized]
	static string sDeviceName = null;

	/// <summary>
	/// Draws the text twice: in black shifted down-right by one unit, then in white at the given
	/// spot. Alignment, wrap and colour are saved first and restored after, so the shared style
	/// (black text in pCameraTextStyle) is left as it was.
	/// </summary>
	static void DropShadowLabel( Rect position, string text, GUIStyle style, TextAnchor anchor, bool wrap )
	{
		bool bOldWordWrap = style.wordWrap;
		TextAnchor vOldAnchor = style.alignment;
		Color vOldTextCol = style.normal.textColor;
		style.alignment = anchor;
		style.wordWrap = wrap;
		position.x ++;
		position.y ++;
		style.normal.textColor = Color.black;
		GUI.Label( position, text, style );
		position.x --;
		position.y --;
		style.normal.textColor = Color.white;
		GUI.Label( position, text, style );
		style.wordWrap = bOldWordWrap;
		style.alignment = vOldAnchor;
		style.normal.textColor = vOldTextCol;
	}

	public virtual void Awake( )
	{
		// Builds a 2x1 all-white texture; OnGUI tints it with a vertex colour for both the flash
		// and the dim overlays.
		Color[] vColors = new Color[2];
		vColors[0] = Color.white;
		vColors[1] = Color.white;
		pCameraFlashImage = new Texture2D( 2, 1, TextureFormat.RGB24, false );
		pCameraFlashImage.SetPixels( vColors, 0 );
		pCameraFlashImage.Apply( );
		pPictureImage = new Texture2D( 2, 2, TextureFormat.RGB24, false );
		pPictureImage.Apply( );
		pEmailImage = (Texture2D) TextureUtil.LoadTexture( "Button_Challenge_email" );
		pFacebookImage = (Texture2D) TextureUtil.LoadTexture( "facebook_icon" );
		pAlbumImage = (Texture2D) TextureUtil.LoadTexture( "Button_Photo_album" );
		pContinueImage = (Texture2D) TextureUtil.LoadTexture( "Button_PlayWithSticker" );
		pPopupButtonImage = (Texture2D) TextureUtil.LoadTexture( "Button_PaperSlip" ); 
		pAdditiveMaterial = (Material) TextureUtil.LoadMaterial( "ButtonHighlight" );
		cameraPhase = CameraPhase.IDLE;
		taskMgrScript = (TaskManagerScript) GameObject.Find("ApplicationController").GetComponent(typeof(TaskManagerScript));
		onlineMgrScript = (OnlineMultiplayerManagerScript) GameObject.Find("ApplicationController").GetComponent(typeof(OnlineMultiplayerManagerScript));
		gameFlow = (GameFlow) GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow));
		inpMgr = (InputMgr) GameObject.Find("GameControlObj").GetComponent(typeof(InputMgr));
		towerSetUpScript = (TowerSetUp) GameObject.Find("GameControlObj").GetComponent(typeof(TowerSetUp));
		// The panel covers 90% of the UI and is centred. For example, a 1024x768 UI gives a
		// 921.6x691.2 panel, a 51.2/38.4 margin and 103.68-unit buttons.
		fInterfaceDrawWidth = taskMgrScript.UIWidth * 0.9f;
		fInterfaceDrawHeight = taskMgrScript.UIHeight * 0.9f;
		fButtonSize = fInterfaceDrawHeight * 0.15f;
		fDispX = ( taskMgrScript.UIWidth - fInterfaceDrawWidth ) / 2;
		fDispY = ( taskMgrScript.UIHeight - fInterfaceDrawHeight ) / 2;
		fTopHeight = fInterfaceDrawHeight * 0.15f;
		fMidHeight = fInterfaceDrawHeight * 0.70f;
		fBottomHeight = fInterfaceDrawHeight * 0.15f;
		vElementRect = new Rect[5];
		vElementRect[1].width = fButtonSize;
		vElementRect[1].height = fButtonSize;
		// Button centres sit at 1/5, 1/2 and 4/5 of the panel width, all at 55% of its height.
		vElementRect[1].x = fDispX + fInterfaceDrawWidth / 5 - fButtonSize / 2;
		vElementRect[1].y = fDispY + fInterfaceDrawHeight * 0.55f;
		// When Facebook is disabled, rect 2 keeps its zero default, and OnGUI skips drawing that
		// button.
		if( !( taskMgrScript.disableFacebook ) )
		{
			vElementRect[2].width = fButtonSize;
			vElementRect[2].height = fButtonSize;
			vElementRect[2].x = fDispX + fInterfaceDrawWidth / 2 - fButtonSize / 2;
			vElementRect[2].y = fDispY + fInterfaceDrawHeight * 0.55f;
		}
		vElementRect[3].width = fButtonSize;
		vElementRect[3].height = fButtonSize;
		vElementRect[3].x = fDispX + fInterfaceDrawWidth / 5 * 4 - fButtonSize / 2;
		vElementRect[3].y = fDispY + fInterfaceDrawHeight * 0.55f;
		// The continue button is half-size and sits in the bottom-right corner, 0.9 button sizes
		// in from the panel edges.
		vElementRect[4].width = fButtonSize / 2;
		vElementRect[4].height = fButtonSize / 2;
		vElementRect[4].x = fDispX + fInterfaceDrawWidth - fButtonSize * 0.9f;
		vElementRect[4].y = fDispY + fInterfaceDrawHeight - fButtonSize * 0.9f;
		iCurrentPopup = 0;
		pCameraTextStyle = new GUIStyle( );
		pCameraTextStyle.normal.background = null;
		pCameraTextStyle.normal.textColor = Color.black;
		pCameraTextStyle.font = taskMgrScript.UIFont;
		pCameraTextStyle.alignment = TextAnchor.MiddleCenter;
		pCameraTextStyle.wordWrap = true;
		bWantFacebookPublish = false;
		sDeviceName = SysInfoLibPlugin.SI_GetDeviceFamilyName( );
	}

	/// <summary>
	/// Touch y is measured from the bottom, but GUI rects run from the top, so y is flipped with
	/// Screen.height before the bounds test. Edges count as inside.
	/// </summary>
	static bool TouchInRect( Rect rect, Vector3 pos )
	{
		return (
			!(
				( pos.x < rect.x ) ||
				( Screen.height - pos.y < rect.y ) ||
				( pos.x > rect.x + rect.width ) ||
				( Screen.height - pos.y > rect.y + rect.height )
			)
		 );
	}

	public virtual void Update( )
	{
		// Cleared every frame so the highlight only shows while a touch is still held on a button.
		iPressedElement = -1;
		if( cameraPhase == CameraPhase.TAKE_PICTURE )
		{
			// Waits until OnGUI has taken and cleared the screenshot before starting the flash.
			if( SysInfoLibPlugin.SI_ScreenshotRequested( ) == 0 )
			{
				cameraPhase = CameraPhase.DO_FLASH;
			}
		}
		else if( cameraPhase == CameraPhase.DO_FLASH )
		{
			// Ramp: timer += dt*25 up to 1; fade: timer += dt*15 up to 2. At dt=0.016 the timer
			// goes 0.4, 0.8, then 1.2 clamped to 1 (alpha 1, sound plays), then 1.24 (alpha 0.76),
			// and so on until it reaches 2 about five frames later.
			float fSlowFlashTime = 2.0f;
			float fFadeTime = fSlowFlashTime / 2.0f;
			float fSlowFlashSpeed = 25.0f;
			float fFadeSpeed = 60.0f / 4.0f;
			float fRealTimerDelta = taskMgrScript.RealTimerDelta( );
			if( fCameraFlashTimer < fFadeTime )
			{
				fCameraFlashTimer += fRealTimerDelta * fSlowFlashSpeed;
				if( fCameraFlashTimer >= fFadeTime )
				{
					fCameraFlashTimer = fFadeTime;
					// Stopping the effect first makes it restart from its beginning at the flash
					// peak.
					AudioManager.StopSoundEffect( 33 );
					AudioManager.Play( AudioTag.SOUNDFX, 33, 1.0f, 1.0f, false );
				}
				fCameraFlashAlpha = fCameraFlashTimer / fFadeTime;
			}
			else
			{
				fCameraFlashTimer += fRealTimerDelta * fFadeSpeed;
				if( fCameraFlashTimer >= fSlowFlashTime )
				{
					fCameraFlashTimer = fSlowFlashTime;
				}
				fCameraFlashAlpha = 1.0f - ( fCameraFlashTimer - fFadeTime ) / fFadeTime;
			}
			if( fCameraFlashAlpha < 0 )
			{
				fCameraFlashAlpha = 0;
			}
			else if( fCameraFlashAlpha > 1.0f )
			{
				fCameraFlashAlpha = 1;
			}
			// The flash ends once the fade reaches 2. The timer is zeroed for the next capture.
			if( fCameraFlashTimer >= fSlowFlashTime )
			{
				cameraPhase = CameraPhase.LOAD_PICTURE;
				fCameraFlashTimer = 0;
			}
		}
		else if( cameraPhase == CameraPhase.LOAD_PICTURE )
		{
			string filename = null;
			int filesize = 0;
			byte[] buf = null;
			// Reads the screenshot file the plugin last wrote and loads its bytes into the photo
			// texture.
			if( SysInfoLibPlugin.SI_HaveLastScreenshot( ) != 0 )
			{
				filename = SysInfoLibPlugin.SI_GetLastScreenshotFilename( );
				filesize = IOUtil.IOU_FileSize( filename );
				IOUtil.IOU_OpenFile( filename, EIOUMode.READ );
				buf = IOUtil.IOU_ReadBytes( filesize );
				IOUtil.IOU_CloseFile( );
				pPictureImage.LoadImage( buf );
				pPictureImage.Apply( );
				fPhotoWidth = (float) pPictureImage.width;
				fPhotoHeight = (float) pPictureImage.height;
			}
			else
			{
				filename = null;
				filesize = 0;
				buf = null;
				pPictureImage.LoadImage( buf );
				pPictureImage.Apply( );
				// With no screenshot, a 480x960 size is used, so the photo rect gets a 0.5 aspect
				// ratio.
				fPhotoWidth = 480f;
				fPhotoHeight = 960f;
			}
			fPhotoWToH = fPhotoWidth / fPhotoHeight;
			fPhotoHToW = fPhotoHeight / fPhotoWidth;
			// The photo is 40% of the panel height tall, its width follows the image aspect, and
			// it is centred across the full UI width just under the top strip.
			vElementRect[0].height = fInterfaceDrawHeight * 0.4f;
			vElementRect[0].width = vElementRect[0].height * fPhotoWToH;
			vElementRect[0].x = ( taskMgrScript.UIWidth - vElementRect[0].width ) / 2;
			vElementRect[0].y = fDispY + fTopHeight - 20;
			cameraPhase = CameraPhase.INTERFACE;
		}
		else if( cameraPhase == CameraPhase.INTERFACE )
		{
			// Not logged in opens popup 5. Otherwise the publish result chooses popup 3 or 4. The
			// flag is cleared either way, so each press tries once.
			if( bWantFacebookPublish )
			{
				if( !( FacebookUtil.GetIsLoggedIn( ) ) )
				{
					iCurrentPopup = 5;
				}
				else if( FacebookUtil.PublishScreenshot( ) )
				{
					iCurrentPopup = 3;
				}
				else
				{
					iCurrentPopup = 4;
				}
				bWantFacebookPublish = false;
			}
			if( iCurrentPopup == 0 )
			{
				bool bTouch = inpMgr.InpMgr_GetTouch( 0 );
				bool bTouchReleased = inpMgr.InpMgr_GetTouchReleased( 0 );
				Vector3 vTouchPos = inpMgr.InpMgr_GetTouchPos( 0 );
				// A touch on the photo is ignored. Because of the else-if chain, only one rect is
				// ever tested as a hit per frame.
				if( TouchInRect( vElementRect[0], vTouchPos ) )
				{
				}
				else if( TouchInRect( vElementRect[1], vTouchPos ) )
				{
					// Holding a touch only highlights the button. The action runs on the frame the
					// touch is released inside the button.
					if( bTouch )
					{
						iPressedElement = 1;
					}
					else if( bTouchReleased )
					{
						if( ( CLLibPlugin.CL_IsComposeMailSupported( ) != 0 ) && ( CLLibPlugin.CL_CanComposeMail( ) != 0 ) )
						{
							// The body depends on the game mode; in any other mode it stays null.
							// The last screenshot file is attached as a JPEG.
							string vBody = null;
							if( taskMgrScript.GetGameModeOnlineMultiplayer( ) )
							{
								vBody = "<html><body>" + "<p>Check out my Jenga Tower! - I'm playing " + onlineMgrScript.GetCurrentGameOpponentDisplayName( ) + " online!</p>" + "<p>My Jenga Username is '" + ProfileManager.GetOnlineUserName_Display( ) + "'</p>" + "<p>Think you can beat me? Are you up to the challenge?</p>" + "<p>Then DOWNLOAD IT NOW and let's find out!</p>" + "<p>You can get Jenga on the App Store HERE:</p>" + "<a href=\"" + SysInfoLibPlugin.SI_GetAppPurchaseLink( ) + "\"><img src=\"http://cs.studio.example/crosssell_iphone_data/jenga_appstore_comboicon.png\"></a>" + "<p>And - keep Jenga installed for new content and updates!</p>" + "</body></html>";
							}
							else if( taskMgrScript.GetGameModeClassic( ) )
							{
								vBody = "<html><body>" + "<p>Check out my Jenga Tower! - " + towerSetUpScript.height + " Layers!!</p>" + "<p>If you don't have Jenga installed already... DOWNLOAD IT NOW! It's ridiculously ADDICTIVE.</p>" + "<p>You can get Jenga on the App Store HERE:</p>" + "<a href=\"" + SysInfoLibPlugin.SI_GetAppPurchaseLink( ) + "\"><img src=\"http://cs.studio.example/crosssell_iphone_data/jenga_appstore_comboicon.png\"></a>" + "<p>And - keep Jenga installed for new content and updates!</p>" + "</body></html>";
							}
							CLLibPlugin.CL_TriggerComposeMail( null, null, null, "Check out my Jenga Tower!", vBody, true, SysInfoLibPlugin.SI_GetLastScreenshotFilename( ), "image/jpeg", "My Tower.jpg" );
						}
						else
						{
							// Mail cannot be composed, so the "set up a Mail Account" popup is
							// shown instead.
							iCurrentPopup = 1;
						}
					}
				}
				else if( TouchInRect( vElementRect[2], vTouchPos ) )
				{
					if( bTouch )
					{
						iPressedElement = 2;
					}
					else if( bTouchReleased )
					{
						bWantFacebookPublish = true;
					}
				}
				else	if( TouchInRect( vElementRect[3], vTouchPos ) )
				{
					if( bTouch )
					{
						iPressedElement = 3;
					}
					else if( bTouchReleased )
					{
						SysInfoLibPlugin.SI_PutLastScreenshotInAlbum( );
					}
				}
				else if( TouchInRect( vElementRect[4], vTouchPos ) )
				{
					if( bTouch )
					{
						iPressedElement = 4;
					}
					else if( bTouchReleased )
					{
						// Leaves camera mode and clears touch 0's pressed/released flags, so the
						// release that closed the panel is not read again as a new input.
						gameFlow.ResumeFromCameraMode( );
						cameraPhase = CameraPhase.IDLE;
						inpMgr.InpMgr_TouchClearPressedReleased( 0 );
					}
				}
			}
			else
			{
				// Every popup code in use shares one size (40% of panel height) and an OK button.
				// Only the log-in prompt also shows Cancel.
				if( iCurrentPopup == 1 || iCurrentPopup == 2 || iCurrentPopup == 3 || iCurrentPopup == 4 || iCurrentPopup == 5 )
				{
					fPopupHeight = fInterfaceDrawHeight * 0.4f;
					bPopupShowOK = true;
					bPopupShowCancel = ( iCurrentPopup == 5 );
				}
				// The paper is split 25% top, 50% middle and 25% bottom, and is centred vertically
				// on the screen.
				fPopupPaperMidHeight = fPopupHeight * 0.5f;
				fPopupPaperTopBotHeight = ( fPopupHeight - fPopupPaperMidHeight ) / 2;
				fPopupPaperY = ( Screen.height - fPopupHeight ) / 2;
				if( iCurrentPopup == 1 || iCurrentPopup == 2 || iCurrentPopup == 3 || iCurrentPopup == 4 || iCurrentPopup == 5 )
				{
					if( inpMgr.InpMgr_GetTouchReleased( 0 ) )
					{
						Vector3 vPos = inpMgr.InpMgr_GetTouchPos( 0 );
						if( TouchInRect( rPopupOKRect, vPos ) )
						{
							// OK on the log-in prompt starts the login. Any popup closes on OK or
							// Cancel, and touches elsewhere leave it open.
							if( iCurrentPopup == 5 )
							{
								FacebookUtil.LogIn( );
							}
							iCurrentPopup = 0;
						}
						else if( TouchInRect( rPopupCancelRect, vPos ) )
						{
							iCurrentPopup = 0;
						}
					}
				}
			}
		}
	}

	public virtual void Hide( )
	{
		// Disabling the component stops Unity from calling Update and OnGUI until Show enables it
		// again.
		this.enabled = false;
	}

	public virtual void Show( )
	{
		// Only starts when no screenshot request is pending and the machine is idle, so repeated
		// calls cannot overlap captures.
		if( ( SysInfoLibPlugin.SI_ScreenshotRequested( ) == 0 ) && ( cameraPhase == CameraPhase.IDLE ) )
		{
			SysInfoLibPlugin.SI_RequestScreenshot( );
			cameraPhase = CameraPhase.TAKE_PICTURE;
			fCameraFlashTimer = 0;
			StatLog.LogStat( EStatItem.CAMERA_USED, 0 );
			this.enabled = true;
		}
	}

	public virtual void TurnOff( )
	{
		// Drops the static texture, layout and style references, then destroys the component.
		// Afterwards the shared state needs a fresh Awake before it can be used again.
		Hide( );
		pCameraFlashImage = null;
		pPictureImage = null;
		pEmailImage = null;
		pFacebookImage = null;
		pAlbumImage = null;
		pContinueImage = null;
		pPopupButtonImage = null;
		pAdditiveMaterial = null;
		vElementRect = null;
		pCameraTextStyle = null;
		Object.Destroy( this );
	}

	public virtual void OnGUI( )
	{
		// While the interstitial is visible nothing is drawn, and any pending screenshot request
		// waits for a later repaint.
		if( ChartboostExample.IsInterstitialVisible( ) )
		{
			return;
		}
		// All drawing happens only on Repaint events. Touch input is read in Update, not through
		// GUI events.
		if( Event.current.type.Equals( EventType.Repaint ) )
		{
			if( cameraPhase == CameraPhase.DO_FLASH )
			{
				// Full-screen white quad, faded by the alpha that Update computes.
				Rect vScreenRect = new Rect( 0, 0, Screen.width, Screen.height );
				Color vColor = new Color( 1, 1, 1, fCameraFlashAlpha );
				Graphics.DrawTexture( vScreenRect, pCameraFlashImage, vScreenRect, 0, 0, 0, 0, vColor );
			}
			else if( cameraPhase == CameraPhase.INTERFACE )
			{
				// The interface draws a dim grey full-screen overlay, then the paper panel as a
				// top strip, two halves of the middle and a bottom strip.
				Rect vScreenRect = default( Rect );
				Color vColor = default( Color );
				GUI.skin = taskMgrScript.jengaSkin;
				vScreenRect.x = 0;
				vScreenRect.y = 0;
				vScreenRect.width = Screen.width;
				vScreenRect.height = Screen.height;
				vColor.r = 0.2f;
				vColor.g = 0.2f;
				vColor.b = 0.2f;
				vColor.a = 0.4f;
				Graphics.DrawTexture( vScreenRect, pCameraFlashImage, vScreenRect, 0, 0, 0, 0, vColor );
				vScreenRect.x = fDispX;
				vScreenRect.y = fDispY;
				vScreenRect.width = fInterfaceDrawWidth;
				vScreenRect.height = fTopHeight;
				Graphics.DrawTexture( vScreenRect, taskMgrScript.paperTop );
				vScreenRect.x = fDispX;
				vScreenRect.y = fDispY + fTopHeight;
				vScreenRect.width = fInterfaceDrawWidth;
				vScreenRect.height = fMidHeight / 2;
				Graphics.DrawTexture( vScreenRect, taskMgrScript.paperMiddle );
				vScreenRect.x = fDispX;
				vScreenRect.y = fDispY + fTopHeight + fMidHeight / 2;
				vScreenRect.width = fInterfaceDrawWidth;
				vScreenRect.height = fMidHeight / 2;
				Graphics.DrawTexture( vScreenRect, taskMgrScript.paperMiddle );
				vScreenRect.x = fDispX;
				vScreenRect.y = fDispY + fTopHeight + fMidHeight;
				vScreenRect.width = fInterfaceDrawWidth;
				vScreenRect.height = fBottomHeight;
				Graphics.DrawTexture( vScreenRect, taskMgrScript.paperBottom );
				Graphics.DrawTexture( vElementRect[0], pPictureImage );
				Graphics.DrawTexture( vElementRect[1], pEmailImage );
				vScreenRect = vElementRect[1];
				// Each caption box is 1.4 times the button width, centred under it, and starts
				// just below the button.
				vScreenRect.x = vScreenRect.x - vScreenRect.width * 0.2f;
				vScreenRect.y = vScreenRect.y + vScreenRect.height * 1.1f;
				vScreenRect.width = vScreenRect.width * 1.4f;
				OSDCamera.DropShadowLabel( vScreenRect, "Send Email", pCameraTextStyle, TextAnchor.UpperCenter, true );
				if( !( taskMgrScript.disableFacebook ) )
				{
					Graphics.DrawTexture( vElementRect[2], pFacebookImage );
					vScreenRect = vElementRect[2];
					vScreenRect.x = vScreenRect.x - vScreenRect.width * 0.2f;
					vScreenRect.y = vScreenRect.y + vScreenRect.height * 1.1f;
					vScreenRect.width = vScreenRect.width * 1.4f;
					OSDCamera.DropShadowLabel( vScreenRect, "To\nFacebook", pCameraTextStyle, TextAnchor.UpperCenter, true );
				}
				Graphics.DrawTexture( vElementRect[3], pAlbumImage );
				vScreenRect = vElementRect[3];
				vScreenRect.x = vScreenRect.x - vScreenRect.width * 0.2f;
				vScreenRect.y = vScreenRect.y + vScreenRect.height * 1.1f;
				vScreenRect.width = vScreenRect.width * 1.4f;
				OSDCamera.DropShadowLabel( vScreenRect, "To Photo Album", pCameraTextStyle, TextAnchor.UpperCenter, true );
				Graphics.DrawTexture( vElementRect[4], pContinueImage );
				if( iPressedElement != -1 )
				{
					// The highlight is 1.5 times the pressed button's size, centred on it, and
					// drawn with the additive material.
					Rect vSelectedRect = new Rect( 0, 0, 0, 0 );
					vSelectedRect = vElementRect[iPressedElement];
					vSelectedRect.x = vSelectedRect.x - vSelectedRect.width * 0.25f;
					vSelectedRect.y = vSelectedRect.y - vSelectedRect.height * 0.25f;
					vSelectedRect.width = vSelectedRect.width * 1.5f;
					vSelectedRect.height = vSelectedRect.height * 1.5f;
					Graphics.DrawTexture( vSelectedRect, taskMgrScript.highlightTexture, pAdditiveMaterial );
				}
				if( iCurrentPopup != 0 )
				{
					// vColor still holds the dim grey from above, so the popup adds a second dim
					// layer over the panel.
					vScreenRect.x = 0;
					vScreenRect.y = 0;
					vScreenRect.width = Screen.width;
					vScreenRect.height = Screen.height;
					Graphics.DrawTexture( vScreenRect, pCameraFlashImage, vScreenRect, 0, 0, 0, 0, vColor );
					vScreenRect.x = fDispX;
					vScreenRect.y = fPopupPaperY;
					vScreenRect.width = fInterfaceDrawWidth;
					vScreenRect.height = fPopupPaperTopBotHeight;
					Graphics.DrawTexture( vScreenRect, taskMgrScript.paperTop );
					vScreenRect.x = fDispX;
					vScreenRect.y = fPopupPaperY + fPopupPaperTopBotHeight;
					vScreenRect.width = fInterfaceDrawWidth;
					vScreenRect.height = fPopupPaperMidHeight;
					Graphics.DrawTexture( vScreenRect, taskMgrScript.paperMiddle );
					vScreenRect.x = fDispX;
					vScreenRect.y = fPopupPaperY + fPopupPaperTopBotHeight + fPopupPaperMidHeight;
					vScreenRect.width = fInterfaceDrawWidth;
					vScreenRect.height = fPopupPaperTopBotHeight;
					Graphics.DrawTexture( vScreenRect, taskMgrScript.paperBottom );
					vScreenRect.x = fDispX;
					vScreenRect.y = fPopupPaperY;
					vScreenRect.width = fInterfaceDrawWidth;
					vScreenRect.height = fPopupHeight;
					// With any button shown, the message keeps the top 66% of the popup and the
					// buttons go in the lower part.
					if( bPopupShowOK || bPopupShowCancel )
					{
						vScreenRect.height = vScreenRect.height * 0.66f;
					}
					if( iCurrentPopup == 1 )
					{
						OSDCamera.DropShadowLabel( vScreenRect, "Sorry, you need to set up a Mail Account first", pCameraTextStyle, TextAnchor.MiddleCenter, true );
					}
					else if( iCurrentPopup == 2 )
					{
						OSDCamera.DropShadowLabel( vScreenRect, "Sorry, you're already publishing a Photo to Facebook..", pCameraTextStyle, TextAnchor.MiddleCenter, true );
					}
					else if( iCurrentPopup == 3 )
					{
						OSDCamera.DropShadowLabel( vScreenRect, "Successfully published a Photo to Facebook..", pCameraTextStyle, TextAnchor.MiddleCenter, true );
					}
					else if( iCurrentPopup == 4 )
					{
						OSDCamera.DropShadowLabel( vScreenRect, "Can't connect to Facebook, try again later..", pCameraTextStyle, TextAnchor.MiddleCenter, true );
					}
					else if( iCurrentPopup == 5 )
					{
						OSDCamera.DropShadowLabel( vScreenRect, "Log in to Facebook?", pCameraTextStyle, TextAnchor.MiddleCenter, true );
					}
					// The buttons start 3/4 of the way down the shortened message rect and are
					// half its height. With both buttons, each is half the width, with OK on the
					// left and Cancel on the right. For example, a 276.48-unit popup gives a
					// 182.48 message rect, buttons 136.86 lower and 91.24 tall.
					if( bPopupShowOK && bPopupShowCancel )
					{
						rPopupOKRect = vScreenRect;
						rPopupOKRect.y = rPopupOKRect.y + ( vScreenRect.height / 4 ) * 3;
						rPopupOKRect.height = rPopupOKRect.height / 2;
						rPopupOKRect.width = rPopupOKRect.width / 2;
						Graphics.DrawTexture( rPopupOKRect, pPopupButtonImage );
						OSDCamera.DropShadowLabel( rPopupOKRect, "OK", pCameraTextStyle, TextAnchor.MiddleCenter, true );
						rPopupCancelRect = rPopupOKRect;
						rPopupCancelRect.x = rPopupCancelRect.x + rPopupCancelRect.width;
						Graphics.DrawTexture( rPopupCancelRect, pPopupButtonImage );
						OSDCamera.DropShadowLabel( rPopupCancelRect, "Cancel", pCameraTextStyle, TextAnchor.MiddleCenter, true );
					}
					else if( bPopupShowOK )
					{
						rPopupOKRect = vScreenRect;
						rPopupOKRect.y = rPopupOKRect.y + ( vScreenRect.height / 4 ) * 3;
						rPopupOKRect.height = rPopupOKRect.height / 2;
						Graphics.DrawTexture( rPopupOKRect, pPopupButtonImage );
						OSDCamera.DropShadowLabel( rPopupOKRect, "OK", pCameraTextStyle, TextAnchor.MiddleCenter, true );
					}
					else if( bPopupShowCancel )
					{
						rPopupCancelRect = vScreenRect;
						rPopupCancelRect.y = rPopupCancelRect.y + ( vScreenRect.height / 4 ) * 3;
						rPopupCancelRect.height = rPopupCancelRect.height / 2;
						Graphics.DrawTexture( rPopupCancelRect, pPopupButtonImage );
						OSDCamera.DropShadowLabel( rPopupCancelRect, "Cancel", pCameraTextStyle, TextAnchor.MiddleCenter, true );
					}
				}
			}
			// The capture happens at the end of this repaint, after the phase-based drawing. While
			// the phase is TAKE_PICTURE this component draws nothing, so none of its overlay
			// appears in the shot. Clearing the request is what lets Update move on to the flash.
			if( SysInfoLibPlugin.SI_ScreenshotRequested( ) == 1 )
			{
				Debug.Log( "Important: Getting requested screenshot" );
				SysInfoLibPlugin.SI_GetScreenshot( );
				Debug.Log( "Important: Clearing requested screenshot" );
				SysInfoLibPlugin.SI_ClearScreenshotRequest( );
			}
		}
	}
}

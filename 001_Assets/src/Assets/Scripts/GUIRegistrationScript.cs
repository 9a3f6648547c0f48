/*
 * Runs the online account registration screen: it draws a form for a user name and e-mail address,
 * watches the user's input, and steps the account server requests through to completion. Awake
 * loads textures and lays out the screen, then either starts a Game Center auto-login or offers a
 * Facebook popup. Each frame, Update sends input either to the form or to the suggested-names list
 * and polls three phase flags in order: verifyingUserName, then tryingToConnect, then
 * waitingTologinInExistingAccount. Each of these waits on the online manager's error code and the
 * parent menu's popup timer. OnGUI copies the typed text back into editUserName and editUserEmail
 * and enables or disables the register button. Every way out of the screen calls EndScene, which
 * releases the textures and destroys this component.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIRegistrationScript : MonoBehaviour
{
	public MenuControllerScript parentScript;
	public TaskManagerScript taskMgrScript;
	public OnlineMultiplayerManagerScript onlineMgrScript;
	/// <summary>
	/// Holds the sanitised text of the e-mail field. OnGUI refreshes it on every GUI event, and the
	/// register and success paths send it to the server and store it in the profile.
	/// </summary>
	public string editUserEmail = string.Empty;
	/// <summary>
	/// Holds the sanitised text of the name field, refreshed the same way as editUserEmail.
	/// Sanitising is skipped during a Game Center auto-login, and requests add "gc_" in front of it
	/// when Game Center is signed in.
	/// </summary>
	public string editUserName = string.Empty;
	/// <summary>
	/// Set once a RegisterAccount request has started. Update polls it until the request succeeds,
	/// fails or times out.
	/// </summary>
	public bool tryingToConnect;
	/// <summary>
	/// Set while a CheckUsernameAvailable request is pending. Update turns its outcome into either
	/// a RegisterAccount request or a popup.
	/// </summary>
	public bool verifyingUserName;
	/// <summary>
	/// Set when registration says the Game Center account already exists and ConnectToServer has
	/// been started to log into that account instead.
	/// </summary>
	public bool waitingTologinInExistingAccount;
	public UITextObject userNameTextObject;
	public UITextObject userEmailTextObject;
	public UITextObject userNameTitleObject;
	public UITextObject userEmailTitleObject;
	public UIPaperObject paperBackground;
	public UIHeaderStickerObject headerStickerObject;
	public UIButtonObject backButton;
	public UIButtonObject registerButton;
	public Texture2D onlineTexture;
	public Texture2D registerButtonTexture;
	public Texture2D stickerOnline;
	public UITextureObject titleObject;
	public Texture2D boostsWhiteBGBox;
	public UITextureObject titleStickerObject;
	/// <summary>
	/// Set by OnGUI whenever the name field is empty. While it is set, the register button is
	/// neither highlighted nor clickable.
	/// </summary>
	public bool disableRegisterButton;
	/// <summary>
	/// Once set, Update stops reading input and animates both buttons off screen. For the back
	/// path, the scene ends only after both buttons report OFF_SCREEN.
	/// </summary>
	public bool transitionAway;
	/// <summary>
	/// NUMBER_ID is the "nothing clicked" value that SetupScreen assigns. Only BACK makes the
	/// transition-out code end the scene.
	/// </summary>
	public RegButtonIDs clickedButton;
	public string uniqueDeviceID;
	public string idfa;
	public bool yesButtonClicked;
	public bool noButtonClicked;
	/// <summary>
	/// Switches both drawing and input between the registration form and the list of suggested user
	/// names.
	/// </summary>
	public bool displaySuggestionsList;
	/// <summary>
	/// Set when the user accepts the Facebook popup. Update clears it as soon as FacebookUtil stops
	/// logging in.
	/// </summary>
	public bool registerUsingFacebook;
	/// <summary>
	/// These are paper mid-section heights in unscaled units. The paper uses LARGE_HEIGHT while the
	/// suggestion list is shown and goes back to NORMAL_HEIGHT when a suggestion is picked.
	/// </summary>
	public float NORMAL_HEIGHT = 166f;
	public float LARGE_HEIGHT = 260f;
	/// <summary>
	/// True only for the registration that Awake starts by itself for a signed-in Game Center
	/// player. It turns off name sanitising, and a conflict clears the stored profile and then
	/// resets the flag.
	/// </summary>
	public bool bAttemptingAutoGCLogin;
	public UIInputData uiInput;
	public UISideBlocks sideBlocks;
	public float posX;
	public float posY;
	public Texture2D tempBGTexture;
	/// <summary>
	/// Counts how many of the two buttons are off screen in the current frame. It is reset to zero
	/// before each count.
	/// </summary>
	public int doneCount;
	/// <summary>
	/// Parallel arrays that SetupSuggestionsList sizes from the number of suggested user names.
	/// OnGUI draws the same index from both.
	/// </summary>
	public UIButtonObject[] suggestedUserNameButtons;
	public UILineObject[] divisionLines;

	public virtual void Awake()
	{
		// Finds the shared managers first, because SetupScreen and the auto-login below both use
		// taskMgrScript and onlineMgrScript.
		GameObject gameObject = null;
		gameObject = GameObject.Find("ApplicationController");
		if ((bool)gameObject)
		{
			taskMgrScript = (TaskManagerScript)gameObject.GetComponent(typeof(TaskManagerScript));
			onlineMgrScript = (OnlineMultiplayerManagerScript)gameObject.GetComponent(typeof(OnlineMultiplayerManagerScript));
		}
		parentScript = (MenuControllerScript)GetComponent(typeof(MenuControllerScript));
		uniqueDeviceID = SysInfoLibPlugin.SI_GetHardwareID();
		idfa = string.Empty;
		// The textures must be loaded before SetupScreen, since SetupScreen sizes its rectangles
		// from their widths and heights. SetupScreen also fills editUserName from the profile,
		// which the auto-login request just below sends.
		LoadUIAssetRegistration();
		SetupScreen();
		bAttemptingAutoGCLogin = false;
		// When a Game Center player is already signed in, the screen registers straight away, as
		// if the register button had been pressed, using the stored name with the "gc_" prefix.
		if (GCLibPlugin.GCLib_IsAuthenticated() == 1 && GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1)
		{
			bAttemptingAutoGCLogin = true;
			clickedButton = RegButtonIDs.REGISTER;
			verifyingUserName = true;
			parentScript.DefinePopup(PopupMessageType.REGISTERING, null, PopupType.NOTICE, PopupSize.SMALL);
			StartCoroutine(onlineMgrScript.CheckUsernameAvailable("gc_" + editUserName, editUserEmail, uniqueDeviceID));
		}
		else if (!taskMgrScript.disableFacebook)
		{
			// Without Game Center, the first thing the user sees is the offer to fill the form
			// from Facebook, unless the task manager has Facebook turned off.
			parentScript.DefinePopup(PopupMessageType.REGISTER_USING_FACEBOOK, null, PopupType.YES_NO_IMGCONFIRM, PopupSize.SMALL);
		}
	}

	public virtual void LoadUIAssetRegistration()
	{
		onlineTexture = TextureUtil.LoadTexture("Button_Online");
		stickerOnline = TextureUtil.LoadTexture("sticker_online");
		registerButtonTexture = TextureUtil.LoadTexture("Button_register");
		boostsWhiteBGBox = TextureUtil.LoadTexture("Flashes");
	}

	/// <summary>
	/// Builds every widget from positions given in unscaled reference units. Each x value adds the
	/// platform X offset and is multiplied by uiScaleFactor, so at a scale of 1 and an offset of 0
	/// the title sits at (111, 24). The method then resets all flow flags and the shared input
	/// state.
	/// </summary>
	public virtual void SetupScreen()
	{
		Vector2 buttonHighlightSpeed = new Vector2(0.1f, 0.1f);
		float num = 12f;
		Rect buttonRect = default(Rect);
		sideBlocks = new UISideBlocks();
		buttonRect.x = (111f + (float)taskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
		buttonRect.y = 24f * TaskManagerScript.uiScaleFactor.y;
		buttonRect.width = (float)onlineTexture.width * TaskManagerScript.uiScaleFactor.x;
		buttonRect.height = (float)onlineTexture.height * TaskManagerScript.uiScaleFactor.y;
		titleObject = new UITextureObject(buttonRect, onlineTexture);
		titleObject.m_rotation = -10;
		buttonRect.x = (24f + (float)taskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
		buttonRect.y = 28f * TaskManagerScript.uiScaleFactor.y;
		buttonRect.width = (float)stickerOnline.width * TaskManagerScript.uiScaleFactor.x;
		buttonRect.height = (float)stickerOnline.height * TaskManagerScript.uiScaleFactor.y;
		titleStickerObject = new UITextureObject(buttonRect, stickerOnline);
		buttonRect.x = (26f + (float)taskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
		buttonRect.y = 188f * TaskManagerScript.uiScaleFactor.y;
		buttonRect.width = (float)taskMgrScript.paperTop.width * TaskManagerScript.uiScaleFactor.x;
		buttonRect.height = (float)taskMgrScript.paperTop.height * TaskManagerScript.uiScaleFactor.y;
		paperBackground = new UIPaperObject(buttonRect, 2, 0f, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		buttonRect.x = (152f + (float)taskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
		buttonRect.y = 164f * TaskManagerScript.uiScaleFactor.y;
		buttonRect.width = (float)taskMgrScript.headerSticker.width * 1.2f * TaskManagerScript.uiScaleFactor.x;
		buttonRect.height = (float)taskMgrScript.headerSticker.height * TaskManagerScript.uiScaleFactor.y;
		headerStickerObject = new UIHeaderStickerObject(buttonRect, -4.4f, taskMgrScript.headerSticker, "Last Step!");
		buttonRect.x = (4f + (float)taskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
		buttonRect.y = 865f * TaskManagerScript.uiScaleFactor.y;
		buttonRect.width = (float)taskMgrScript.buttonBack.width * TaskManagerScript.uiScaleFactor.x;
		buttonRect.height = (float)taskMgrScript.buttonBack.height * TaskManagerScript.uiScaleFactor.y;
		backButton = new UIButtonObject(buttonRect, buttonRect, 0f, string.Empty, TextStyle.WHITE, taskMgrScript.buttonBack, num, 0.423f, buttonHighlightSpeed);
		backButton.MoveTo(new Vector2(buttonRect.x, backButton.m_position.y));
		// Centres the register button across the UI width. For example, with UIWidth 640, a
		// texture 200 pixels wide and a scale of 1, x = 320 − 100 = 220.
		buttonRect.x = (float)taskMgrScript.UIWidth / 2f - (float)registerButtonTexture.width * TaskManagerScript.uiScaleFactor.x / 2f;
		buttonRect.y = 618f * TaskManagerScript.uiScaleFactor.y;
		buttonRect.width = (float)registerButtonTexture.width * TaskManagerScript.uiScaleFactor.x;
		buttonRect.height = (float)registerButtonTexture.height * TaskManagerScript.uiScaleFactor.y;
		registerButton = new UIButtonObject(buttonRect, buttonRect, 0f, string.Empty, TextStyle.DROP_SHADOW, registerButtonTexture, num, 0.423f, buttonHighlightSpeed);
		registerButton.MoveTo(new Vector2(buttonRect.x, registerButton.m_position.y));
		editUserName = ProfileManager.GetOnlineUserName_Display();
		editUserEmail = ProfileManager.GetOnlineEmail();
		// Turns a missing profile value into an empty string, so later comparisons and string
		// concatenation never see null.
		if (string.IsNullOrEmpty(editUserName))
		{
			editUserName = string.Empty;
		}
		if (string.IsNullOrEmpty(editUserEmail))
		{
			editUserEmail = string.Empty;
		}
		buttonRect.x = (122f + (float)taskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
		buttonRect.y = 384f * TaskManagerScript.uiScaleFactor.y;
		buttonRect.width = 384f * TaskManagerScript.uiScaleFactor.x;
		buttonRect.height = 64f * TaskManagerScript.uiScaleFactor.y;
		// A Game Center name cannot be edited, so the field is created read-only.
		// UpdateRegistrationInteractions re-applies this every frame in case the sign-in state
		// changes.
		if (GCLibPlugin.GCLib_IsAuthenticated() == 1 && GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1)
		{
			userNameTextObject = new UITextObject(buttonRect, editUserName, TextStyle.BLACK, false, 0);
		}
		else
		{
			userNameTextObject = new UITextObject(buttonRect, editUserName, TextStyle.BLACK, true, 0);
		}
		// Each title label sits one row above its field: 64 units above the name field (at 320)
		// and 68 units above the e-mail field at 520 (at 452).
		buttonRect.y -= 64f * TaskManagerScript.uiScaleFactor.y;
		userNameTitleObject = new UITextObject(buttonRect, "Choose a Jenga Name", TextStyle.DROP_SHADOW, false, 0);
		userNameTitleObject.m_anchor = TextAnchor.MiddleLeft;
		buttonRect.y = 520f * TaskManagerScript.uiScaleFactor.y;
		userEmailTextObject = new UITextObject(buttonRect, editUserEmail, TextStyle.BLACK, true, 1);
		userEmailTextObject.SetPropertyEmailText(true);
		buttonRect.y -= 68f * TaskManagerScript.uiScaleFactor.y;
		userEmailTitleObject = new UITextObject(buttonRect, "E-mail address", TextStyle.DROP_SHADOW, false, 0);
		userEmailTitleObject.m_anchor = TextAnchor.MiddleLeft;
		tryingToConnect = false;
		verifyingUserName = false;
		waitingTologinInExistingAccount = false;
		transitionAway = false;
		clickedButton = RegButtonIDs.NUMBER_ID;
		displaySuggestionsList = false;
		registerUsingFacebook = false;
		// Clears any error code left in the online manager by an earlier screen, so the polling in
		// Update does not act on it.
		onlineMgrScript.ClearError();
		uiInput = parentScript.GetUIInputData();
		uiInput.Reset();
	}

	public virtual void OnGUI()
	{
		// Draws nothing while a Chartboost interstitial covers the screen.
		if (ChartboostExample.IsInterstitialVisible())
		{
			return;
		}
		UITextObject.ApplyGUIShift();
		sideBlocks.Draw(TaskManagerScript.uiSmallWindowWidth, taskMgrScript.currentUIStage);
		paperBackground.Draw();
		titleStickerObject.Draw();
		titleObject.Draw();
		headerStickerObject.Draw();
		if (displaySuggestionsList)
		{
			// Draws button i and the line beneath it. Both arrays have the same length, so one
			// index serves both.
			for (int i = 0; i < suggestedUserNameButtons.Length; i++)
			{
				suggestedUserNameButtons[i].Draw();
				divisionLines[i].Draw();
			}
		}
		else
		{
			// Draws the optional full-screen background only on Repaint events, because
			// Graphics.DrawTexture only draws during repaint.
			if (tempBGTexture && UnityEngine.Event.current.type.Equals(EventType.Repaint))
			{
				Graphics.DrawTexture(new Rect(0f, 0f, (float)tempBGTexture.width * TaskManagerScript.uiScaleFactor.x, (float)tempBGTexture.height * TaskManagerScript.uiScaleFactor.y), tempBGTexture);
			}
			userNameTitleObject.Draw();
			userEmailTitleObject.Draw();
			userNameTextObject.Draw();
			userEmailTextObject.Draw();
			registerButton.Draw();
			// Compares the stored values with the field text to log changes. The e-mail is
			// compared after sanitising, while the name is compared raw.
			if (editUserName != userNameTextObject.GetText() || editUserEmail != ProfileManager.SanitiseOnlineEmail(userEmailTextObject.GetText()))
			{
				Debug.Log("2) NAME / EMAIL SET: name[" + editUserName + " -> " + userNameTextObject.GetText() + "] email[" + editUserEmail + " -> " + ProfileManager.SanitiseOnlineEmail(userEmailTextObject.GetText()) + "]");
			}
			// The text fields own the typed text. Copying it back on every GUI event keeps
			// editUserName and editUserEmail current before Update reads them.
			editUserName = userNameTextObject.GetText();
			editUserEmail = userEmailTextObject.GetText();
			if (!bAttemptingAutoGCLogin && !string.IsNullOrEmpty(editUserName))
			{
				editUserName = ProfileManager.SanitiseOnlineUserName(editUserName);
			}
			if (!string.IsNullOrEmpty(editUserEmail))
			{
				editUserEmail = ProfileManager.SanitiseOnlineEmail(editUserEmail);
			}
			// An empty name greys out the register button and blocks clicks. An empty e-mail is
			// allowed.
			if (string.IsNullOrEmpty(editUserName))
			{
				registerButton.m_textObject.m_style = TextStyle.BLACK;
				disableRegisterButton = true;
			}
			else
			{
				registerButton.m_textObject.m_style = TextStyle.DROP_SHADOW;
				disableRegisterButton = false;
			}
		}
		backButton.Draw();
		// Drawn last so the popup appears above every other widget.
		if (parentScript.GetDisplayPopup())
		{
			parentScript.DisplayPopup();
		}
	}

	/// <summary>
	/// Handles input while the suggestion list is open. While the pointer is held, buttons get
	/// Check(…, false); on release they get Check(…, true) to test for a click. A released back
	/// button or the Escape key only closes the list and does not leave the screen.
	/// </summary>
	public virtual void UpdateSuggestionsInteractions()
	{
		int i = default(int);
		if (uiInput.m_pressed || uiInput.m_touching)
		{
			backButton.Check(uiInput.m_position, false);
			i = 0;
			while (i < suggestedUserNameButtons.Length)
			{
				suggestedUserNameButtons[i].Check(uiInput.m_position, false);
				i++;
			}
		}
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			displaySuggestionsList = false;
		}
		else if (uiInput.m_released)
		{
			if (backButton.Check(uiInput.m_position, true))
			{
				displaySuggestionsList = false;
			}
			else
			{
				for (i = 0; i < suggestedUserNameButtons.Length; i++)
				{
					// Stops at the first suggestion hit. It copies that name into the name field,
					// and OnGUI then copies it into editUserName, before shrinking the paper back.
					if (suggestedUserNameButtons[i].Check(uiInput.m_position, true))
					{
						userNameTextObject.SetText(onlineMgrScript.GetSuggestedUsername(i));
						displaySuggestionsList = false;
						paperBackground.SetMidSectionHeight(NORMAL_HEIGHT * TaskManagerScript.uiScaleFactor.y);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles input on the registration form and on any popup over it. A release with no popup
	/// shown triggers back or register. A release with a popup shown is handled according to the
	/// popup's message type.
	/// </summary>
	public virtual void UpdateRegistrationInteractions()
	{
		if (GCLibPlugin.GCLib_IsAuthenticated() == 1 && GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1)
		{
			userNameTextObject.SetEditable(false);
		}
		else
		{
			userNameTextObject.SetEditable(true);
		}
		userEmailTextObject.Check(uiInput.m_position, false);
		userNameTextObject.Check(uiInput.m_position, false);
		// Buttons are only highlighted while no popup is shown. Otherwise the press goes to the
		// popup's Yes/No or OK buttons.
		if ((uiInput.m_pressed || uiInput.m_touching) && !parentScript.GetDisplayPopup())
		{
			backButton.Check(uiInput.m_position, false);
			if (!disableRegisterButton)
			{
				registerButton.Check(uiInput.m_position, false);
			}
		}
		else if (parentScript.GetPopupType() == PopupType.YES_NO || parentScript.GetPopupType() == PopupType.YES_NO_IMGCONFIRM)
		{
			parentScript.CheckPopupYesClicked(uiInput);
			parentScript.CheckPopupNoClicked(uiInput);
		}
		else if (parentScript.GetPopupType() == PopupType.OKAY)
		{
			parentScript.CheckPopupOKClicked(uiInput);
		}
		if (uiInput.m_released && !parentScript.GetDisplayPopup())
		{
			// Clears the release flag so the same release is not handled again.
			uiInput.m_released = false;
			userEmailTextObject.Check(uiInput.m_position, true);
			userNameTextObject.Check(uiInput.m_position, true);
			// The Escape key is only read inside this release branch, so it counts as back only in
			// a frame where a release happens with no popup shown.
			if (backButton.Check(uiInput.m_position, true) || Input.GetKeyUp(KeyCode.Escape))
			{
				clickedButton = RegButtonIDs.BACK;
				transitionAway = true;
			}
			if (!disableRegisterButton && registerButton.Check(uiInput.m_position, true))
			{
				clickedButton = RegButtonIDs.REGISTER;
				Debug.Log("REGISTER PRESSED");
				// Reads and sanitises the fields again instead of relying on OnGUI's copy, so the
				// request carries exactly what is in the fields at the moment of the click.
				editUserName = userNameTextObject.GetText();
				if (!bAttemptingAutoGCLogin && !string.IsNullOrEmpty(editUserName))
				{
					editUserName = ProfileManager.SanitiseOnlineUserName(editUserName);
				}
				editUserEmail = userEmailTextObject.GetText();
				if (!string.IsNullOrEmpty(editUserEmail))
				{
					editUserEmail = ProfileManager.SanitiseOnlineEmail(editUserEmail);
				}
				UITextObject.HideAllKeyboards();
				verifyingUserName = true;
				parentScript.DefinePopup(PopupMessageType.REGISTERING, null, PopupType.NOTICE, PopupSize.SMALL);
				// Game Center accounts are checked with "gc_" in front of the name. Update later
				// reads the result through verifyingUserName.
				if (GCLibPlugin.GCLib_IsAuthenticated() == 1 && GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1)
				{
					StartCoroutine(onlineMgrScript.CheckUsernameAvailable("gc_" + editUserName, editUserEmail, uniqueDeviceID));
				}
				else
				{
					StartCoroutine(onlineMgrScript.CheckUsernameAvailable(editUserName, editUserEmail, uniqueDeviceID));
				}
			}
		}
		else if (uiInput.m_released)
		{
			if (parentScript.GetPopupType() == PopupType.YES_NO || parentScript.GetPopupType() == PopupType.YES_NO_IMGCONFIRM)
			{
				yesButtonClicked = parentScript.CheckPopupYesClicked(uiInput);
				noButtonClicked = parentScript.CheckPopupNoClicked(uiInput);
				// The answer is acted on by the popup's message type. Yes on a suggestions popup
				// opens the list. Yes on the Facebook offer starts a login and leaves Update to
				// fill the fields. Yes on an outdated-app popup leaves to the main menu and opens
				// the purchase link.
				if (yesButtonClicked)
				{
					yesButtonClicked = false;
					uiInput.Reset();
					parentScript.CheckPopupYesClicked(uiInput);
					if (parentScript.GetPopupMessageType() == PopupMessageType.USERNAME_UNAVAILABLE_WITH_SUGGESTIONS)
					{
						SetupSuggestionsList();
						parentScript.ClosePopup();
					}
					else if (parentScript.GetPopupMessageType() == PopupMessageType.REGISTER_USING_FACEBOOK)
					{
						registerUsingFacebook = true;
						// If Facebook is already logged in or logging in, the offer popup stays
						// open. Update closes it once FacebookUtil is no longer logging in.
						if (!FacebookUtil.GetIsLoggedIn() && !FacebookUtil.GetIsLoggingIn())
						{
							FacebookUtil.LogIn();
							parentScript.DefinePopup(PopupMessageType.GETTING_FACEBOOK_DETAILS, null, PopupType.NOTICE, PopupSize.SMALL);
						}
					}
					else if (parentScript.GetPopupMessageType() == PopupMessageType.APPLICATION_OUTDATED)
					{
						parentScript.ClosePopup();
						EndScene();
						parentScript.NavigateBackToMainMenuUI();
						SysInfoLibPlugin.SI_GoToAppPurchaseLink();
					}
				}
				else if (noButtonClicked)
				{
					noButtonClicked = false;
					uiInput.Reset();
					parentScript.CheckPopupNoClicked(uiInput);
					// Answering No to an outdated-app popup still leaves the screen. Any other No
					// just closes the popup.
					if (parentScript.GetPopupMessageType() == PopupMessageType.APPLICATION_OUTDATED)
					{
						EndScene();
						parentScript.NavigateBackToMainMenuUI();
					}
					parentScript.ClosePopup();
				}
			}
			else if (parentScript.GetPopupType() == PopupType.OKAY && parentScript.CheckPopupOKClicked(uiInput))
			{
				// An OK clears transitionAway so input is read again. The branches below choose
				// between leaving the screen, offering Facebook again, or simply closing the
				// popup.
				transitionAway = false;
				uiInput.Reset();
				if (parentScript.GetPopupMessageType() == PopupMessageType.CONNECTION_FAILED || parentScript.GetPopupMessageType() == PopupMessageType.SERVER_DOWN_MAINTENANCE)
				{
					EndScene();
					parentScript.NavigateBackToMainMenuUI();
				}
				else if (parentScript.GetPopupMessageType() == PopupMessageType.GC_ACCOUNT_LINKED_TO_DIFF_DEVICE)
				{
					// When the Game Center account is tied to another device, the Facebook offer
					// is shown again unless the platform code is 16. On platform 16 the popup just
					// closes.
					if (SysInfoLibPlugin.SI_GetPlatform() != 16)
					{
						parentScript.DefinePopup(PopupMessageType.REGISTER_USING_FACEBOOK, null, PopupType.YES_NO_IMGCONFIRM, PopupSize.SMALL);
					}
					else
					{
						parentScript.ClosePopup();
					}
				}
				else
				{
					parentScript.ClosePopup();
				}
			}
		}
	}

	/// <summary>
	/// Runs the frame logic in this order: input, Facebook polling, button animation, then the
	/// three request phases. A phase flag may start the next phase within the same frame, for
	/// example a finished username check that starts RegisterAccount.
	/// </summary>
	public virtual void Update()
	{
		sideBlocks.Update(uiInput);
		if (!transitionAway)
		{
			uiInput = parentScript.GetUIInputData();
			if (!displaySuggestionsList)
			{
				UpdateRegistrationInteractions();
			}
			else
			{
				UpdateSuggestionsInteractions();
			}
		}
		// Polls the Facebook login that was started from the popup. Once it is no longer logging
		// in, the fields are filled if the login worked, and either Facebook popup is closed.
		if (registerUsingFacebook && !FacebookUtil.GetIsLoggingIn())
		{
			registerUsingFacebook = false;
			if (FacebookUtil.GetIsLoggedIn())
			{
				userEmailTextObject.SetText(FacebookUtil.GetEmail());
				userNameTextObject.SetText(FacebookUtil.GetName());
			}
			else
			{
				Debug.Log("Not logged in via facebook, so we'll just default to a regular account");
			}
			if (parentScript.GetPopupMessageType() == PopupMessageType.GETTING_FACEBOOK_DETAILS || parentScript.GetPopupMessageType() == PopupMessageType.REGISTER_USING_FACEBOOK)
			{
				parentScript.ClosePopup();
			}
		}
		// While transitioning, input is ignored and both buttons shrink. Only a BACK exit waits
		// for both buttons to report OFF_SCREEN (doneCount reaches 2) before ending the scene. A
		// successful registration ends the scene directly in the code below.
		if (transitionAway)
		{
			sideBlocks.SetTransistionOut();
			doneCount = 0;
			uiInput.m_released = false;
			backButton.SetTransitioningOut(isTransitioningOut: true);
			backButton.Update(uiInput, false);
			backButton.PerformShrinkAnimation();
			if (backButton.m_transitionState == ButtonTransitionState.OFF_SCREEN)
			{
				doneCount++;
			}
			registerButton.SetTransitioningOut(isTransitioningOut: true);
			registerButton.Update(uiInput, false);
			registerButton.PerformShrinkAnimation();
			if (registerButton.m_transitionState == ButtonTransitionState.OFF_SCREEN)
			{
				doneCount++;
			}
			if (doneCount >= 2)
			{
				if (clickedButton == RegButtonIDs.BACK)
				{
					EndScene();
					parentScript.NavigateBackUI();
				}
			}
		}
		else
		{
			backButton.Update(uiInput, false);
			backButton.PerformShakeAnimation();
			registerButton.Update(uiInput, false);
			registerButton.PerformShakeAnimation();
		}
		// Handles the username check. A ServerError shows CONNECTION_FAILED while the popup
		// duration is at most 28. The finished result is acted on only while the duration is at
		// most 27. If the request is still running once the duration is no longer above zero, it
		// counts as a connection failure.
		if (verifyingUserName)
		{
			if (!(parentScript.GetDisplayPopupDuration() > 28f) && onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerError)
			{
				verifyingUserName = false;
				parentScript.DefinePopup(PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL);
				onlineMgrScript.ClearError();
			}
			if (!onlineMgrScript.GetRegistrationInProgress())
			{
				if (!(parentScript.GetDisplayPopupDuration() > 27f))
				{
					// For a Game Center player, either answer leads to RegisterAccount with the
					// "gc_" name. Otherwise an existing account means the name is taken, and a
					// missing account means registration can go ahead.
					if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.AccountAlreadyExists || onlineMgrScript.GetError() == OnlineMgrErrorCodes.AccountDoesNotExist)
					{
						verifyingUserName = false;
						if (GCLibPlugin.GCLib_IsAuthenticated() == 1 && GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1)
						{
							tryingToConnect = true;
							StartCoroutine(onlineMgrScript.RegisterAccount("gc_" + editUserName, editUserEmail, uniqueDeviceID));
						}
						else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.AccountAlreadyExists)
						{
							onlineMgrScript.ClearError();
							if (onlineMgrScript.GetNumberSuggestedUsernames() > 0)
							{
								parentScript.DefinePopup(PopupMessageType.USERNAME_UNAVAILABLE_WITH_SUGGESTIONS, null, PopupType.YES_NO, PopupSize.SMALL);
							}
							else
							{
								parentScript.DefinePopup(PopupMessageType.USERNAME_UNAVAILABLE_NO_SUGGESTIONS, null, PopupType.OKAY, PopupSize.SMALL);
							}
						}
						else
						{
							tryingToConnect = true;
							StartCoroutine(onlineMgrScript.RegisterAccount(editUserName, editUserEmail, uniqueDeviceID));
						}
					}
					else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.UsernameAlreadyUsed)
					{
						verifyingUserName = false;
						// A name conflict during the automatic Game Center login wipes the stored
						// name and e-mail and empties both fields. The
						// GC_ACCOUNT_LINKED_TO_DIFF_DEVICE popup then follows, and its OK may
						// offer Facebook.
						if (bAttemptingAutoGCLogin)
						{
							ProfileManager.SetOnlineUserName(null);
							ProfileManager.SetOnlineEmail(null);
							editUserName = string.Empty;
							editUserEmail = string.Empty;
							ProfileManager.SetEmailMessageDisplayed(setFlag: false);
							userEmailTextObject.SetText(string.Empty);
							userNameTextObject.SetText(string.Empty);
							parentScript.ClosePopup();
							bAttemptingAutoGCLogin = false;
							parentScript.DefinePopup(PopupMessageType.GC_ACCOUNT_LINKED_TO_DIFF_DEVICE, null, PopupType.OKAY, PopupSize.SMALL);
						}
						else if (onlineMgrScript.GetNumberSuggestedUsernames() > 0)
						{
							parentScript.DefinePopup(PopupMessageType.USERNAME_UNAVAILABLE_WITH_SUGGESTIONS, null, PopupType.YES_NO, PopupSize.SMALL);
						}
						else
						{
							parentScript.DefinePopup(PopupMessageType.USERNAME_UNAVAILABLE_NO_SUGGESTIONS, null, PopupType.OKAY, PopupSize.SMALL);
						}
						onlineMgrScript.ClearError();
					}
					else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.AppVersionOutdated)
					{
						onlineMgrScript.ClearError();
						verifyingUserName = false;
						parentScript.DefinePopup(PopupMessageType.APPLICATION_OUTDATED, null, PopupType.YES_NO, PopupSize.SMALL);
					}
					else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerDownForMaintenance)
					{
						onlineMgrScript.ClearError();
						verifyingUserName = false;
						parentScript.DefinePopup(PopupMessageType.SERVER_DOWN_MAINTENANCE, null, PopupType.OKAY, PopupSize.SMALL);
					}
				}
			}
			else if (!(parentScript.GetDisplayPopupDuration() > 0f))
			{
				verifyingUserName = false;
				parentScript.DefinePopup(PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL);
				onlineMgrScript.ClearError();
			}
		}
		// Handles the RegisterAccount request using the same duration limits as the username
		// check. A timeout here is reported only if CONNECTION_FAILED is not already the popup
		// being shown.
		if (tryingToConnect)
		{
			if (!(parentScript.GetDisplayPopupDuration() > 28f) && onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerError)
			{
				transitionAway = false;
				parentScript.DefinePopup(PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL);
				onlineMgrScript.ClearError();
			}
			if (!onlineMgrScript.GetRegistrationInProgress())
			{
				Debug.Log("ED1:Registration Error code  " + onlineMgrScript.GetError());
				if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.None)
				{
					// Setting transitionAway blocks input at once, even when the popup duration is
					// not yet at or below 27. The rest of the success path waits until it is.
					transitionAway = true;
					if (!(parentScript.GetDisplayPopupDuration() > 27f))
					{
						parentScript.ClosePopup();
						tryingToConnect = false;
						if (GCLibPlugin.GCLib_IsAuthenticated() == 1 && GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1)
						{
							// A Game Center profile stores "gc_" plus the player alias from the
							// Game Center plugin, not the text typed in the name field.
							ProfileManager.SetOnlineUserName("gc_" + GCLibPlugin.GCLib_GetLocalPlayerAlias());
						}
						else
						{
							ProfileManager.SetOnlineUserName(editUserName);
						}
						ProfileManager.SetOnlineEmail(editUserEmail);
						if (string.IsNullOrEmpty(editUserEmail))
						{
							ProfileManager.SetEmailMessageDisplayed(setFlag: false);
						}
						parentScript.DefinePopup(PopupMessageType.CONNECTING_JENGA_ONLINE, null, PopupType.NOTICE, PopupSize.SMALL);
						// Runs on the online manager instead of on this component. EndScene
						// destroys this component on the next line, and Unity stops coroutines
						// that belong to a destroyed MonoBehaviour.
						onlineMgrScript.StartCoroutine(onlineMgrScript.ConnectToServer(editUserName, editUserEmail, uniqueDeviceID));
						EndScene();
						parentScript.SetupAsynchMultiplayer();
					}
				}
				else if (!(parentScript.GetDisplayPopupDuration() > 27f))
				{
					tryingToConnect = false;
					if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.InvalidPassword)
					{
						if (bAttemptingAutoGCLogin)
						{
							ProfileManager.SetOnlineUserName(null);
							ProfileManager.SetOnlineEmail(null);
							editUserName = string.Empty;
							editUserEmail = string.Empty;
							ProfileManager.SetEmailMessageDisplayed(setFlag: false);
							userEmailTextObject.SetText(string.Empty);
							userNameTextObject.SetText(string.Empty);
							parentScript.ClosePopup();
							bAttemptingAutoGCLogin = false;
							parentScript.DefinePopup(PopupMessageType.GC_ACCOUNT_LINKED_TO_DIFF_DEVICE, null, PopupType.OKAY, PopupSize.SMALL);
							onlineMgrScript.ClearError();
						}
						else
						{
							parentScript.DefinePopup(PopupMessageType.INVALID_PASSWORD, null, PopupType.OKAY, PopupSize.SMALL);
							onlineMgrScript.ClearError();
						}
					}
					else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.AccountAlreadyExists)
					{
						// For a Game Center player, an existing account means logging into it.
						// ConnectToServer is started and the profile is stored now, and the
						// waitingTologinInExistingAccount phase below finishes the job.
						if (GCLibPlugin.GCLib_IsAuthenticated() == 1 && GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1)
						{
							waitingTologinInExistingAccount = true;
							parentScript.DefinePopup(PopupMessageType.CONNECTING_JENGA_ONLINE, null, PopupType.NOTICE, PopupSize.SMALL);
							StartCoroutine(onlineMgrScript.ConnectToServer(editUserName, editUserEmail, uniqueDeviceID));
							ProfileManager.SetOnlineUserName("gc_" + GCLibPlugin.GCLib_GetLocalPlayerAlias());
							ProfileManager.SetOnlineEmail(editUserEmail);
							if (string.IsNullOrEmpty(editUserEmail))
							{
								ProfileManager.SetEmailMessageDisplayed(setFlag: false);
							}
						}
						else
						{
							parentScript.DefinePopup(PopupMessageType.USERNAME_UNAVAILABLE_NO_SUGGESTIONS, null, PopupType.OKAY, PopupSize.SMALL);
						}
					}
					else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.EmailAddressAlreadyUsed)
					{
						if (bAttemptingAutoGCLogin)
						{
							ProfileManager.SetOnlineUserName(null);
							ProfileManager.SetOnlineEmail(null);
							editUserName = string.Empty;
							editUserEmail = string.Empty;
							// editUserEmail was emptied on the line above, so this check always
							// passes and the e-mail message flag is always cleared.
							if (string.IsNullOrEmpty(editUserEmail))
							{
								ProfileManager.SetEmailMessageDisplayed(setFlag: false);
							}
							userEmailTextObject.SetText(string.Empty);
							userNameTextObject.SetText(string.Empty);
							parentScript.ClosePopup();
							bAttemptingAutoGCLogin = false;
						}
						parentScript.DefinePopup(PopupMessageType.EMAIL_UNAVAILABLE, null, PopupType.OKAY, PopupSize.SMALL);
						onlineMgrScript.ClearError();
					}
					else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.AppVersionOutdated)
					{
						onlineMgrScript.ClearError();
						parentScript.DefinePopup(PopupMessageType.APPLICATION_OUTDATED, null, PopupType.YES_NO, PopupSize.SMALL);
					}
					else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerDownForMaintenance)
					{
						onlineMgrScript.ClearError();
						parentScript.DefinePopup(PopupMessageType.SERVER_DOWN_MAINTENANCE, null, PopupType.OKAY, PopupSize.SMALL);
					}
				}
			}
			else if (!(parentScript.GetDisplayPopupDuration() > 0f) && parentScript.GetPopupMessageType() != PopupMessageType.CONNECTION_FAILED)
			{
				tryingToConnect = false;
				DebugUtil.Log("PopupMessageType.CONNECTION_FAILED 4");
				parentScript.DefinePopup(PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL);
				onlineMgrScript.ClearError();
			}
		}
		// Waits for the ConnectToServer request started for an existing Game Center account.
		// Success ends the scene and opens asynchronous multiplayer once the popup duration is at
		// most 27. Errors are handled one at a time in the same way.
		if (waitingTologinInExistingAccount)
		{
			if (onlineMgrScript.GetSuccessfullyConneted())
			{
				transitionAway = true;
				if (!(parentScript.GetDisplayPopupDuration() > 27f))
				{
					waitingTologinInExistingAccount = false;
					parentScript.ClosePopup();
					EndScene();
					parentScript.SetupAsynchMultiplayer();
				}
			}
			else if (!(parentScript.GetDisplayPopupDuration() > 27f))
			{
				if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.InvalidPassword)
				{
					waitingTologinInExistingAccount = false;
					parentScript.DefinePopup(PopupMessageType.INVALID_PASSWORD, null, PopupType.OKAY, PopupSize.SMALL);
					onlineMgrScript.ClearError();
					// A rejected password clears the stored name and e-mail that were saved just
					// before the login began.
					ProfileManager.SetOnlineUserName(string.Empty);
					ProfileManager.SetOnlineEmail(string.Empty);
					ProfileManager.SetEmailMessageDisplayed(setFlag: false);
				}
				else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerError)
				{
					onlineMgrScript.ClearError();
					waitingTologinInExistingAccount = false;
					parentScript.DefinePopup(PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL);
				}
				else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.AccountDoesNotExist)
				{
					// AccountDoesNotExist only ends the wait. No popup is defined for it here.
					waitingTologinInExistingAccount = false;
					onlineMgrScript.ClearError();
				}
				else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.AppVersionOutdated)
				{
					onlineMgrScript.ClearError();
					waitingTologinInExistingAccount = false;
					parentScript.DefinePopup(PopupMessageType.APPLICATION_OUTDATED, null, PopupType.YES_NO, PopupSize.SMALL);
				}
				else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerDownForMaintenance)
				{
					onlineMgrScript.ClearError();
					waitingTologinInExistingAccount = false;
					parentScript.DefinePopup(PopupMessageType.SERVER_DOWN_MAINTENANCE, null, PopupType.OKAY, PopupSize.SMALL);
				}
			}
		}
	}

	/// <summary>
	/// Leaves the screen. Object.Destroy takes effect only after the current frame's update, so
	/// callers can keep running code, such as navigation, after this call. Dropping the texture
	/// references first allows UnloadUnusedAssets to free them.
	/// </summary>
	public virtual void EndScene()
	{
		UITextObject.HideAllKeyboards();
		onlineTexture = null;
		stickerOnline = null;
		registerButtonTexture = null;
		boostsWhiteBGBox = null;
		UnityEngine.Object.Destroy(this);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Turns the online manager's suggested user names into a tappable list and enlarges the paper
	/// to fit it. This must run before EndScene, because the line texture is taken from
	/// boostsWhiteBGBox.
	/// </summary>
	public virtual void SetupSuggestionsList()
	{
		Rect rect = default(Rect);
		float num = 50f * TaskManagerScript.uiScaleFactor.x;
		displaySuggestionsList = true;
		suggestedUserNameButtons = new UIButtonObject[onlineMgrScript.GetNumberSuggestedUsernames()];
		divisionLines = new UILineObject[onlineMgrScript.GetNumberSuggestedUsernames()];
		paperBackground.SetMidSectionHeight(LARGE_HEIGHT * TaskManagerScript.uiScaleFactor.y);
		for (int i = 0; i < suggestedUserNameButtons.Length; i++)
		{
			// Rows are 100 units apart. With a scale of 1, row 1 has its button at y = 390 and its
			// divider at y = 460, 70 units lower.
			rect.y = (float)(290 + i * 100) * TaskManagerScript.uiScaleFactor.y;
			rect.width = 520f * TaskManagerScript.uiScaleFactor.x;
			// Centres the 520-unit-wide button across the UI width, shifted left by the task
			// manager's position offset.
			rect.x = (float)taskMgrScript.UIWidth / 2f - rect.width / 2f - taskMgrScript.GetUIPositionOffsetX();
			rect.height = 36f * TaskManagerScript.uiScaleFactor.y;
			suggestedUserNameButtons[i] = new UIButtonObject(rect, rect, 0f, string.Empty, TextStyle.DROP_SHADOW, null, 12f, 0f, new Vector2(1f, 1f));
			suggestedUserNameButtons[i].m_textObject.m_anchor = TextAnchor.MiddleCenter;
			suggestedUserNameButtons[i].m_textObject.SetTextWithinBounds(onlineMgrScript.GetSuggestedUsername(i));
			// Each divider is inset 50 scaled units from both sides of the paper, so its width is
			// the paper width minus 100 at a scale of 1.
			rect.x = paperBackground.m_position.x + num;
			rect.y = (float)(360 + i * 100) * TaskManagerScript.uiScaleFactor.y;
			rect.width = paperBackground.m_position.width - 2f * num;
			rect.height = 4f * TaskManagerScript.uiScaleFactor.y;
			divisionLines[i] = new UILineObject(rect, boostsWhiteBGBox);
			divisionLines[i].SetColor(Color.black);
		}
	}
}

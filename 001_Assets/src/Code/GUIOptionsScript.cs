/*
 * Runs an options menu as a small state machine of sub-screens: the main button list, audio,
 * online, account, help and credits, plus two exits, one to contact support and one back to the
 * main menu. Each screen has a Setup method that builds its widgets into the shared
 * optionsScreenCollection, an Activate method that resets the back button's shake animation, and
 * an Update method that reads input and writes preferences through ProfileManager. QueueNewScreen
 * only records the target and starts the back button's shrink. Update then runs that animation,
 * and when it completes it calls SetNewScreen to build the next screen. OnGUI draws the current
 * collection, and EndScene drops the textures and destroys the component.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class GUIOptionsScript : MonoBehaviour
{
	public MenuControllerScript parentScript;
	public TaskManagerScript taskMgrScript;
	public OnlineMultiplayerManagerScript onlineMgrScript;
	private int MAX_ENVIRONMENTS = 2;
	/// <summary>
	/// Indexed by environIndex in SetupScreen, so environIndex must stay within 0..1 while this
	/// array keeps its two entries.
	/// </summary>
	public string[] environmentString = new string[]
	{
		"Environment A",
		"Environment B"
	};
	public int currentDefaultEnvironmentIndex;
	public string currentEnvironString;
	public string editNameInitial;
	public string editEmailInitial;
	public int environIndex;
	public bool doNotShowOSD = true;
	public bool showOSD;
	/// <summary>
	/// Set when a username/email change coroutine is started from the account screen. While it is
	/// true and a popup is showing, AccountSettingsUIUpdate polls onlineMgrScript instead of
	/// handling popup clicks.
	/// </summary>
	public bool waitingForUserRename;
	/// <summary>
	/// currentScreen selects which Update and OnGUI branch runs. nextScreen holds the queued target
	/// until the back button's shrink animation finishes and SetNewScreen copies it across.
	/// </summary>
	public OptionsScreenType currentScreen;
	public OptionsScreenType nextScreen;
	/// <summary>
	/// Built once in SetupScreen and reused as the paper background bounds by the audio, online,
	/// account and main setup methods. The help and credits setups build an identical local rect
	/// instead.
	/// </summary>
	public Rect paperRect;
	/// <summary>
	/// True from QueueNewScreen until the back button reports its animation complete. During that
	/// time Update skips the per-screen update methods.
	/// </summary>
	private bool transitioningOut;
	/// <summary>
	/// Replaced every Update from parentScript, so any Reset on it only affects the current frame's
	/// copy until the next fetch.
	/// </summary>
	public UIInputData uiInput;
	public Texture2D titleSettings;
	public Texture2D buttonFacebook;
	public Texture2D buttonSettings;
	public Texture2D sliderBG;
	public Texture2D sliderBGshort;
	public Texture2D sliderBlock;
	public Texture2D buttonPaperSlipTexture;
	public Texture2D sticker_SFX;
	public Texture2D sticker_Music;
	public Texture2D stickerOnline;
	public Texture2D stickerHighScore;
	public Texture2D stickerPlay;
	public Texture2D[] environmentBGTexture;
	public Texture2D[] environmentNameTexture;
	public Texture2D[] environmentUnlockMessageTexture;
	public Texture2D padlock;
	public Texture2D enviroLeftButton;
	public Texture2D enviroRightButton;
	public Texture2D jengaLogoTexture;
	public UISideBlocks sideBlocks;
	/// <summary>
	/// Filled by AddOptionScreenButton at index numOptionScreenButtons. The array is rebuilt with
	/// 16 slots for the main list and 7 for the help list, and adding past its length throws.
	/// </summary>
	public OptionScreenButton[] optionScreenButtons;
	public int numOptionScreenButtons;
	public UIButtonObject optionsBackButton;
	public UIPaperObject mainOptionsPaperBackground;
	public UITextureObject mainOptionsSetupTitle;
	public UITextureObject mainOptionsSetupCog;
	public ScreenCollection optionsScreenCollection;
	public UIPaperObject audioSettingsPaperBackground;
	public UIHeaderStickerObject audioSettingsHeaderSticker;
	public UITextureObject audioSettingsSetupTitle;
	public UITextureObject audioSettingsSetupCog;
	public UISliderObject audioSettingsSFXOption;
	public UITextObject audioSettingsSFXValueText;
	public UITextureObject audioSettingsSFXIcon;
	public UITextObject audioSettingsSFXIconText;
	public UISliderObject audioSettingsMusicOption;
	public UITextObject audioSettingsMusicValueText;
	public UITextureObject audioSettingsMusicIcon;
	public UITextObject audioSettingsMusicIconText;
	public int audioSettingsTitleX = 152;
	public int audioSettingsIconX = 56;
	public int audioSettingsTextX = 155;
	public int audioSettingsPercentX = 515;
	public UIEnvironmentSelectObject audioSettingsEnvironmentSelect;
	public UIPaperObject onlineOptionsPaperBackground;
	public UIHeaderStickerObject onlineOptionsHeaderSticker;
	public UITextureObject onlineOptionsSetupTitle;
	public UITextureObject onlineOptionsSetupCog;
	public UIToggleSliderObject onlineOptionsReportStatsSlider;
	public UITextObject onlineOptionsReportStatsTitle;
	public UITextureObject onlineOptionsReportStatsIcon;
	public UIToggleSliderObject onlineOptionsSubmitHiScoresSlider;
	public UITextObject onlineOptionsSubmitHiScoresTitle;
	public UITextureObject onlineOptionsSubmitHiScoresIcon;
	public UIButtonObject onlineOptionsFacebookConnectButton;
	public UITextObject onlineOptionsFacebookConnectTitle;
	public UITextureObject onlineOptionsFacebookConnectIcon;
	/// <summary>
	/// Mirrors the account text fields. OnGUI refreshes both from the fields and sanitises them
	/// each pass while the account screen is current.
	/// </summary>
	private string editName = string.Empty;
	private string editEmail = string.Empty;
	public UITextObject[] accountSettingOptions;
	public UIPaperObject accountSettingPaperBackground;
	public UITextureObject accountSettingsSetupTitle;
	public UITextureObject accountSettingsSetupCog;
	public UIHeaderStickerObject accountSettingsHeaderSticker;
	public UIButtonObject accountSettingsSignOutButton;
	public UIPaperObject helpScreenPaperObject;
	public UITextureObject helpScreenSetupTitle;
	public UITextureObject helpScreenSetupCog;
	public OptionsScreenType helpScreenType;
	public UITextureObject helpScreenTextureObject;
	public Texture2D helpScreenTexture;
	/// <summary>
	/// Slide targets for the credits back button, computed in SetupCreditsUI. The offscreen x is
	/// minus the button width, so the button ends fully past the left edge.
	/// </summary>
	public Vector2 optionsBackButtonOnscreenPosition;
	public Vector2 optionsBackButtonOffscreenPosition;
	public UITextureObject jengaLogo;
	public VerticalScrollList creditsList;
	public UIPaperObject creditScreenPaperObject;
	public virtual void Awake()
	{
		// Only taskMgrScript is guarded by the null check; onlineMgrScript below looks the object
		// up again without one.
		GameObject gameObject = null;
		gameObject = GameObject.Find("ApplicationController");
		if (gameObject)
		{
			taskMgrScript = (TaskManagerScript)gameObject.GetComponent(typeof(TaskManagerScript));
		}
		parentScript = (MenuControllerScript)GetComponent(typeof(MenuControllerScript));
		onlineMgrScript = (OnlineMultiplayerManagerScript)GameObject.Find("ApplicationController").GetComponent(typeof(OnlineMultiplayerManagerScript));
		waitingForUserRename = false;
		// Textures must be loaded before SetupScreen, because the first screen's setup sizes rects
		// from them through CreateRect(x, y, texture), which reads texture.width and
		// texture.height.
		LoadUIAssetOptions();
		SetupScreen();
	}

	public virtual void LoadUIAssetOptions()
	{
		titleSettings = TextureUtil.LoadTexture("Title_Settings");
		buttonFacebook = TextureUtil.LoadTexture("facebook_icon");
		buttonSettings = TextureUtil.LoadTexture("Button_Settings");
		sliderBG = TextureUtil.LoadTexture("SliderBG");
		sliderBGshort = TextureUtil.LoadTexture("SliderBGshort");
		sliderBlock = TextureUtil.LoadTexture("Slider_block");
		buttonPaperSlipTexture = TextureUtil.LoadTexture("Button_PaperSlip");
		sticker_SFX = TextureUtil.LoadTexture("Sticker_SFX");
		sticker_Music = TextureUtil.LoadTexture("Sticker_Music");
		stickerOnline = TextureUtil.LoadTexture("Sticker_Online");
		stickerHighScore = TextureUtil.LoadTexture("Sticker_HiScore");
		stickerPlay = TextureUtil.LoadTexture("Sticker_Play");
		// Each environment array has two slots, indexed by environment number. Slot 0 of the
		// unlock-message array is left null, so callers must handle a missing texture for that
		// environment.
		environmentBGTexture = new Texture2D[2];
		environmentBGTexture[0] = TextureUtil.LoadTexture("EnviroA_image");
		environmentBGTexture[1] = TextureUtil.LoadTexture("EnviroB_image");
		environmentNameTexture = new Texture2D[2];
		environmentNameTexture[0] = TextureUtil.LoadTexture("Apartment");
		environmentNameTexture[1] = TextureUtil.LoadTexture("Patio");
		environmentUnlockMessageTexture = new Texture2D[2];
		environmentUnlockMessageTexture[0] = null;
		environmentUnlockMessageTexture[1] = TextureUtil.LoadTexture("Build_24_Layers");
		padlock = TextureUtil.LoadTexture("padlock");
		enviroLeftButton = TextureUtil.LoadTexture("Large_Left_Arrow");
		enviroRightButton = TextureUtil.LoadTexture("Large_Right_Arrow");
		jengaLogoTexture = TextureUtil.LoadTexture("Jenga_logoFE");
	}

	/// <summary>
	/// Builds the first screen directly through SetNewScreen, with no outgoing transition.
	/// sideBlocks and uiInput must be assigned before that call, because SetNewScreen calls
	/// sideBlocks.SetTransistionIn and uiInput.Reset.
	/// </summary>
	public virtual void SetupScreen()
	{
		sideBlocks = new UISideBlocks();
		currentEnvironString = environmentString[environIndex];
		paperRect = CreateRect(26, 188, 590, 142);
		nextScreen = OptionsScreenType.NONE;
		transitioningOut = false;
		helpScreenType = OptionsScreenType.HELP;
		uiInput = parentScript.GetUIInputData();
		// Arriving from the lobby opens the account screen straight away; otherwise the main
		// option list (NONE) is shown.
		if (parentScript.GetTransitionToFromLobby())
		{
			nextScreen = OptionsScreenType.ACCOUNT;
		}
		else
		{
			nextScreen = OptionsScreenType.NONE;
		}
		SetNewScreen();
	}

	public virtual void SetupMainOptionsUI()
	{
		Rect symbol;
		symbol = default(Rect);
		// Capacity 16, but this method adds at most six buttons, five when the account button is
		// omitted. That means index 8, the untilted slot in AddOptionScreenButton, is never
		// reached here.
		optionScreenButtons = new OptionScreenButton[16];
		numOptionScreenButtons = 0;
		optionsBackButton = Controls.CreateBackButton(taskMgrScript.buttonBack);
		mainOptionsPaperBackground = new UIPaperObject(paperRect, 2, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		symbol = CreateRect(66, 19, titleSettings);
		mainOptionsSetupTitle = new UITextureObject(symbol, titleSettings);
		mainOptionsSetupTitle.m_position = symbol;
		symbol = CreateRect(241, 19, buttonSettings);
		mainOptionsSetupCog = new UITextureObject(symbol, buttonSettings);
		mainOptionsSetupCog.m_position = symbol;
		// Capacity 4 + 16 leaves room for the four fixed items below plus one slot per possible
		// option button.
		optionsScreenCollection = new ScreenCollection(new Rect(0, 0, Screen.width, Screen.height), 4 + 16);
		optionsScreenCollection.AddItem(mainOptionsPaperBackground);
		optionsScreenCollection.AddItem(optionsBackButton);
		optionsScreenCollection.AddItem(mainOptionsSetupCog);
		optionsScreenCollection.AddItem(mainOptionsSetupTitle);
		AddOptionScreenButton(OptionsScreenType.AUDIO, "Audio options", optionsScreenCollection);
		AddOptionScreenButton(OptionsScreenType.ONLINE, "Online options", optionsScreenCollection);
		Debug.Log("ProfileManager.GetOnlineUserName_Display () = [" + ProfileManager.GetOnlineUserName_Display() + "]");
		// The account button is shown only when the stored display name is neither null nor empty.
		// Signing out on the account screen clears that name, which hides the button on the next
		// build.
		if (ProfileManager.GetOnlineUserName_Display() != null && ProfileManager.GetOnlineUserName_Display() != string.Empty)
		{
			AddOptionScreenButton(OptionsScreenType.ACCOUNT, "Account settings", optionsScreenCollection);
		}
		AddOptionScreenButton(OptionsScreenType.HELP, "Help", optionsScreenCollection);
		AddOptionScreenButton(OptionsScreenType.CREDITS, "Credits", optionsScreenCollection);
		AddOptionScreenButton(OptionsScreenType.SUPPORT, "Contact Support", optionsScreenCollection);
	}

	/// <summary>
	/// Lays each new button out as one slot in a vertical stack under design point (320, 230), then
	/// adds it to the given collection and advances numOptionScreenButtons. Callers must reset the
	/// count and the array before building a new list.
	/// </summary>
	public virtual void AddOptionScreenButton(OptionsScreenType type, string name, ScreenCollection collectable)
	{
		optionScreenButtons[numOptionScreenButtons] = new OptionScreenButton();
		float width;
		// Width and height are the paper-slip texture size scaled by the UI scale factor. They are
		// used for centring and for the vertical step between buttons.
		width = buttonPaperSlipTexture.width * TaskManagerScript.uiScaleFactor.x;
		float height;
		height = buttonPaperSlipTexture.height * TaskManagerScript.uiScaleFactor.y;
		Rect rect;
		rect = default(Rect);
		rect = Controls.CreateRect(320, 230, buttonPaperSlipTexture);
		// Shifting left by half the scaled width centres the button on the design x. Moving down
		// by the index times the height stacks the buttons; for example, index 2 sits two scaled
		// texture heights below index 0.
		rect.x -= width / 2;
		rect.y += height * numOptionScreenButtons;
		optionScreenButtons[numOptionScreenButtons].optionScreenType = type;
		optionScreenButtons[numOptionScreenButtons].button = new UIButtonObject(rect, rect, 0, name, TextStyle.BLACK, buttonPaperSlipTexture, 0, 0, new Vector2(1, 1));
		// The slot at half the array length stays untilted. In the 7-slot help list that is index
		// 3, the fourth button; in the 16-slot main list it is index 8, which is never used.
		if (numOptionScreenButtons != optionScreenButtons.Length / 2)
		{
			float offset;
			offset = default(float);
			// The offset is random within ±8 design units, scaled by the horizontal UI factor, so
			// odd buttons land at a slightly different x each time the screen is built.
			offset = UnityEngine.Random.Range(-8f, 8f) * TaskManagerScript.uiScaleFactor.x;
			if (numOptionScreenButtons % 2 == 1)
			{
				// Odd indices get the stronger tilt and the random sideways shift. The shift is
				// applied to both the texture and the button positions so the drawn slip and its
				// hit area stay aligned.
				optionScreenButtons[numOptionScreenButtons].button.m_textureObject.m_rotation = -2.436943f;
				optionScreenButtons[numOptionScreenButtons].button.m_textureObject.m_position.x += offset;
				optionScreenButtons[numOptionScreenButtons].button.m_position.x += offset;
			}
			else
			{
				// Even indices only get the smaller tilt and keep their centred position.
				optionScreenButtons[numOptionScreenButtons].button.m_textureObject.m_rotation = -1.319999f;
			}
		}
		collectable.AddItem(optionScreenButtons[numOptionScreenButtons].button);
		numOptionScreenButtons++;
	}

	public virtual void MainOptionScreenActivate()
	{
		optionsBackButton.ResetAnimationSettings(0.423f, new Vector2(0.01f, 0.01f));
	}

	public virtual void MainOptionScreenUpdate()
	{
		optionsBackButton.PerformShakeAnimation();
		optionsScreenCollection.UpdateItems(uiInput);
		// Clicks are ignored while the collection is being scrolled, so a drag that ends over a
		// button does not open it. If more than one button reported a hit, the last one queued
		// would win.
		if (!optionsScreenCollection.GetScrolling())
		{
			for (int i = 0; i < numOptionScreenButtons; i++)
			{
				if (optionScreenButtons[i].button.Check(uiInput.m_position, uiInput.m_released))
				{
					QueueNewScreen(optionScreenButtons[i].optionScreenType);
				}
			}
			if (optionsBackButton.Check(uiInput.m_position, uiInput.m_released) || Input.GetKeyUp(KeyCode.Escape))
			{
				// MAIN_MENU is not a screen of its own: SetNewScreen responds to it by ending this
				// component and navigating the parent UI back.
				QueueNewScreen(OptionsScreenType.MAIN_MENU);
			}
		}
	}

	public virtual void SetupAudioSettingsUI()
	{
		Rect rect;
		rect = default(Rect);
		optionsBackButton = Controls.CreateBackButton(taskMgrScript.buttonBack);
		audioSettingsPaperBackground = new UIPaperObject(paperRect, 2, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		audioSettingsHeaderSticker = new UIHeaderStickerObject(CreateRect(audioSettingsTitleX, 164, taskMgrScript.headerSticker), -4.4f, taskMgrScript.headerSticker, "Audio options");
		rect = CreateRect(66, 19, titleSettings);
		audioSettingsSetupTitle = new UITextureObject(rect, titleSettings);
		audioSettingsSetupTitle.m_position = rect;
		rect = CreateRect(241, 19, buttonSettings);
		audioSettingsSetupCog = new UITextureObject(rect, buttonSettings);
		audioSettingsSetupCog.m_position = rect;
		float num;
		// Stored volumes are read as the slider start values, with sliders ranging 0 to 100. The
		// label uses Convert.ToInt32, which rounds to nearest, so 42.6 shows "43%".
		num = ProfileManager.GetPrefSFXVolume();
		audioSettingsSFXOption = new UISliderObject(CreateRect(audioSettingsTextX, 323, sliderBG), num, 0, 100f, sliderBG, sliderBlock);
		audioSettingsSFXValueText = new UITextObject(CreateRect(audioSettingsPercentX, 319, 150, 30), Convert.ToInt32(num) + "%", TextStyle.BLACK, false, 0);
		audioSettingsSFXIcon = new UITextureObject(CreateRect(audioSettingsIconX + 5, 275, sticker_SFX), sticker_SFX);
		audioSettingsSFXIconText = new UITextObject(CreateRect(audioSettingsTextX, 260, 130, 50), "SFX", TextStyle.BLACK, false, 0);
		float num2;
		num2 = ProfileManager.GetPrefAudioVolume();
		audioSettingsMusicOption = new UISliderObject(CreateRect(audioSettingsTextX, 456, sliderBG), num2, 0, 100f, sliderBG, sliderBlock);
		audioSettingsMusicValueText = new UITextObject(CreateRect(audioSettingsPercentX, 452, 150, 30), Convert.ToInt32(num2) + "%", TextStyle.BLACK, false, 0);
		audioSettingsMusicIcon = new UITextureObject(CreateRect(audioSettingsIconX, 411, sticker_Music), sticker_Music);
		audioSettingsMusicIconText = new UITextObject(CreateRect(audioSettingsTextX, 393, 130, 50), "Music", TextStyle.BLACK, false, 0);
		audioSettingsSFXValueText.m_anchor = TextAnchor.MiddleLeft;
		audioSettingsSFXIconText.m_anchor = TextAnchor.MiddleLeft;
		audioSettingsMusicValueText.m_anchor = TextAnchor.MiddleLeft;
		audioSettingsMusicIconText.m_anchor = TextAnchor.MiddleLeft;
		// Capacity 15, with thirteen items added below.
		optionsScreenCollection = new ScreenCollection(new Rect(0, 0, Screen.width, Screen.height), 15);
		optionsScreenCollection.AddItem(audioSettingsPaperBackground);
		optionsScreenCollection.AddItem(audioSettingsHeaderSticker);
		optionsScreenCollection.AddItem(optionsBackButton);
		optionsScreenCollection.AddItem(audioSettingsSetupCog);
		optionsScreenCollection.AddItem(audioSettingsSetupTitle);
		optionsScreenCollection.AddItem(audioSettingsSFXIconText);
		optionsScreenCollection.AddItem(audioSettingsSFXOption);
		optionsScreenCollection.AddItem(audioSettingsSFXValueText);
		optionsScreenCollection.AddItem(audioSettingsSFXIcon);
		optionsScreenCollection.AddItem(audioSettingsMusicIconText);
		optionsScreenCollection.AddItem(audioSettingsMusicOption);
		optionsScreenCollection.AddItem(audioSettingsMusicValueText);
		optionsScreenCollection.AddItem(audioSettingsMusicIcon);
	}

	public virtual void AudioOptionScreenUpdate()
	{
		optionsBackButton.PerformShakeAnimation();
		optionsScreenCollection.UpdateItems(uiInput);
		float value;
		// Both volumes are written to ProfileManager on every frame this screen is active, whether
		// or not the slider moved. The labels are refreshed at the same time so they track a drag.
		value = audioSettingsSFXOption.GetValue();
		ProfileManager.SetPrefSFXVolume(value);
		audioSettingsSFXValueText.m_text = Convert.ToInt32(value) + "%";
		float num;
		num = audioSettingsMusicOption.GetValue();
		ProfileManager.SetPrefAudioVolume(num);
		audioSettingsMusicValueText.m_text = Convert.ToInt32(num) + "%";
		// The back button and Escape both return to the main option list (NONE), not to the main
		// menu.
		if (!optionsScreenCollection.GetScrolling() && (optionsBackButton.Check(uiInput.m_position, uiInput.m_released) || Input.GetKeyUp(KeyCode.Escape)))
		{
			uiInput.Reset();
			QueueNewScreen(OptionsScreenType.NONE);
		}
	}

	public virtual void AudioOptionScreenActivate()
	{
		optionsBackButton.ResetAnimationSettings(0.423f, new Vector2(0.01f, 0.01f));
	}

	public virtual void SetupOnlineOptionUI()
	{
		Rect rect;
		rect = default(Rect);
		optionsBackButton = Controls.CreateBackButton(taskMgrScript.buttonBack);
		onlineOptionsPaperBackground = new UIPaperObject(paperRect, 2, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		onlineOptionsHeaderSticker = new UIHeaderStickerObject(CreateRect(152, 164, taskMgrScript.headerSticker), -4.4f, taskMgrScript.headerSticker, "Online options");
		rect = CreateRect(66, 19, titleSettings);
		onlineOptionsSetupTitle = new UITextureObject(rect, titleSettings);
		onlineOptionsSetupTitle.m_position = rect;
		rect = CreateRect(241, 19, buttonSettings);
		onlineOptionsSetupCog = new UITextureObject(rect, buttonSettings);
		onlineOptionsSetupCog.m_position = rect;
		// Each toggle starts from the stored preference; OnlineOptionScreenUpdate writes back only
		// when its value differs from what is stored.
		onlineOptionsReportStatsSlider = new UIToggleSliderObject(CreateRect(405, 350, sliderBGshort), ProfileManager.GetReportStats(), "on", "off", sliderBGshort, sliderBlock);
		onlineOptionsReportStatsTitle = new UITextObject(CreateRect(200, 315, 200, 80), "Report stats", TextStyle.BLACK, false, 0);
		onlineOptionsReportStatsIcon = new UITextureObject(CreateRect(52, 303, stickerOnline), stickerOnline);
		onlineOptionsSubmitHiScoresSlider = new UIToggleSliderObject(CreateRect(405, 482, sliderBGshort), ProfileManager.GetReportOnlineScores(), "on", "off", sliderBGshort, sliderBlock);
		onlineOptionsSubmitHiScoresTitle = new UITextObject(CreateRect(200, 460, 200, 80), "Submit hi-scores", TextStyle.BLACK, false, 0);
		onlineOptionsSubmitHiScoresIcon = new UITextureObject(CreateRect(33, 435, stickerHighScore), stickerHighScore);
		// When disableFacebook is set, the three Facebook fields are not created here. Every later
		// use in this class is guarded by the same flag.
		if (!taskMgrScript.disableFacebook)
		{
			Rect buttonRect;
			buttonRect = CreateRect(405, 590, 178, 65);
			// The Connect button has no texture and an empty label. OnlineOptionScreenUpdate sets
			// its text to "Sign In" or "Sign Out" every frame from the login state.
			onlineOptionsFacebookConnectButton = new UIButtonObject(buttonRect, buttonRect, 0, string.Empty, TextStyle.DROP_SHADOW, null, 0, 0, new Vector2(1, 1));
			onlineOptionsFacebookConnectTitle = new UITextObject(CreateRect(200, 590, 200, 80), "Facebook Connect", TextStyle.BLACK, false, 0);
			onlineOptionsFacebookConnectIcon = new UITextureObject(CreateRect(75, 585, buttonFacebook), buttonFacebook);
		}
		onlineOptionsReportStatsTitle.m_anchor = TextAnchor.MiddleLeft;
		onlineOptionsSubmitHiScoresTitle.m_anchor = TextAnchor.MiddleLeft;
		if (!taskMgrScript.disableFacebook)
		{
			onlineOptionsFacebookConnectTitle.m_anchor = TextAnchor.MiddleLeft;
		}
		// Capacity 15, enough for eleven items plus the three Facebook items.
		optionsScreenCollection = new ScreenCollection(new Rect(0, 0, Screen.width, Screen.height), 15);
		optionsScreenCollection.AddItem(onlineOptionsPaperBackground);
		optionsScreenCollection.AddItem(onlineOptionsHeaderSticker);
		optionsScreenCollection.AddItem(optionsBackButton);
		optionsScreenCollection.AddItem(onlineOptionsSetupCog);
		optionsScreenCollection.AddItem(onlineOptionsSetupTitle);
		optionsScreenCollection.AddItem(onlineOptionsReportStatsSlider);
		optionsScreenCollection.AddItem(onlineOptionsReportStatsTitle);
		optionsScreenCollection.AddItem(onlineOptionsReportStatsIcon);
		optionsScreenCollection.AddItem(onlineOptionsSubmitHiScoresSlider);
		optionsScreenCollection.AddItem(onlineOptionsSubmitHiScoresTitle);
		optionsScreenCollection.AddItem(onlineOptionsSubmitHiScoresIcon);
		if (!taskMgrScript.disableFacebook)
		{
			optionsScreenCollection.AddItem(onlineOptionsFacebookConnectButton);
			optionsScreenCollection.AddItem(onlineOptionsFacebookConnectTitle);
			optionsScreenCollection.AddItem(onlineOptionsFacebookConnectIcon);
		}
	}

	public virtual void OnlineOptionScreenActivate()
	{
		optionsBackButton.ResetAnimationSettings(0.423f, new Vector2(0.01f, 0.01f));
	}

	public virtual void OnlineOptionScreenUpdate()
	{
		optionsBackButton.PerformShakeAnimation();
		optionsScreenCollection.UpdateItems(uiInput);
		bool reportStats;
		reportStats = onlineOptionsReportStatsSlider.GetValue();
		bool prefReportStats;
		prefReportStats = ProfileManager.GetReportStats();
		if (reportStats != prefReportStats)
		{
			ProfileManager.SetReportStats(reportStats);
		}
		bool reportOnline;
		reportOnline = onlineOptionsSubmitHiScoresSlider.GetValue();
		bool reportOnlineScores;
		reportOnlineScores = ProfileManager.GetReportOnlineScores();
		if (reportOnline != reportOnlineScores)
		{
			ProfileManager.SetReportOnlineScores(reportOnline);
		}
		if (!taskMgrScript.disableFacebook)
		{
			// The label is chosen each frame from FacebookUtil.GetIsLoggedIn, so it follows a
			// login that completes after the button was pressed.
			if (FacebookUtil.GetIsLoggedIn())
			{
				onlineOptionsFacebookConnectButton.SetText("Sign Out");
			}
			else
			{
				onlineOptionsFacebookConnectButton.SetText("Sign In");
			}
			onlineOptionsFacebookConnectButton.Update(uiInput, false);
		}
		if (!optionsScreenCollection.GetScrolling())
		{
			// Input is split by phase. While pressed or touching, the buttons are checked with
			// false, so nothing is triggered yet; only on release are they checked with true,
			// which can act.
			if (uiInput.m_pressed || uiInput.m_touching)
			{
				if (!taskMgrScript.disableFacebook)
				{
					onlineOptionsFacebookConnectButton.Check(uiInput.m_position, false);
				}
				optionsBackButton.Check(uiInput.m_position, false);
			}
			else if (Input.GetKeyUp(KeyCode.Escape))
			{
				uiInput.Reset();
				QueueNewScreen(OptionsScreenType.NONE);
			}
			else if (uiInput.m_released)
			{
				if (!taskMgrScript.disableFacebook && onlineOptionsFacebookConnectButton.Check(uiInput.m_position, true))
				{
					// The same button toggles the state: a logged-in user is logged out, and
					// anyone else starts a login.
					if (FacebookUtil.GetIsLoggedIn())
					{
						FacebookUtil.LogOut();
					}
					else
					{
						FacebookUtil.LogIn();
						Debug.LogError("fb4: Do we need to display a 'Logging into fb' dialog here?");
					}
				}
				if (optionsBackButton.Check(uiInput.m_position, true) || Input.GetKeyUp(KeyCode.Escape))
				{
					uiInput.Reset();
					QueueNewScreen(OptionsScreenType.NONE);
				}
			}
		}
	}

	/// <summary>
	/// Both overloads delegate to Controls.CreateRect. The texture overload takes the texture's own
	/// pixel width and height as the size.
	/// </summary>
	public virtual Rect CreateRect(int x, int y, int width, int height)
	{
		return Controls.CreateRect(x, y, width, height);
	}

	public virtual Rect CreateRect(int x, int y, Texture2D texture)
	{
		return CreateRect(x, y, texture.width, texture.height);
	}

	public virtual void SetupAccountSettingsUI()
	{
		Rect rect;
		rect = default(Rect);
		// Slots: 0 is the username field, 1 the e-mail field, 2 the "Username:" label and 3 the
		// e-mail label. The loop below adds them to the collection in index order, not in creation
		// order.
		accountSettingOptions = new UITextObject[4];
		accountSettingOptions[2] = new UITextObject(CreateRect(68, 288, 384, 64), "Username:", TextStyle.DROP_SHADOW, false, 0);
		// The username field is created non-editable only when GCLibPlugin reports both
		// authenticated and local player loaded (each returning 1). AccountSettingsUIUpdate
		// re-applies this rule every frame.
		if (GCLibPlugin.GCLib_IsAuthenticated() == 1 && GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1)
		{
			accountSettingOptions[0] = new UITextObject(CreateRect(68, 348, 384, 64), editName, TextStyle.BLACK, false, 0);
		}
		else
		{
			accountSettingOptions[0] = new UITextObject(CreateRect(68, 348, 384, 64), editName, TextStyle.BLACK, true, 0);
		}
		accountSettingOptions[3] = new UITextObject(CreateRect(68, 398, 384, 64), "E-mail Address", TextStyle.DROP_SHADOW, false, 0);
		accountSettingOptions[1] = new UITextObject(CreateRect(68, 448, 384, 64), editEmail, TextStyle.BLACK, true, 1);
		accountSettingOptions[1].SetPropertyEmailText(true);
		optionsBackButton = Controls.CreateBackButton(taskMgrScript.buttonBack);
		accountSettingPaperBackground = new UIPaperObject(paperRect, 2, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		accountSettingsHeaderSticker = new UIHeaderStickerObject(CreateRect(152, 164, taskMgrScript.headerSticker), -4.4f, taskMgrScript.headerSticker, "Account Setting");
		rect = CreateRect(66, 19, titleSettings);
		accountSettingsSetupTitle = new UITextureObject(rect, titleSettings);
		accountSettingsSetupTitle.m_position = rect;
		rect = CreateRect(241, 19, buttonSettings);
		accountSettingsSetupCog = new UITextureObject(rect, buttonSettings);
		accountSettingsSetupCog.m_position = rect;
		// Capacity 7 + 4. Five fixed items, four text objects and the sign-out button fill ten of
		// the eleven slots.
		optionsScreenCollection = new ScreenCollection(new Rect(0, 0, Screen.width, Screen.height), 7 + 4);
		optionsScreenCollection.AddItem(accountSettingPaperBackground);
		optionsScreenCollection.AddItem(accountSettingsHeaderSticker);
		optionsScreenCollection.AddItem(accountSettingsSetupCog);
		optionsScreenCollection.AddItem(accountSettingsSetupTitle);
		optionsScreenCollection.AddItem(optionsBackButton);
		for (int i = 0; i < 4; i++)
		{
			accountSettingOptions[i].m_anchor = TextAnchor.MiddleLeft;
			optionsScreenCollection.AddItem(accountSettingOptions[i]);
		}
		rect = CreateRect(72, 580, 300, 80);
		accountSettingsSignOutButton = new UIButtonObject(rect, rect, 0, "Sign Out", TextStyle.DROP_SHADOW, buttonPaperSlipTexture, 0, 0, new Vector2(1, 1));
		optionsScreenCollection.AddItem(accountSettingsSignOutButton);
	}

	/// <summary>
	/// Reloads name and e-mail from the profile and normalises them. Any value that
	/// ContainsOnlySpaces reports true for has its spaces removed, and null or empty becomes
	/// string.Empty, so "   " ends as "". Both values are then sanitised and pushed into the
	/// fields. The results are kept as editNameInitial/editEmailInitial, which the back-button
	/// check compares against to detect edits.
	/// </summary>
	public virtual void AccountSettingsUIActivate()
	{
		editName = ProfileManager.GetOnlineUserName_Display();
		editEmail = ProfileManager.GetOnlineEmail();
		string newName;
		newName = editName;
		string newEmail;
		newEmail = editEmail;
		if (ProfileManager.ContainsOnlySpaces(editName))
		{
			if (!string.IsNullOrEmpty(editName))
			{
				newName = editName.Replace(" ", string.Empty);
			}
			else
			{
				newName = string.Empty;
			}
		}
		if (ProfileManager.ContainsOnlySpaces(editEmail))
		{
			if (!string.IsNullOrEmpty(editEmail))
			{
				newEmail = editEmail.Replace(" ", string.Empty);
			}
			else
			{
				newEmail = string.Empty;
			}
		}
		// Normalising null to string.Empty here matters because the back-button check compares
		// editName against string.Empty and against the initial value.
		if (string.IsNullOrEmpty(newName))
		{
			editName = string.Empty;
		}
		else
		{
			editName = newName;
		}
		if (string.IsNullOrEmpty(newEmail))
		{
			editEmail = string.Empty;
		}
		else
		{
			editEmail = newEmail;
		}
		editName = ProfileManager.SanitiseOnlineUserName(editName);
		editEmail = ProfileManager.SanitiseOnlineEmail(editEmail);
		accountSettingOptions[0].SetText(editName);
		accountSettingOptions[1].SetText(editEmail);
		optionsBackButton.ResetAnimationSettings(0.423f, new Vector2(0.01f, 0.01f));
		editNameInitial = editName;
		editEmailInitial = editEmail;
	}

	/// <summary>
	/// Runs in one of three modes: polling a pending rename, handling a plain popup, or normal
	/// editing. Any path that sets backToMainMenu queues the exit at the end.
	/// </summary>
	public virtual void AccountSettingsUIUpdate()
	{
		if (GCLibPlugin.GCLib_IsAuthenticated() == 1 && GCLibPlugin.GCLib_IsLocalPlayerLoaded() == 1)
		{
			accountSettingOptions[0].SetEditable(false);
		}
		else
		{
			accountSettingOptions[0].SetEditable(true);
		}
		bool backToMainMenu;
		backToMainMenu = false;
		if (parentScript.GetDisplayPopup())
		{
			if (waitingForUserRename)
			{
				// Waits until the online manager reports the rename finished, then closes the
				// "connecting" popup and chooses a result popup from the error code.
				if (!onlineMgrScript.GetRenameInProgress())
				{
					waitingForUserRename = false;
					parentScript.ClosePopup();
					OnlineMgrErrorCodes error;
					error = onlineMgrScript.GetError();
					if (error == OnlineMgrErrorCodes.None)
					{
						Debug.Log("[ED:RENAME2]:ERROR:NONE old name:" + ProfileManager.GetOnlineUserName_Display() + ", new name:" + editName + ".");
						// Success is treated as an exact match only when the stored display name
						// equals the requested name. If it differs, the unavailable/forced-match
						// popup is shown instead of leaving. This comparison must run before
						// AccountSettingsUIActivate below, which overwrites editName with the
						// stored name.
						if (editName != ProfileManager.GetOnlineUserName_Display())
						{
							parentScript.DefinePopup(PopupMessageType.USERNAME_UNAVAILABLE_FORCED_FIRST_CLOSEST_MATCH, null, PopupType.OKAY, PopupSize.SMALL);
						}
						else
						{
							backToMainMenu = true;
						}
					}
					else if (error == OnlineMgrErrorCodes.UsernameAlreadyUsed)
					{
						Debug.Log("[ED:RENAME2]:Error: No suggestions:" + error);
						parentScript.DefinePopup(PopupMessageType.USERNAME_UNAVAILABLE_NO_SUGGESTIONS, null, PopupType.OKAY, PopupSize.SMALL);
					}
					else if (error == OnlineMgrErrorCodes.EmailAddressAlreadyUsed)
					{
						Debug.Log("[ED:RENAME2]:Error: Email already used:" + error);
						parentScript.DefinePopup(PopupMessageType.EMAIL_UNAVAILABLE, null, PopupType.OKAY, PopupSize.SMALL);
					}
					else
					{
						Debug.Log("[ED:RENAME2]:Unknown Error:" + error);
						parentScript.DefinePopup(PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL);
					}
					// Reloads the fields from the profile after any result, so the screen shows
					// whatever the profile now holds.
					AccountSettingsUIActivate();
				}
			}
			else
			{
				parentScript.CheckPopupOKClicked(uiInput);
				// Any release closes the popup, after the OK check has seen it.
				if (uiInput.m_released)
				{
					parentScript.ClosePopup();
				}
			}
		}
		else
		{
			optionsBackButton.PerformShakeAnimation();
			optionsScreenCollection.UpdateItems(uiInput);
			accountSettingsSignOutButton.Update(uiInput, false);
			accountSettingOptions[0].Check(uiInput.m_position, uiInput.m_released);
			accountSettingOptions[1].Check(uiInput.m_position, uiInput.m_released);
			if (!optionsScreenCollection.GetScrolling())
			{
				if (uiInput.m_pressed || uiInput.m_touching)
				{
					accountSettingsSignOutButton.Check(uiInput.m_position, false);
				}
				else if (uiInput.m_released && accountSettingsSignOutButton.Check(uiInput.m_position, true))
				{
					// Sign-out clears both fields and the stored name and e-mail, resets the
					// e-mail-message flag, logs out of Facebook and hides keyboards. It then
					// leaves the screen without contacting the online manager.
					editName = string.Empty;
					editEmail = string.Empty;
					accountSettingOptions[0].SetText(string.Empty);
					accountSettingOptions[1].SetText(string.Empty);
					ProfileManager.SetOnlineUserName(string.Empty);
					ProfileManager.SetOnlineEmail(string.Empty);
					ProfileManager.SetEmailMessageDisplayed(false);
					backToMainMenu = true;
					FacebookUtil.LogOut();
					UITextObject.HideAllKeyboards();
				}
				if (optionsBackButton.Check(uiInput.m_position, uiInput.m_released) || Input.GetKeyUp(KeyCode.Escape))
				{
					// A save is sent when the name is non-empty and changed, or when the e-mail
					// changed. A name cleared to "" with an unchanged e-mail leaves without
					// saving. For example, initial "bob" edited to "" gives false || false, so the
					// screen just exits.
					if ((editName != string.Empty && editName != editNameInitial) || editEmail != editEmailInitial)
					{
						uiInput.Reset();
						parentScript.DefinePopup(PopupMessageType.CONNECTING_JENGA_ONLINE, null, PopupType.NOTICE, PopupSize.SMALL);
						// The coroutine runs on this component. waitingForUserRename switches the
						// next frames into the popup polling branch above.
						StartCoroutine(onlineMgrScript.ChangeUsernameAndEmail(editName, editEmail));
						waitingForUserRename = true;
					}
					else
					{
						backToMainMenu = true;
					}
				}
			}
		}
		if (backToMainMenu)
		{
			// When the screen was opened from the lobby, leaving it exits the options entirely;
			// otherwise it returns to the option list.
			if (parentScript.GetTransitionToFromLobby())
			{
				QueueNewScreen(OptionsScreenType.MAIN_MENU);
			}
			else
			{
				QueueNewScreen(OptionsScreenType.NONE);
			}
		}
	}

	public virtual void SetupHelpUI()
	{
		Rect symbol;
		symbol = default(Rect);
		Rect paperRect;
		paperRect = CreateRect(26, 188, 590, 142);
		// The texture must be loaded first because the image branch below builds its texture
		// object from helpScreenTexture. For the HELP list itself the texture is left null.
		HelpScreen_LoadSubScreen(helpScreenType);
		optionsBackButton = Controls.CreateBackButton(taskMgrScript.buttonBack);
		helpScreenPaperObject = new UIPaperObject(paperRect, 2, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		symbol = CreateRect(66, 19, titleSettings);
		helpScreenSetupTitle = new UITextureObject(symbol, titleSettings);
		helpScreenSetupTitle.m_position = symbol;
		symbol = CreateRect(241, 19, buttonSettings);
		helpScreenSetupCog = new UITextureObject(symbol, buttonSettings);
		helpScreenSetupCog.m_position = symbol;
		// Capacity 4 + 7: three fixed items, seven list buttons and the back button fill all
		// eleven slots in list mode.
		optionsScreenCollection = new ScreenCollection(new Rect(0, 0, Screen.width, Screen.height), 4 + 7);
		optionsScreenCollection.AddItem(helpScreenPaperObject);
		optionsScreenCollection.AddItem(helpScreenSetupCog);
		optionsScreenCollection.AddItem(helpScreenSetupTitle);
		optionScreenButtons = new OptionScreenButton[7];
		numOptionScreenButtons = 0;
		// helpScreenType selects the mode: HELP builds the seven-button list, and any sub-screen
		// type shows its single full-screen image.
		if (helpScreenType == OptionsScreenType.HELP)
		{
			AddOptionScreenButton(OptionsScreenType.PLAY_TIPS, "Gameplay tips", optionsScreenCollection);
			AddOptionScreenButton(OptionsScreenType.CLASSIC_HELP, "Classic help", optionsScreenCollection);
			AddOptionScreenButton(OptionsScreenType.CLASSIC_TIPS_1, "Classic rules tips", optionsScreenCollection);
			AddOptionScreenButton(OptionsScreenType.CLASSIC_TIPS_2, "Classic playing tips", optionsScreenCollection);
			AddOptionScreenButton(OptionsScreenType.ARCADE_HELP, "Arcade help", optionsScreenCollection);
			AddOptionScreenButton(OptionsScreenType.ARCADE_TIPS_1, "Arcade rules tips", optionsScreenCollection);
			AddOptionScreenButton(OptionsScreenType.ARCADE_TIPS_2, "Arcade scoring tips", optionsScreenCollection);
		}
		else
		{
			if (taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC)
			{
				float mw;
				// On the Mac screen size the image keeps a 1366-by-768 design aspect: its
				// half-width is 683 scaled by Screen.height/768. For example, at a height of 1080
				// the half-width is about 960.5, giving a 1921-wide rect centred on
				// Screen.width/2.
				mw = 683f * (Screen.height / 768f);
				helpScreenTextureObject = new UITextureObject(new Rect(0, 0, Screen.width, Screen.height), helpScreenTexture);
				helpScreenTextureObject.m_position = new Rect(Screen.width / 2 - mw, 0, mw * 2, Screen.height);
			}
			else
			{
				helpScreenTextureObject = new UITextureObject(new Rect(0, 0, Screen.width, Screen.height), helpScreenTexture);
				helpScreenTextureObject.m_position = new Rect(0, 0, Screen.width, Screen.height);
			}
			optionsScreenCollection.AddItem(helpScreenTextureObject);
		}
		optionsScreenCollection.AddItem(optionsBackButton);
	}

	public virtual void HelpScreenActivate()
	{
		optionsBackButton.ResetAnimationSettings(0.423f, new Vector2(0.01f, 0.01f));
	}

	public virtual void HelpScreen_LoadSubScreen(OptionsScreenType screenType)
	{
		helpScreenTexture = null;
		bool offsetiPad;
		// A positive horizontal position offset selects the "iPad_" variant of each image.
		offsetiPad = Controls.positionOffset.x > 0;
		switch (screenType)
		{
			case OptionsScreenType.PLAY_TIPS:
			{
				helpScreenTexture = TextureUtil.LoadTexture((!offsetiPad) ? "Tips_TDD" : "iPad_Tips_TDD");
				break;
			}
			case OptionsScreenType.CLASSIC_HELP:
			{
				helpScreenTexture = TextureUtil.LoadTexture((!offsetiPad) ? "Help_Classic" : "iPad_Help_Classic");
				break;
			}
			case OptionsScreenType.ARCADE_HELP:
			{
				helpScreenTexture = TextureUtil.LoadTexture((!offsetiPad) ? "Help_Arcade" : "iPad_Help_Arcade");
				break;
			}
			case OptionsScreenType.CLASSIC_TIPS_1:
			{
				helpScreenTexture = TextureUtil.LoadTexture((!offsetiPad) ? "Tips_Classic1" : "iPad_Tips_Classic1");
				break;
			}
			case OptionsScreenType.CLASSIC_TIPS_2:
			{
				helpScreenTexture = TextureUtil.LoadTexture((!offsetiPad) ? "Tips_Classic2" : "iPad_Tips_Classic2");
				break;
			}
			case OptionsScreenType.ARCADE_TIPS_1:
			{
				helpScreenTexture = TextureUtil.LoadTexture((!offsetiPad) ? "Tips_Arcade1" : "iPad_Tips_Arcade1");
				break;
			}
			case OptionsScreenType.ARCADE_TIPS_2:
			{
				helpScreenTexture = TextureUtil.LoadTexture((!offsetiPad) ? "Tips_Arcade2" : "iPad_Tips_Arcade2");
				break;
			}
			// Types with no image, including HELP, leave helpScreenTexture null.
			default:
			{
				break;
			}
		}
		// Asks Unity to release assets no longer referenced, so the texture that was replaced
		// above can be freed.
		Resources.UnloadUnusedAssets();
	}

	public virtual void HelpScreenUpdate()
	{
		optionsBackButton.Update(uiInput, optionsScreenCollection.GetScrolling());
		optionsBackButton.PerformShakeAnimation();
		optionsScreenCollection.UpdateItems(uiInput);
		if (!optionsScreenCollection.GetScrolling())
		{
			for (int i = 0; i < numOptionScreenButtons; i++)
			{
				if (optionScreenButtons[i].button.Check(uiInput.m_position, uiInput.m_released))
				{
					// Choosing a list entry re-queues HELP with the new helpScreenType, so the
					// help screen is rebuilt showing that entry's image. Classic and arcade
					// entries each log an access stat.
					helpScreenType = optionScreenButtons[i].optionScreenType;
					QueueNewScreen(OptionsScreenType.HELP);
					if (helpScreenType == OptionsScreenType.CLASSIC_HELP || helpScreenType == OptionsScreenType.CLASSIC_TIPS_1 || helpScreenType == OptionsScreenType.CLASSIC_TIPS_2)
					{
						StatLog.LogStat(EStatItem.ACCESSED_CLASSIC_HELP, 0);
					}
					else if (helpScreenType == OptionsScreenType.ARCADE_HELP || helpScreenType == OptionsScreenType.ARCADE_TIPS_1 || helpScreenType == OptionsScreenType.ARCADE_TIPS_2)
					{
						StatLog.LogStat(EStatItem.ACCESSED_ARCADE_HELP, 0);
					}
				}
			}
			if (optionsBackButton.Check(uiInput.m_position, uiInput.m_released) || Input.GetKeyUp(KeyCode.Escape))
			{
				uiInput.Reset();
				// Back steps out one level: from an image to the help list, and from the list to
				// the main option list.
				if (helpScreenType != OptionsScreenType.HELP)
				{
					helpScreenType = OptionsScreenType.HELP;
					QueueNewScreen(OptionsScreenType.HELP);
				}
				else
				{
					QueueNewScreen(OptionsScreenType.NONE);
				}
			}
		}
	}

	public virtual void SetupCreditsUI()
	{
		int ac = 0;
		int aw = taskMgrScript.UIWidth;
		float cellSpacing = 0;
		float cellHeight = 45;
		// contentArea is one credits row: paper width less 4, 45 units tall, starting at design y
		// 330.
		Rect contentArea = CreateRect(30, 330, taskMgrScript.paperMiddle.width - 4, (int)cellHeight);
		string[] creditsTextArray = LoadCreditsList();
		// sz is the number of paper middle sections needed for all lines plus one, truncated. For
		// example, 40 lines with a paperMiddle height of 100 gives 41 × 45 / 100 = 18.45, which
		// becomes 18.
		int sz = (int)((cellHeight + cellSpacing) * (creditsTextArray.Length + 1) / taskMgrScript.paperMiddle.height);
		Rect paperRect = CreateRect(26, 188, 590, 142);
		Rect logoRect = CreateRect(137, 47, jengaLogoTexture.width, jengaLogoTexture.height);
		optionsBackButton = Controls.CreateBackButton(taskMgrScript.buttonBack);
		jengaLogo = new UITextureObject(logoRect, jengaLogoTexture);
		creditScreenPaperObject = new UIPaperObject(paperRect, sz, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		// On the Mac screen size, when the window is not the small width, the on-screen back
		// position is moved left by one button width. In that case CreditsScreenUpdate also keeps
		// the button on screen while scrolling.
		if (taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC && Screen.width != TaskManagerScript.uiSmallWindowWidth)
		{
			optionsBackButtonOnscreenPosition.x = optionsBackButton.m_position.x - optionsBackButton.m_position.width;
		}
		else
		{
			optionsBackButtonOnscreenPosition.x = optionsBackButton.m_position.x;
		}
		optionsBackButtonOnscreenPosition.y = optionsBackButton.m_position.y;
		optionsBackButtonOffscreenPosition = optionsBackButtonOnscreenPosition;
		optionsBackButtonOffscreenPosition.x = -optionsBackButton.m_position.width;
		// The scrollable area is the paper's total height plus 500, and it spans the full UI width
		// from the origin.
		float ch = sz * taskMgrScript.paperMiddle.height + 500;
		Rect tr = CreateRect(ac, ac, ac, (int)ch);
		tr.width = aw;
		creditsList = new VerticalScrollList(tr, creditsTextArray, TextStyle.DROP_SHADOW, TextAnchor.MiddleCenter, contentArea, cellSpacing * TaskManagerScript.uiScaleFactor.y);
		creditsList.SetAllTextScale(new Vector2(0.92f, 0.95f));
		// The back button is not in this collection; CreditsScreenUpdate and OnGUI update and draw
		// it separately so it can slide independently of the scrolling.
		optionsScreenCollection = new ScreenCollection(tr, 4);
		optionsScreenCollection.AddItem(creditScreenPaperObject);
		optionsScreenCollection.AddItem(jengaLogo);
		optionsScreenCollection.AddItem(creditsList);
	}

	/// <summary>
	/// Reads Resources/Data/CreditsList as ASCII. The first five bytes hold the decimal line count
	/// and are followed by CR LF; the rest is lines separated by CR LF. The count must equal the
	/// number of lines parsed: more lines overrun the array, and fewer leave trailing null entries.
	/// </summary>
	public virtual string[] LoadCreditsList()
	{
		TextAsset txt = (TextAsset)Resources.Load("Data/CreditsList", typeof(TextAsset));
		int fileSize = txt.bytes.Length;
		IOUtil.IOU_OpenMemoryFile(txt.bytes, EIOUMode.IOU_READ); //Open the file
		byte[] lineCountBytes = IOUtil.IOU_ReadBytes(5);
		IOUtil.IOU_ReadBytes(2); //Skip \r\n
		int lineCountInt = UnityBuiltins.parseInt(System.Text.Encoding.ASCII.GetString(lineCountBytes));
		string[] resultArray = new string[lineCountInt];
		int globalLineIndex = 0;
		// The remaining fileSize - 7 bytes are the body; every index below is relative to this
		// buffer.
		byte[] textLines = IOUtil.IOU_ReadBytes(fileSize - 7); //Read rest of file here
		int offset = 0;
		for (int i = 0; i < fileSize - 7; i++)
		{
			// A break is a CR at i followed by LF. The i < fileSize - 8 bound keeps i + 1 inside
			// the buffer.
			bool lineBreak = i < fileSize - 8 && textLines[i] == 13 && textLines[i + 1] == 10;
			// The last index flushes a final line with no CR LF, but only if one started there
			// (offset <= i). Example: a body of "ab\r\ncd" yields "ab" at i = 2, sets offset to 4,
			// then "cd" at i = 5. With a trailing CR LF, offset passes the last index, so no empty
			// extra line is added.
			if (lineBreak || (i == fileSize - 8 && offset <= i)) //we hit the end of the file or the new line characters
			{
				// At a break the CR is excluded. At the end the last byte is kept unless it is an
				// LF. offset then skips past both break bytes.
				resultArray[globalLineIndex] = System.Text.Encoding.ASCII.GetString(textLines, offset, (lineBreak || textLines[i] == 10 ? i : i + 1) - offset);
				globalLineIndex++;
				offset = i + 2;
			}
		}
		IOUtil.IOU_CloseFile();
		return resultArray;
	}

	public virtual void CreditsScreenActivate()
	{
		optionsBackButton.ResetAnimationSettings(0.423f, new Vector2(0.01f, 0.01f));
	}

	public virtual void CreditsScreenUpdate()
	{
		optionsBackButton.PerformShakeAnimation();
		optionsScreenCollection.UpdateItems(uiInput);
		// Move lets the collection be dragged, which is what scrolls the credits.
		optionsScreenCollection.Move(uiInput);
		// While scrolling, except on a wide Mac window, the back button slides off to the left;
		// otherwise it slides back to its on-screen position.
		if (optionsScreenCollection.GetScrolling() && (taskMgrScript.UIScreenSize != ScreenSize.GAME_SCREEN_MAC || Screen.width == TaskManagerScript.uiSmallWindowWidth))
		{
			optionsBackButton.PerformSlideAnimation(optionsBackButtonOffscreenPosition);
		}
		else
		{
			optionsBackButton.PerformSlideAnimation(optionsBackButtonOnscreenPosition);
		}
		optionsBackButton.Update(uiInput, optionsScreenCollection.GetScrolling());
		if (optionsBackButton.Check(uiInput.m_position, uiInput.m_released) || Input.GetKeyUp(KeyCode.Escape))
		{
			uiInput.Reset();
			QueueNewScreen(OptionsScreenType.NONE);
		}
	}

	/// <summary>
	/// Does not switch screens itself. It starts the back button's outgoing animation, and Update
	/// calls SetNewScreen once GetAnimationComplete is true, so optionsBackButton must exist when
	/// this is called.
	/// </summary>
	public virtual void QueueNewScreen(OptionsScreenType screenType)
	{
		nextScreen = screenType;
		transitioningOut = true;
		optionsBackButton.SetTransitioningOut(true);
	}

	/// <summary>
	/// Copies nextScreen to currentScreen, clears input so the release that triggered the change is
	/// not seen by the new screen, then runs the matching Setup and Activate pair.
	/// </summary>
	public virtual void SetNewScreen()
	{
		sideBlocks.SetTransistionIn();
		currentScreen = nextScreen;
		uiInput.Reset();
		switch (currentScreen)
		{
			case OptionsScreenType.AUDIO:
			{
				SetupAudioSettingsUI();
				AudioOptionScreenActivate();
				break;
			}
			case OptionsScreenType.ONLINE:
			{
				SetupOnlineOptionUI();
				OnlineOptionScreenActivate();
				break;
			}
			case OptionsScreenType.ACCOUNT:
			{
				SetupAccountSettingsUI();
				AccountSettingsUIActivate();
				break;
			}
			case OptionsScreenType.HELP:
			{
				SetupHelpUI();
				HelpScreenActivate();
				break;
			}
			case OptionsScreenType.CREDITS:
			{
				SetupCreditsUI();
				CreditsScreenActivate();
				break;
			}
			case OptionsScreenType.SUPPORT:
			{
				// Support has no screen: it launches the contact-support view and then leaves the
				// options the same way as MAIN_MENU.
				SocialLibPlugin.SL_LaunchContactSupport();
				uiInput.Reset();
				EndScene();
				parentScript.NavigateBackUI();
				break;
			}
			case OptionsScreenType.NONE:
			{
				SetupMainOptionsUI();
				MainOptionScreenActivate();
				break;
			}
			case OptionsScreenType.MAIN_MENU:
			{
				uiInput.Reset();
				// EndScene destroys this component, so nothing here should rely on its state after
				// this point.
				EndScene();
				parentScript.NavigateBackUI();
				break;
			}
			default:
			{
				break;
			}
		}
	}

	public virtual void Update()
	{
		// Input is fetched fresh from the parent every frame before the side blocks and the
		// current screen read it.
		uiInput = parentScript.GetUIInputData();
		sideBlocks.Update(uiInput);
		if (transitioningOut)
		{
			sideBlocks.SetTransistionOut();
			if (optionsBackButton != null)
			{
				optionsBackButton.PerformShrinkAnimation();
			}
			if (optionsScreenCollection != null)
			{
				// The collection keeps updating during the transition so its items animate out
				// with the side blocks.
				optionsScreenCollection.UpdateItems(uiInput);
			}
			if (currentScreen == OptionsScreenType.CREDITS)
			{
				// On the credits screen the back button is outside the collection, so it is
				// updated here explicitly.
				optionsBackButton.Update(uiInput, false);
			}
			if (optionsBackButton != null && optionsBackButton.GetAnimationComplete())
			{
				transitioningOut = false;
				SetNewScreen();
			}
		}
		else
		{
			switch (currentScreen)
			{
				case OptionsScreenType.CREDITS:
				{
					CreditsScreenUpdate();
					break;
				}
				case OptionsScreenType.AUDIO:
				{
					AudioOptionScreenUpdate();
					break;
				}
				case OptionsScreenType.ACCOUNT:
				{
					AccountSettingsUIUpdate();
					break;
				}
				case OptionsScreenType.ONLINE:
				{
					OnlineOptionScreenUpdate();
					break;
				}
				case OptionsScreenType.HELP:
				{
					HelpScreenUpdate();
					break;
				}
				case OptionsScreenType.NONE:
				{
					MainOptionScreenUpdate();
					break;
				}
				default:
				{
					break;
				}
			}
		}
	}

	public virtual void OnGUI()
	{
		// Nothing is drawn while ChartboostExample reports an interstitial as visible.
		if (ChartboostExample.IsInterstitialVisible())
		{
			return;
		}
		UITextObject.ApplyGUIShift();
		GUI.skin = taskMgrScript.jengaSkin;
		sideBlocks.Draw(TaskManagerScript.uiSmallWindowWidth, taskMgrScript.currentUIStage);
		if (optionsScreenCollection != null)
		{
			optionsScreenCollection.Draw();
		}
		if (currentScreen == OptionsScreenType.ACCOUNT)
		{
			// Reads the typed text back from the two account fields on each GUI pass and sanitises
			// it. This keeps editName/editEmail current for the change check in
			// AccountSettingsUIUpdate.
			editName = accountSettingOptions[0].GetText();
			editEmail = accountSettingOptions[1].GetText();
			editName = ProfileManager.SanitiseOnlineUserName(editName);
			editEmail = ProfileManager.SanitiseOnlineEmail(editEmail);
		}
		if (currentScreen == OptionsScreenType.CREDITS)
		{
			// The credits back button is outside the collection, so it needs its own draw call.
			optionsBackButton.Draw();
		}
		if (parentScript.GetDisplayPopup())
		{
			parentScript.DisplayPopup();
		}
	}

	/// <summary>
	/// Hides any on-screen keyboards and drops the texture references. It then destroys this
	/// component and unloads unused assets so the released textures can be freed.
	/// </summary>
	public virtual void EndScene()
	{
		UITextObject.HideAllKeyboards();
		titleSettings = null;
		buttonFacebook = null;
		buttonSettings = null;
		sliderBG = null;
		sliderBGshort = null;
		sliderBlock = null;
		buttonPaperSlipTexture = null;
		sticker_SFX = null;
		sticker_Music = null;
		stickerOnline = null;
		stickerHighScore = null;
		stickerPlay = null;
		environmentBGTexture = null;
		environmentNameTexture = null;
		environmentUnlockMessageTexture = null;
		padlock = null;
		enviroLeftButton = null;
		enviroRightButton = null;
		jengaLogoTexture = null;
		UnityEngine.Object.Destroy(this);
		Resources.UnloadUnusedAssets();
	}
}

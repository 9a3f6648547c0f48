/*
 * Acts as the persistent application controller. Start classifies the screen, loads shared
 * textures and launches the DoStartup coroutine, which initialises native plugins, registers
 * leaderboard and achievement identifiers, builds the UI stage stack, computes resolution scaling
 * and opens the main menu. Menu navigation is a bounded stack of earlier UIStage values plus
 * currentUIStage, and every Transition method ends by reloading scene 1 through StartTaskMainMenu.
 * SetResolution and SetupFonts write static scale, offset and padding fields that other UI code
 * reads through getters. The object also holds the game options, the last scores and times, and a
 * real-time frame delta refreshed every frame.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class TaskManagerScript : MonoBehaviour
{
	/// <summary>
	/// Maps UIScreenSize to a reference UI size, then derives resolutionScale against a 320x480
	/// base and uiScaleFactor against a 640x960 base. Some sizes then override the factor and add a
	/// position offset. For GAME_SCREEN_IPAD3, 1536x2048 gives resolutionScale (0.208, 0.234); the
	/// computed factor (2.4, 2.13) is replaced by (2, 2) and the offset becomes (128, 32). An enum
	/// value that matches no branch keeps the previous UIWidth and UIHeight.
	/// </summary>
	public new void SetResolution()
	{
		if (UIScreenSize == ScreenSize.GAME_SCREEN_IPHONE)
		{
			UIWidth = 320;
			UIHeight = 480;
		}
		else if (UIScreenSize == ScreenSize.GAME_SCREEN_IPHONE_4)
		{
			UIWidth = 640;
			UIHeight = 960;
		}
		else if (UIScreenSize == ScreenSize.GAME_SCREEN_IPHONE_5)
		{
			UIWidth = 640;
			UIHeight = 1136;
		}
		else if (UIScreenSize == ScreenSize.GAME_SCREEN_IPAD)
		{
			UIWidth = 768;
			UIHeight = 1024;
		}
		else if (UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3)
		{
			UIWidth = 1536;
			UIHeight = 2048;
		}
		else if (UIScreenSize == ScreenSize.GAME_SCREEN_OTHER)
		{
			UIWidth = Screen.width;
			UIHeight = Screen.height;
		}
		// This is float division because the left operand is a float literal. GAME_SCREEN_IPHONE
		// (320x480) gives (1, 1) and GAME_SCREEN_IPHONE_4 gives (0.5, 0.5).
		resolutionScale.x = 320.0f / UIWidth;
		resolutionScale.y = 480.0f / UIHeight;
		// GAME_SCREEN_IPHONE gives (0.5, 0.5). For GAME_SCREEN_OTHER this is the only factor
		// applied, so a 1080-wide screen gives 1.6875.
		uiScaleFactor.x = UIWidth / 640f;
		uiScaleFactor.y = UIHeight / 960f;
		if (UIScreenSize == ScreenSize.GAME_SCREEN_IPAD)
		{
			uiPositionOffset.x = 64f;
			uiPositionOffset.y = 32f;
			uiScaleFactor.x = 1f;
			uiScaleFactor.y = 1f;
		}
		else if (UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3)
		{
			uiPositionOffset.x = 128f;
			uiPositionOffset.y = 32f;
			uiScaleFactor.x = 2f;
			uiScaleFactor.y = 2f;
		}
		else if (UIScreenSize == ScreenSize.GAME_SCREEN_IPHONE_5)
		{
			// For 640x1136 the computed factor would be (1, 1.775). It is pinned to (1, 1), and
			// the extra height is taken up by a 44-unit vertical offset.
			uiPositionOffset.x = 0;
			uiPositionOffset.y = 44f;
			uiScaleFactor.x = 1f;
			uiScaleFactor.y = 1f;
		}
		else
		{
			// Every other size, including GAME_SCREEN_IPHONE_4 and GAME_SCREEN_OTHER, keeps its
			// computed scale factor and draws with no offset.
			uiPositionOffset.x = 0;
			uiPositionOffset.y = 0;
		}
	}

	/// <summary>
	/// Picks the large and small UI fonts and the text-entry paddings from the screen size,
	/// branching on the platform code from SI_GetPlatform. Fonts are loaded from Resources by path.
	/// A loaded asset of another type makes the Font cast throw.
	/// </summary>
	public new void SetupFonts()
	{
		Debug.Log(
			"[SCREEN] SetupFonts: Screen:(" + Screen.width +
			", " + Screen.height + "), Screen.currentResolution:(" +
			Screen.currentResolution.width + ", " + Screen.currentResolution.height + ")."
		);
		int width = default(int);
		int height = default(int);
		// Platform codes 14, 15 and 16 use the window size from Screen.width and Screen.height.
		// Any other code uses the display's current resolution.
		if (SysInfoLibPlugin.SI_GetPlatform() == 15 || SysInfoLibPlugin.SI_GetPlatform() == 16 ||
			SysInfoLibPlugin.SI_GetPlatform() == 14)
		{
			width = Screen.width;
			height = Screen.height;
		}
		else
		{
			width = Screen.currentResolution.width;
			height = Screen.currentResolution.height;
		}
		// The nested if/else binds so that the later else-if chain belongs to this platform-16
		// test. Code 16 picks by height, 14 picks by width, and every other code, 15 included,
		// falls through to the generic width thresholds.
		if (SysInfoLibPlugin.SI_GetPlatform() == 16)
			if (height >= 1024)
			{
				UIFont = (Font) Resources.Load("Fonts/FuturBol_32");
				UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_16");
				uiTextEntryPaddingLarge = 16;
				uiTextEntryPaddingSmall = 10;
			}
			else if (height >= 768)
			{
				UIFont = (Font) Resources.Load("Fonts/FuturBol_24");
				UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_16");
				uiTextEntryPaddingLarge = 12;
				uiTextEntryPaddingSmall = 8;
			}
			else
			{
				UIFont = (Font) Resources.Load("Fonts/FuturBol_16");
				UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_8");
				uiTextEntryPaddingLarge = 8;
				uiTextEntryPaddingSmall = 4;
			}
		else if (SysInfoLibPlugin.SI_GetPlatform() == 14)
		{
			// A width of 1080 selects the 48 and 32 fonts. On this platform the paddings are 16
			// and 8 for every width.
			if (width >= 1620)
			{
				UIFont = (Font) Resources.Load("Fonts/FuturBol_64");
				UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_48");
			}
			else if (width >= 1080)
			{
				UIFont = (Font) Resources.Load("Fonts/FuturBol_48");
				UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_32");
			}
			else if (width >= 640)
			{
				UIFont = (Font) Resources.Load("Fonts/FuturBol_32");
				UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_16");
			}
			else if (width >= 480)
			{
				UIFont = (Font) Resources.Load("Fonts/FuturBol_24");
				UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_16");
			}
			else
			{
				UIFont = (Font) Resources.Load("Fonts/FuturBol_16");
				UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_8");
			}
			uiTextEntryPaddingLarge = 16;
			uiTextEntryPaddingSmall = 8;
		}
		else if (width >= 1536)
		{
			// These are the generic thresholds. A width of 750 falls to the 640 branch, giving
			// 32/16 fonts with both paddings at 12. Below 320 the smallest fonts get paddings of 8
			// and 4.
			UIFont = (Font) Resources.Load("Fonts/FuturBol_48");
			UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_32");
			uiTextEntryPaddingLarge = 16;
			uiTextEntryPaddingSmall = 8;
		}
		else if (width >= 640)
		{
			UIFont = (Font) Resources.Load("Fonts/FuturBol_32");
			UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_16");
			uiTextEntryPaddingLarge = 12;
			uiTextEntryPaddingSmall = 12;
		}
		else if (width >= 320)
		{
			UIFont = (Font) Resources.Load("Fonts/FuturBol_16");
			UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_8");
			uiTextEntryPaddingLarge = 12;
			uiTextEntryPaddingSmall = 12;
		}
		else
		{
			UIFont = (Font) Resources.Load("Fonts/FuturBol_16");
			UIFontSmall = (Font) Resources.Load("Fonts/FuturBol_8");
			uiTextEntryPaddingLarge = 8;
			uiTextEntryPaddingSmall = 4;
		}
	}

	/// <summary>
	/// Start launches this with StartCoroutine, so everything up to the first yield (the frame-rate
	/// cap, SetupFonts and CL_Init) runs inside Start. Each later yield pushes the next plugin step
	/// to a following frame.
	/// </summary>
	public new System.Collections.IEnumerator DoStartup()
	{
		Application.targetFrameRate = 60;
		SetupFonts();
		CLLibPlugin.CL_Init();
		yield return null;
		// The GCLib block runs only when GCLib_CheckSupported returns nonzero. The same check
		// guards GCLib_Shutdown on quit.
		if (GCLibPlugin.GCLib_CheckSupported() != 0)
		{
			GCLibPlugin.GCLib_Init();
			yield return null;
			// Registers two leaderboards and 28 achievement identifiers, with a separate
			// identifier prefix when SI_AppIsHD returns 1. The strings are passed exactly as
			// written.
			if (SysInfoLibPlugin.SI_AppIsHD() == 1)
			{
				GCLibPlugin.GCLib_AddLeaderboardDefinition("com.welsavel.j3ng4hd.classicmodeboard");
				GCLibPlugin.GCLib_AddLeaderboardDefinition("com.welsavel.j3ng4hd.arcademodeboard");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.Lumberjack");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.Carpenter");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.MasterCraftsman");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.SpeedFreak");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.StyleOverSubstance");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.AdrenalineJunkie");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.HighFlyer");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.BigHitter");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.Unbeatable");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.DemolitionMan");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.Architect");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.EndangeredSpecies");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.NervesOfSteel");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.PracticeMakesPerfect");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.ActionHero");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.MindOverMatter");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.BraggingRights");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.Blogger");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.HouseProud");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.NewKidOnTheBlock");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.RecordBreaker");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.FunForAll");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.RSVP");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.Rafiki");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.Victorious");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.FriendsInHighPlaces");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.Undermined");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3ng4hd.HesOnFire");
			}
			else
			{
				GCLibPlugin.GCLib_AddLeaderboardDefinition("com.welsavel.j3n64.classicmodeboard");
				GCLibPlugin.GCLib_AddLeaderboardDefinition("com.welsavel.j3n64.arcademodeboard");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.Lumberjack");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.Carpenter");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.MasterCraftsman");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.SpeedFreak");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.StyleOverSubstance");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.AdrenalineJunkie");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.HighFlyer");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.BigHitter");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.Unbeatable");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.DemolitionMan");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.Architect");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.EndangeredSpecies");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.NervesofSteel");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.PracticemakesPerfect");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.ActionHero");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.MindoverMatter");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.BraggingRights");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.Blogger");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.HouseProud");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.NewKidOnTheBlock");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.RecordBreaker");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.FunForAll");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.RSVP");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.Rafiki");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.Victorious");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.FriendsInHighPlaces");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.Undermined");
				GCLibPlugin.GCLib_AddAchievementDefinition("com.welsavel.j3n64.HesOnFire");
			}
			// Demo builds register the identifiers but never authenticate the user.
			if (!SysInfoLibPlugin.SI_AppIsDemo())
			{
				GCLibPlugin.GCLib_AuthenticateUser();
				yield return null;
			}
		}
		FacebookUtil.Init();
		SocialLibPlugin.SL_Init(
			"You have disabled Facebook access for Jenga. Re-enable it from the Device Settings > Facebook menu."
		);
		yield return null;
		// This must come before TransitionToUI below. It allocates previousUIStageStack and sets
		// currentUIStage to Invalid, and pushing onto an unallocated array would throw.
		CreateUIStageStack();
		// Runs only now, after Start has chosen UIScreenSize.
		SetResolution();
		yield return null;
		gameSceneLoaded = false;
		// The second assignment wins, so disableFacebook is true after startup.
		disableFacebook = false;
		disableFacebook = true;
		// Four slots for pass-and-play placings.
		playerPlacesPNP = new int[4];
		SetLastViewedLeaderboard(LeaderboardViewMode.VIEW_ARCADE);
		MotLibPlugin.MotLib_Init();
		// A zero from MotLib_IsFullMotionSupported switches the gyro camera option off in the
		// profile.
		if (MotLibPlugin.MotLib_IsFullMotionSupported() == 0)
			ProfileManager.SetUseGyroCamera(false);
		ProfileManager.SetShowTutorial(false);
		// The stack was just cleared and currentUIStage is Invalid, so PushUIStage saves nothing
		// and MainMenu becomes current. StartTaskMainMenu then loads scene 1.
		TransitionToUI(UIStage.MainMenu);
		// This reset comes last, so the first RealTimerDelta measures from the end of startup, not
		// from launch.
		RealTimerReset();
	}

	/// <summary>
	/// Two brick-set entries, written by SetJengaBrickSet. The getter returns this same array, so
	/// callers can change it in place.
	/// </summary>
	public EJENGASET[] jengaSetsInUse = {EJENGASET.eSetDefault, EJENGASET.eSetDefault};
	private int GAME_DIFFICULTY_EASY = 20;
	private int GAME_DIFFICULTY_MEDIUM = 21;
	private int GAME_DIFFICULTY_HARD = 22;
	public ScreenSize UIScreenSize = ScreenSize.GAME_SCREEN_IPHONE;
	public UIStage currentUIStage;
	/// <summary>
	/// Holds saved earlier stages. Slots 0..topPreviousUIStageStack are live, and -1 means empty.
	/// </summary>
	public UIStage[] previousUIStageStack;
	public int topPreviousUIStageStack;
	[System.NonSerialized]
	public static Vector2 resolutionScale;
	[System.NonSerialized]
	public static Vector2 orthoOSDScale;
	[System.NonSerialized]
	public static Vector2 uiScaleFactor;
	[System.NonSerialized]
	public static Vector2 uiPositionOffset;
	[System.NonSerialized]
	public static float uiPlatformOffsetX;
	[System.NonSerialized]
	public static float uiTextEntryPaddingLarge;
	[System.NonSerialized]
	public static float uiTextEntryPaddingSmall;
	public new GUISkin jengaSkin;
	public new GUISkin jengaSkinSmall;
	public Font UIFont;
	public Font UIFontSmall;
	public int UIWidth;
	public int UIHeight;
	public int UIButtonWidth;
	public int UIButtonHeight;
	[System.NonSerialized]
	public static int uiSmallWindowWidth = 320;
	public EProfileUnlockable recentlyUnlockedItem;
	public GUIStyle styleWhiteText;
	public GUIStyle styleBlackText;
	public int bannerAdID = -1;
	public int interstitialAdID = -1;
	public bool bInterstitialAdOpen;

	/// <summary>
	/// DontDestroyOnLoad keeps this object and both skins alive across the scene loads done by
	/// StartTaskMainMenu, StartGameScene and StartTutorialScene.
	/// </summary>
	public new void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
		UnityEngine.Object.DontDestroyOnLoad(jengaSkin);
		UnityEngine.Object.DontDestroyOnLoad(jengaSkinSmall);
		StatLog.Setup();
		LoadCommonTextureResources();
		// Classifies by Screen.currentResolution. Width 320 is GAME_SCREEN_IPHONE. Width 640 is
		// GAME_SCREEN_IPHONE_4 with height 960 and GAME_SCREEN_IPHONE_5 with any other height.
		// Width 1536 is GAME_SCREEN_IPAD3. Width 768 or anything else is GAME_SCREEN_OTHER.
		if (Screen.currentResolution.width == 320)
			UIScreenSize = ScreenSize.GAME_SCREEN_IPHONE;
		else if (Screen.currentResolution.width == 640)
			if (Screen.currentResolution.height == 960)
				UIScreenSize = ScreenSize.GAME_SCREEN_IPHONE_4;
			else
				UIScreenSize = ScreenSize.GAME_SCREEN_IPHONE_5;
		else if (Screen.currentResolution.width == 768)
			UIScreenSize = ScreenSize.GAME_SCREEN_OTHER;
		else if (Screen.currentResolution.width == 1536)
			UIScreenSize = ScreenSize.GAME_SCREEN_IPAD3;
		else
			UIScreenSize = ScreenSize.GAME_SCREEN_OTHER;
		// Given the chain above, only GAME_SCREEN_IPAD3 can make this true, because
		// GAME_SCREEN_IPAD is never assigned here.
		bool isTablet = UIScreenSize == ScreenSize.GAME_SCREEN_IPAD ||
			UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3;
		AdManager.Init(isTablet);
		ResetRecentlyUnlockedItem();
		AudioManager.LoadMusic();
		// Started by method name. DoStartup runs its first steps at once, before Start returns.
		StartCoroutine("DoStartup");
	}

	public GameOptions gameOptions;
	public int lastClassicGameScore;
	public float lastClassicGameTime;
	public int lastArcadeGameScore;
	public float lastArcadeGameTime;
	public int[] playerPlacesPNP;
	public bool gameSceneLoaded;
	public bool disableFacebook;
	public bool inGame;
	public LeaderboardViewMode lastViewedLeaderBoard;
	/// <summary>
	/// Resets navigation. The array is reallocated with MAX_STACK_DEPTH (10) slots, so any earlier
	/// contents are dropped.
	/// </summary>
	public new void CreateUIStageStack()
	{
		currentUIStage = UIStage.Invalid;
		previousUIStageStack = new UIStage[MAX_STACK_DEPTH];
		topPreviousUIStageStack = -1;
	}

	/// <summary>
	/// An instance field initialised at construction, so its value is ready before
	/// CreateUIStageStack runs.
	/// </summary>
	private int MAX_STACK_DEPTH = 10;
	/// <summary>
	/// Peeks at the most recently saved stage without popping. With an empty stack (top at -1) the
	/// index is out of range and throws.
	/// </summary>
	public new UIStage GetTopUIStage()
	{
		return previousUIStageStack[topPreviousUIStageStack];
	}

	/// <summary>
	/// Makes newUIStage current and saves the old current stage. If the stack already holds 10
	/// entries, the call does nothing at all. Pushing the current stage again is ignored, and
	/// Invalid or Idle are never saved. Example: with MainMenu current, pushing X leaves stack
	/// [MainMenu] and X current.
	/// </summary>
	public new void PushUIStage(UIStage newUIStage)
	{
		if (topPreviousUIStageStack < MAX_STACK_DEPTH - 1)
			if (currentUIStage != newUIStage)
			{
				if (currentUIStage != UIStage.Invalid && currentUIStage != UIStage.Idle)
				{
					topPreviousUIStageStack++;
					previousUIStageStack[topPreviousUIStageStack] = currentUIStage;
				}
				currentUIStage = newUIStage;
			}
	}

	/// <summary>
	/// Unlike CreateUIStageStack, this reuses the existing array and overwrites every slot with
	/// Invalid.
	/// </summary>
	public new void ClearUIStageStack()
	{
		for (int i = 0; i < previousUIStageStack.Length; i++) previousUIStageStack[i] = UIStage.Invalid;
		currentUIStage = UIStage.Invalid;
		topPreviousUIStageStack = -1;
	}

	/// <summary>
	/// Restores the last saved stage as current and returns it. On an empty stack it returns
	/// Invalid and leaves currentUIStage unchanged.
	/// </summary>
	public new UIStage PopUIStage()
	{
		UIStage prevStage = UIStage.Invalid;
		if (topPreviousUIStageStack > -1)
		{
			prevStage = previousUIStageStack[topPreviousUIStageStack];
			previousUIStageStack[topPreviousUIStageStack] = UIStage.Invalid;
			topPreviousUIStageStack--;
			currentUIStage = prevStage;
		}
		return prevStage;
	}

	/// <summary>
	/// Copies the given stages in order, so the last element ends up both on top of the stack and
	/// as currentUIStage. An empty array changes nothing. More than 10 entries runs past the array
	/// and throws.
	/// </summary>
	public new void BuildCustomUIStageStack(UIStage[] newUIStack)
	{
		int i = default(int);
		i = 0;
		for (; i < newUIStack.Length; i++)
		{
			previousUIStageStack[i] = newUIStack[i];
			topPreviousUIStageStack = i;
			currentUIStage = previousUIStageStack[i];
		}
	}

	/// <summary>
	/// Shutdown mirrors startup. The profile is notified as if paused, then the plugins are shut
	/// down, with GCLib shut down only when supported.
	/// </summary>
	public new void OnApplicationQuit()
	{
		ProfileManager.OnApplicationPause(true);
		CLLibPlugin.CL_Shutdown();
		if (GCLibPlugin.GCLib_CheckSupported() != 0) GCLibPlugin.GCLib_Shutdown();
		SocialLibPlugin.SL_Shutdown();
	}

	/// <summary>
	/// Going to the background quits a demo build outright. Returning to the foreground in a full
	/// build refreshes retention data.
	/// </summary>
	public new void OnApplicationPause(bool pause)
	{
		ProfileManager.OnApplicationPause(pause);
		if (pause)
		{
			if (SysInfoLibPlugin.SI_AppIsDemo()) Application.Quit();
		}
		else if (!SysInfoLibPlugin.SI_AppIsDemo()) SysInfoLibPlugin.UpdateRetentionData();
	}

	public new int GetEnvironmentIndex()
	{
		return gameOptions.environmentIndex;
	}

	/// <summary>
	/// The ternary-to-int comparison reduces to a plain equality test on m_gameMode. The four
	/// getters below work the same way.
	/// </summary>
	public new bool GetGameModeArcade()
	{
		return ((gameOptions.m_gameMode != GameMode.ARCADE ? 0 : 1) != 0);
	}

	public new bool GetGameModeClassic()
	{
		return ((gameOptions.m_gameMode != GameMode.CLASSIC ? 0 : 1) != 0);
	}

	public new bool GetGameModePassNPlay()
	{
		return ((gameOptions.m_gameMode != GameMode.PASS_AND_PLAY ? 0 : 1) != 0);
	}

	public new bool GetGameModeOnlineMultiplayer()
	{
		return ((gameOptions.m_gameMode != GameMode.ONLINE_MULTI_PLAYER ? 0 : 1) != 0);
	}

	public new bool GetGameModeNone()
	{
		return ((gameOptions.m_gameMode != GameMode.NONE ? 0 : 1) != 0);
	}

	public new void SetEnvironmentIndex(int index)
	{
		gameOptions.environmentIndex = index;
	}

	/// <summary>
	/// Reallocates both name arrays to numberPlayers entries filled with empty strings, dropping
	/// earlier names. Zero gives empty arrays, and a negative count makes the allocation throw.
	/// </summary>
	public new void SetPlayers(int numberPlayers)
	{
		gameOptions.m_numberPlayers = numberPlayers;
		gameOptions.m_playerNames = new string[numberPlayers];
		gameOptions.m_playerDisplayNames = new string[numberPlayers];
		for (int i = 0; i < numberPlayers; i++)
		{
			gameOptions.m_playerNames[i] = string.Empty;
			gameOptions.m_playerDisplayNames[i] = string.Empty;
		}
	}

	/// <summary>
	/// The bounds check uses m_numberPlayers, so the arrays must already have been sized by
	/// SetPlayers or a SetGameMode method. Indices out of range are ignored silently.
	/// </summary>
	public new void SetPlayerName(int index, string name)
	{
		if (index >= 0 && index < gameOptions.m_numberPlayers)
		{
			gameOptions.m_playerNames[index] = name;
			SetDisplayPlayerName(index, name);
		}
	}

	/// <summary>
	/// Stores BoundTextToLength's result with a limit of 210 scaled by uiScaleFactor.x and
	/// truncated to int: 210 at factor 1, 420 at factor 2, 105 at factor 0.5. There is no index
	/// check here.
	/// </summary>
	public new void SetDisplayPlayerName(int index, string name)
	{
		gameOptions.m_playerDisplayNames[index] =
			UITextObject.BoundTextToLength(name, (int) (210 * uiScaleFactor.x), TextStyle.WHITE);
	}

	public new void SetGameModeNone()
	{
		gameOptions.m_gameMode = GameMode.NONE;
	}

	/// <summary>
	/// Arcade and classic both reset to a single player with empty names.
	/// </summary>
	public new void SetGameModeArcade()
	{
		gameOptions.m_gameMode = GameMode.ARCADE;
		gameOptions.m_numberPlayers = 1;
		gameOptions.m_playerNames = new string[1];
		gameOptions.m_playerNames[0] = string.Empty;
		gameOptions.m_playerDisplayNames = new string[1];
		gameOptions.m_playerDisplayNames[0] = string.Empty;
	}

	public new void SetGameModeClassic()
	{
		gameOptions.m_numberPlayers = 1;
		gameOptions.m_playerNames = new string[1];
		gameOptions.m_playerNames[0] = string.Empty;
		gameOptions.m_playerDisplayNames = new string[1];
		gameOptions.m_playerDisplayNames[0] = string.Empty;
		gameOptions.m_gameMode = GameMode.CLASSIC;
	}

	/// <summary>
	/// Only the mode changes. The player count and names stay as they were, so SetPlayers must be
	/// called separately.
	/// </summary>
	public new void SetGameModePassNPlay()
	{
		gameOptions.m_gameMode = GameMode.PASS_AND_PLAY;
	}

	/// <summary>
	/// SetPlayers(2) sets the count again and clears both names.
	/// </summary>
	public new void SetGameModeOnlineMultiplayer()
	{
		gameOptions.m_gameMode = GameMode.ONLINE_MULTI_PLAYER;
		gameOptions.m_numberPlayers = 2;
		SetPlayers(2);
	}

	/// <summary>
	/// Loads scene index 1, logs FINISHED_GAME and START_FE, and clears inGame.
	/// </summary>
	public new void StartTaskMainMenu()
	{
		AudioManager.LoadUIAudio();
		Application.LoadLevel(1);
		StatLog.LogStat(EStatItem.FINISHED_GAME, 0);
		StatLog.LogStat(EStatItem.START_FE, 0);
		// In full builds the rating dialog shows when it has been shown 0 times and wins across
		// the five trackers total 5 or more, or when it has been shown once and they total 30 or
		// more. Example: 3 easy AI wins plus 2 pass-and-play wins with a count of 0 gives 5, so it
		// shows. With a count of 2 it never shows from here.
		if (!SysInfoLibPlugin.SI_AppIsDemo())
			if (SocialLibPlugin.SL_GetRankMeDialogShowCount() == 0 &&
				ProfileManager.GetTrackerValue(EProfileTrackers.GAMES_WON_AI_EASY) +
				ProfileManager.GetTrackerValue(EProfileTrackers.GAMES_WON_AI_MEDIUM) +
				ProfileManager.GetTrackerValue(EProfileTrackers.GAMES_WON_AI_HARD) +
				ProfileManager.GetTrackerValue(EProfileTrackers.GAMES_WON_MULTIPLAYER) +
				ProfileManager.GetTrackerValue(EProfileTrackers.GAMES_WON_PASS_AND_PLAY) >= 5 ||
				SocialLibPlugin.SL_GetRankMeDialogShowCount() == 1 &&
				ProfileManager.GetTrackerValue(EProfileTrackers.GAMES_WON_AI_EASY) +
				ProfileManager.GetTrackerValue(EProfileTrackers.GAMES_WON_AI_MEDIUM) +
				ProfileManager.GetTrackerValue(EProfileTrackers.GAMES_WON_AI_HARD) +
				ProfileManager.GetTrackerValue(EProfileTrackers.GAMES_WON_MULTIPLAYER) +
				ProfileManager.GetTrackerValue(EProfileTrackers.GAMES_WON_PASS_AND_PLAY) >= 30)
				SocialLibPlugin.SL_ShowRankMeDialog();
		inGame = false;
	}

	/// <summary>
	/// gameSceneLoaded is cleared first and becomes true only after the scene load completes.
	/// </summary>
	public new System.Collections.IEnumerator StartGameScene()
	{
		AudioManager.LoadGameAudio();
		gameSceneLoaded = false;
		// On the engine version named here, the scene is loaded additively within this frame. On
		// any other version it loads asynchronously, and the coroutine resumes once the
		// AsyncOperation completes.
		if (Application.unityVersion != "2.6.1f3")
		{
			AsyncOperation async = Application.LoadLevelAsync("GameScene");
			yield return async;
		}
		else
			Application.LoadLevelAdditive("GameScene");
		gameSceneLoaded = true;
		StatLog.LogStat(EStatItem.END_FE, 0);
		StatLog.LogStat(EStatItem.STARTED_GAME, 0);
		inGame = true;
		// The metric ping runs only when stat reporting is on, SI_IsConnectedToWeb returns 1, and
		// the platform code is neither 14 nor 15.
		if (ProfileManager.GetReportStats() && SysInfoLibPlugin.SI_IsConnectedToWeb() == 1 &&
			SysInfoLibPlugin.SI_GetPlatform() != 14 && SysInfoLibPlugin.SI_GetPlatform() != 15)
		{
			// Boo's runtime addition joins the host root for slot 0 with the script name.
			string url = RuntimeServices.op_Addition(
				SysInfoLibPlugin.SI_GetAsynchHostRoot(0), "metricTest.php"
			);
			WWW www = new WWW(url);
			// The event is logged once the request finishes, whatever its outcome. The response
			// body is never read.
			yield return www;
			MetricsPlugin.MP_LogEvent("Metric Test", (string) null, 0);
		}
	}

	/// <summary>
	/// Uses the same loading split as StartGameScene, but for scene index 3. It sets inGame and
	/// does not touch gameSceneLoaded.
	/// </summary>
	public new System.Collections.IEnumerator StartTutorialScene()
	{
		if (Application.unityVersion != "2.6.1f3")
		{
			AsyncOperation async = Application.LoadLevelAsync(3);
			yield return async;
		}
		else
			Application.LoadLevelAdditive(3);
		inGame = true;
	}

	/// <summary>
	/// Runs for every GUI event, possibly several times per frame. While the interstitial is
	/// visible it returns without setting the skin. Otherwise fonts are reassigned on every call.
	/// </summary>
	public new void OnGUI()
	{
		if (ChartboostExample.IsInterstitialVisible()) return;
		GUI.skin = jengaSkin;
		// GAME_SCREEN_IPHONE, GAME_SCREEN_IPHONE_4 and GAME_SCREEN_IPAD also rerun SetResolution
		// on every call. Other sizes keep the values computed in DoStartup and use 300x60 buttons.
		if (UIScreenSize == ScreenSize.GAME_SCREEN_IPHONE)
		{
			UIButtonWidth = 150;
			UIButtonHeight = 30;
			jengaSkin.font = UIFont;
			jengaSkinSmall.font = UIFontSmall;
			SetResolution();
		}
		else if (UIScreenSize == ScreenSize.GAME_SCREEN_IPHONE_4)
		{
			UIButtonWidth = 300;
			UIButtonHeight = 60;
			jengaSkin.font = UIFont;
			jengaSkinSmall.font = UIFontSmall;
			SetResolution();
		}
		else if (UIScreenSize == ScreenSize.GAME_SCREEN_IPAD)
		{
			UIButtonWidth = 360;
			UIButtonHeight = 72;
			jengaSkin.font = UIFont;
			jengaSkinSmall.font = UIFontSmall;
			SetResolution();
		}
		else
		{
			UIButtonWidth = 300;
			UIButtonHeight = 60;
			jengaSkin.font = UIFont;
			jengaSkinSmall.font = UIFontSmall;
		}
	}

	public new int GetNumberPlayers()
	{
		return gameOptions.m_numberPlayers;
	}

	public new string GetPlayerName(int index)
	{
		return (index >= 0 && index < gameOptions.m_playerNames.Length)
			? gameOptions.m_playerNames[index]
			: null;
	}

	/// <summary>
	/// The check uses m_playerNames.Length. Every method in this class that allocates the two
	/// arrays gives them the same length.
	/// </summary>
	public new string GetPlayerDisplayName(int index)
	{
		return (index >= 0 && index < gameOptions.m_playerNames.Length)
			? gameOptions.m_playerDisplayNames[index]
			: null;
	}

	public new UIStage GetUIStage()
	{
		return currentUIStage;
	}

	/// <summary>
	/// Every transition reloads the scene through StartTaskMainMenu, even when PushUIStage ignored
	/// the stage.
	/// </summary>
	public new void TransitionToUI(UIStage stage)
	{
		PushUIStage(stage);
		StartTaskMainMenu();
	}

	/// <summary>
	/// Nothing happens while on MainMenu. On an empty stack PopUIStage returns Invalid, so
	/// currentUIStage becomes Invalid before the reload.
	/// </summary>
	public new void TransitionBackUI()
	{
		if (currentUIStage != UIStage.MainMenu)
		{
			currentUIStage = PopUIStage();
			StartTaskMainMenu();
		}
	}

	/// <summary>
	/// Drops MultiPlayerRegistration by restoring the previous stage, without reloading the scene.
	/// </summary>
	public new void RemoveMultiPlayerRegistration()
	{
		if (currentUIStage == UIStage.MultiPlayerRegistration)
			currentUIStage = PopUIStage();
	}

	/// <summary>
	/// Pops until PopUIStage returns Invalid, which happens when the stack is empty or a saved
	/// Invalid is reached, then forces MainMenu. MainMenu is then already current, so PushUIStage
	/// ignores it and TransitionToUI only reloads the scene.
	/// </summary>
	public new void TransitionUIMainMenu()
	{
		currentUIStage = PopUIStage();
		while (currentUIStage != UIStage.Invalid) currentUIStage = PopUIStage();
		currentUIStage = UIStage.MainMenu;
		TransitionToUI(currentUIStage);
	}

	/// <summary>
	/// Searches the saved stages from the top down. currentUIStage itself is not checked.
	/// </summary>
	public new bool GetStageExistInStack(UIStage targetStage)
	{
		int i = topPreviousUIStageStack;
		for (; i >= 0; i--)
			if (previousUIStageStack[i] == targetStage)
				return true;
		return false;
	}

	/// <summary>
	/// Acts only when the stage is saved, which ensures the pop loop stops on it. The stage becomes
	/// current, and TransitionToUI reloads the scene without pushing it again.
	/// </summary>
	public new void RollBackToUIStage(UIStage targetStage)
	{
		if (GetStageExistInStack(targetStage))
		{
			currentUIStage = PopUIStage();
			while (currentUIStage != targetStage) currentUIStage = PopUIStage();
			TransitionToUI(currentUIStage);
		}
	}

	public new void SetJengaBrickSet(EJENGASET enty1, EJENGASET entry2)
	{
		jengaSetsInUse[0] = enty1;
		jengaSetsInUse[1] = entry2;
	}

	public new EJENGASET[] GetJengaBrickSet()
	{
		return jengaSetsInUse;
	}

	public new void SetLastClassicGameScore(int score)
	{
		lastClassicGameScore = score;
	}

	/// <summary>
	/// Online tower height and time share lastClassicGameScore and lastClassicGameTime with the
	/// classic setters, so writing one overwrites the other.
	/// </summary>
	public new void SetLastOnlineGameTowerHeight(int height)
	{
		lastClassicGameScore = height;
	}

	public new void SetLastOnlineGameTime(float minFloat)
	{
		lastClassicGameTime = minFloat;
	}

	public new int GetLastClassicGameScore()
	{
		return lastClassicGameScore;
	}

	public new int GetLastOnlineGameTowerHeight()
	{
		return lastClassicGameScore;
	}

	public new float GetLastOnlineGameTime()
	{
		return lastClassicGameTime;
	}

	public new void SetLastClassicGameTime(float minFloat)
	{
		lastClassicGameTime = minFloat;
	}

	public new float GetLastClassicGameTime()
	{
		return lastClassicGameTime;
	}

	public new void SetLastArcadeGameScore(int score)
	{
		lastArcadeGameScore = score;
	}

	public new int GetLastArcadeGameScore()
	{
		return lastArcadeGameScore;
	}

	public new void SetLastArcadeGameTime(float minFloat)
	{
		lastArcadeGameTime = minFloat;
	}

	public new float GetLastArcadeGameTime()
	{
		return lastArcadeGameTime;
	}

	public new bool GetInGame()
	{
		return inGame;
	}

	public Texture2D paperTop;
	public Texture2D paperMiddle;
	public Texture2D paperBottom;
	public Texture2D headerSticker;
	public Texture2D buttonBack;
	public Texture2D buttonHighscores;
	public Texture2D highlightTexture;
	/// <summary>
	/// Loads each texture by name through TextureUtil. Start calls this before DoStartup begins.
	/// </summary>
	public new void LoadCommonTextureResources()
	{
		highlightTexture = TextureUtil.LoadTexture("ButtonHighlight");
		paperTop = TextureUtil.LoadTexture("Paper_top");
		paperMiddle = TextureUtil.LoadTexture("Paper_mid");
		paperBottom = TextureUtil.LoadTexture("Paper_bottom");
		headerSticker = TextureUtil.LoadTexture("header_sticker");
		buttonHighscores = TextureUtil.LoadTexture("Sticker_HighScores_Large");
		buttonBack = TextureUtil.LoadTexture("Button_Back");
	}

	public new void ResetRecentlyUnlockedItem()
	{
		recentlyUnlockedItem = EProfileUnlockable.INVALID;
	}

	public new EProfileUnlockable GetRecentlyUnlockedItem()
	{
		return recentlyUnlockedItem;
	}

	public new void SetRecentlyUnlockedItem(EProfileUnlockable unlockable)
	{
		recentlyUnlockedItem = unlockable;
	}

	public new float GetUIPlatformOffsetX()
	{
		return uiPlatformOffsetX;
	}

	public new float GetUIPositionOffsetX()
	{
		return uiPositionOffset.x;
	}

	public new float GetUIPositionOffsetY()
	{
		return uiPositionOffset.y;
	}

	public new Vector2 GetUIPositionOffset()
	{
		return uiPositionOffset;
	}

	public new float GetUITextEntryPaddingLarge()
	{
		return uiTextEntryPaddingLarge;
	}

	public new float GetUITextEntryPaddingSmall()
	{
		return uiTextEntryPaddingSmall;
	}

	/// <summary>
	/// Only "GiveRatingCoins" is handled, adding 50 to the stored currency on each call. Any other
	/// message is ignored.
	/// </summary>
	public new void RespondToMessage(string sMessage)
	{
		if (sMessage == "GiveRatingCoins")
			ProfileManager.SetCurrency(ProfileManager.GetCurrency() + 50);
	}

	/// <summary>
	/// RealTimerUpdate runs every frame, in or out of a game. StatLog frames advance only while
	/// inGame is true.
	/// </summary>
	public new void Update()
	{
		RealTimerUpdate();
		if (GetInGame()) StatLog.StartNewStatFrame();
	}

	public new LeaderboardViewMode GetLastViewedLeaderboard()
	{
		return lastViewedLeaderBoard;
	}

	public new void SetLastViewedLeaderboard(LeaderboardViewMode viewMode)
	{
		lastViewedLeaderBoard = viewMode;
	}

	/// <summary>
	/// Based on Time.realtimeSinceStartup, so the delta is not scaled by Time.timeScale.
	/// </summary>
	[System.NonSerialized]
	public static float realTimerPrevious;
	[System.NonSerialized]
	public static float realTimerDelta;
	public new void RealTimerReset()
	{
		realTimerPrevious = Time.realtimeSinceStartup;
		realTimerDelta = 0;
	}

	/// <summary>
	/// Example: previous 10.000 and now 10.016 give a delta of 0.016 s, and previous becomes
	/// 10.016. Before RealTimerReset runs, previous is 0, so the first delta equals the whole time
	/// since startup.
	/// </summary>
	public new void RealTimerUpdate()
	{
		realTimerDelta = Time.realtimeSinceStartup - realTimerPrevious;
		realTimerPrevious = Time.realtimeSinceStartup;
	}

	public new float RealTimerDelta()
	{
		return realTimerDelta;
	}

	public new void Main()
	{
	}
}

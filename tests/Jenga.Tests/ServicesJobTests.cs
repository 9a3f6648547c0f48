/*
 * Boots the game through JengaHost on a folder of its own for each test and drives its menus with
 * taps, drags, typed text, keys and deep links. It then checks what the last frame drew,
 * ProfileManager state, the URLs, sounds and dialogs the engine recorded, and the JSON file that
 * an in-process JengaServer writes. Tests that need the server call Server, which points
 * JENGA_SERVER at its port. BootProfile seeds PlayerPrefs before booting, so a test can skip the
 * first-run popups or start with chosen settings. Dispose stops any server, restores the variable
 * and deletes the root folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static HostDriver;

// Through the host: the main menu, leaderboards, achievements, settings, links, audio, metrics and rate-me,
// each from a fresh data folder; the server stand-in in-process where a job needs it.
[Collection("engine")]
public class ServicesJobTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own GUID-named root, and
	/// every Folder and the server file live under it.
	/// </summary>
	readonly string root = Path.Combine(Path.GetTempPath(), "jenga-services-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Read before any test changes the variable, so Dispose can restore it; a null value there
	/// removes the variable again.
	/// </summary>
	readonly string oldServer = System.Environment.GetEnvironmentVariable("JENGA_SERVER");
	/// <summary>
	/// Stays null in tests that never call Server, which is why Dispose checks it.
	/// </summary>
	JengaServer server;
	string serverFile;

	public void Dispose()
	{
		if (server != null) server.Stop();
		System.Environment.SetEnvironmentVariable("JENGA_SERVER", oldServer);
		// Only IOException is swallowed, so a file still held open doesn't turn cleanup into a
		// failure of a passing test.
		try { Directory.Delete(root, true); } catch (IOException) { }
	}

	// The credits are a data file beside the sources, which a build outside the tree (--artifacts-path) can't find from its folder.
	public ServicesJobTests() { EngineRuntime.ResourcesFolder = Path.GetFullPath(Path.Combine(SourceFolder(), "..", "..", "001_Assets", "src", "Resources")); }

	/// <summary>
	/// CallerFilePath supplies this source file's path when the call is compiled, so the credits
	/// resources, the host examples and the veteran profile are found relative to the sources,
	/// wherever the build output lands.
	/// </summary>
	static string SourceFolder([CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }

	string Folder(string name) { return Path.Combine(root, name); }

	// The server stand-in on a free port with the given state (the JSON of its data file).
	void Server(string stateJson)
	{
		serverFile = Path.Combine(root, "server.json");
		// Server can run before any Folder exists, so root is created here first.
		Directory.CreateDirectory(root);
		File.WriteAllText(serverFile, stateJson);
		server = new JengaServer();
		// Port 0 lets the server take a free port, and the port it got is read from server.Port
		// after Start, so the address can only be built after that.
		server.Start(0, serverFile);
		System.Environment.SetEnvironmentVariable("JENGA_SERVER", "http://127.0.0.1:" + server.Port + "/");
	}

	/// <summary>
	/// Returns null when that screen's script isn't on the MenuController object, which is how the
	/// NotNull checks tell which screen is up.
	/// </summary>
	static T Menu<T>() where T : Component { return GameObject.Find("MenuController").GetComponent<T>(); }

	// A profile that has seen the first-run popups, with the given settings, booted to the main menu.
	static void BootProfile(string data, Action profile = null)
	{
		// Reset on the same folder comes first. The profile is then written and PlayerPrefs.Save
		// runs before Boot, so the booted game starts from these values.
		EngineRuntime.Reset(data);
		// With the Terms accepted and a previous run marked, neither first-run popup shows, so
		// these tests need no opening OK taps.
		ProfileManager.SetHasAggreedToTOS(true);
		ProfileManager.SetHasRunJengaBefore(true);
		// The callback runs after both flags are set. It can change more settings or, as in the
		// links test, send host commands before the boot.
		if (profile != null) profile();
		PlayerPrefs.Save();
		JengaHost.Boot(data);
		Run("frames 60");
	}

	[Fact]
	public void MainMenuFirstRunPopupsLinksAndScreens()
	{
		// A new folder with no profile, so the Terms popup is the first thing drawn.
		JengaHost.Boot(Folder("menu"));
		Run("frames 60");
		Assert.True(Drawn("Terms of Service     ɹ"));
		// These tap the two links inside the Terms text. OpenedUrls must then hold exactly the
		// terms URL and then the privacy URL, in that order.
		Tap(100, 214);		// the popup's two links
		Tap(160, 232);
		Assert.Equal(new[] { SocialLibPlugin.TERMS_OF_SERVICE_URL, SocialLibPlugin.PRIVACY_POLICY_URL }, EngineRuntime.OpenedUrls);
		TapOn("OK");
		Assert.True(ProfileManager.GetHasAggreedToTOS());
		Assert.True(Drawn("New to Jenga?\nTry Classic mode!"));
		TapOn("OK");
		Run("frames 30");
		TapOn("Button_HiScores");
		Run("frames 60");
		Assert.NotNull(Menu<GUILeaderboadScript>());
		TapOn("Button_Back");
		Run("frames 60");
		Assert.NotNull(Menu<GUIMainMenuScript>());
		Tap(155, 450);		// the settings hot spot (it has no picture of its own)
		Run("frames 60");
		Assert.NotNull(Menu<GUIOptionsScript>());
	}

	[Fact]
	public void AConfirmedQuitQuits()
	{
		// Only the Mac build (UIScreenSize GAME_SCREEN_MAC, which nothing in the code sets) shows the Quit button.
		JengaHost.Boot(Folder("quit"));
		// One Step creates the ApplicationController, so its screen size can be switched to the
		// Mac value before the menu's frames run.
		EngineRuntime.Step();
		GameObject.Find("ApplicationController").GetComponent<TaskManagerScript>().UIScreenSize = ScreenSize.GAME_SCREEN_MAC;
		Run("frames 60");
		// These close the Terms popup and the try-Classic popup of the new profile.
		TapOn("OK");
		TapOn("OK");
		Run("frames 30");
		TapOn("Quit");
		Assert.True(Drawn("Are you sure you want to quit?"));
		TapOn("Yes");
		Run("frames 30");
		Assert.True(EngineRuntime.QuitRequested);
		Assert.Empty(EngineRuntime.Errors);
	}

	/// <summary>
	/// Three classic rows and one arcade row. The classic row with the highest score is stamped
	/// long before the current week and the other rows well after it, so only that row drops out of
	/// the This-week board. One test swaps a row's device for the player's own.
	/// </summary>
	const string Scores = @"{ ""Scores"": [
		{ ""Type"": ""classic"", ""Device"": ""x1"", ""Name"": ""Ann"", ""Value"": 31, ""Time"": 7.5, ""When"": ""2020-01-01T00:00:00Z"" },
		{ ""Type"": ""classic"", ""Device"": ""x2"", ""Name"": ""Bob"", ""Value"": 27, ""Time"": 5.25, ""When"": ""2099-01-01T00:00:00Z"" },
		{ ""Type"": ""classic"", ""Device"": ""x3"", ""Name"": ""Dee"", ""Value"": 22, ""Time"": 4, ""When"": ""2099-01-01T00:00:00Z"" },
		{ ""Type"": ""arcade"", ""Device"": ""x4"", ""Name"": ""Cy"", ""Value"": 12000, ""Time"": 2, ""When"": ""2099-01-01T00:00:00Z"" } ] }";

	[Fact]
	public void LeaderboardsShowServerAndLocalBoards()
	{
		Server(Scores);
		BootProfile(Folder("boards"));
		TapOn("Button_HiScores");
		Run("frames 90");
		Assert.True(Drawn("Cy") && Drawn("12,000"));		// arcade, global
		TapOn("Sticker_Arcade");			// -> classic
		Run("frames 60");
		// The time of 7.5 minutes is drawn as minutes and seconds, giving 07:30 after the score
		// 31.
		Assert.True(Drawn("Ann") && Drawn("Bob") && Drawn("Dee") && Drawn("31/07:30"));	// 7.5 min
		TapOn("This");					// this week: Ann's score is old
		Run("frames 60");
		Assert.True(Drawn("Bob") && Drawn("Dee") && !Drawn("Ann"));
		TapOn("Local");
		Run("frames 30");
		Assert.True(Drawn("Jenga") && Drawn("28/06:00"));	// the profile's board: its default entries
	}

	[Fact]
	public void ALeaderboardReplyKeepsItsLastRowAndThePlayersRank()
	{
		BootProfile(Folder("rank"));
		// The server's rows name their device in this encrypted form. The row scoring 27 is given
		// this device and renamed Me, so the classic board reports it as the player's own, ranked
		// 2 behind 31.
		string device = OnlineMultiplayerManagerScript.EncryptString(SysInfoLibPlugin.SI_GetHardwareID());
		Server(Scores.Replace("\"x2\", \"Name\": \"Bob\"", "\"" + device + "\", \"Name\": \"Me\""));
		TapOn("Button_HiScores");
		Run("frames 90");
		TapOn("Sticker_Arcade");
		Run("frames 60");
		Leaderboard board = Menu<GUILeaderboadScript>().leaderboard;
		Assert.Equal("Me", board.GetUserName());
		Assert.Equal(2, board.GetUserRank());
		Assert.Equal(27, board.GetUserScore());
		// The last row of the reply, drawn with the No_3 texture, is still shown beside the
		// player's own row.
		Assert.True(Drawn("Ann") && Drawn("Me") && Drawn("Dee") && Drawn("No_3"));
	}

	[Fact]
	public void AchievementsListShowsProgressAndDescriptions()
	{
		// Progress 1 on TWENTY4_LAYERS makes its description start "Achieved!", while
		// TWENTY1_LAYERS, left at 0, starts "To unlock:".
		BootProfile(Folder("achievements"), () => ProfileManager.SetAchievementProgress(EProfileAchievement.TWENTY4_LAYERS, 1));
		TapOn("Button_HiScores");
		Run("frames 60");
		TapOn("Button_achievement");
		Run("frames 60");
		Assert.True(Drawn("Achievement_SOCIALITE") && !Drawn("Achievement_TWEET"));	// Facebook is off
		TapOn("Achievement_TWENTY4_LAYERS");
		Assert.True(Drawn("24 Layers"));
		Assert.True(Drawn("Achieved! In a Classic game, leave 10 layers standing on a single block."));
		// A tap in the middle closes the open description before the next achievement is tapped.
		Tap(160, 240);
		TapOn("Achievement_TWENTY1_LAYERS");
		Assert.True(Drawn("To unlock: In a Classic game, leave 5 layers standing on a single block."));
		Run("key escape", "frames 60");		// the back key closes the description and stays on the list
		Assert.False(Drawn("To unlock: In a Classic game, leave 5 layers standing on a single block."));
		Assert.NotNull(Menu<GUIAchievementsScript>());
	}

	[Fact]
	public void AnAchievementIsAwardedOnce()
	{
		BootProfile(Folder("once"));
		ProfileManager.SubmitScore(EProfileLeaderboard.CLASSIC, "Me", 30, 5f);
		ProfileManager.SubmitScore(EProfileLeaderboard.ARCADE, "Me", 20000, 2f);
		// The stat is logged twice, yet BESTICKER and CRUSHED_BY_TOWER each stay at progress 1 and
		// only two popups exist, so the repeated event awards nothing again.
		StatLog.LogStat(EStatItem.GOT_LOCAL_LEADERBOARD_ENTRY, 0);
		StatLog.LogStat(EStatItem.GOT_LOCAL_LEADERBOARD_ENTRY, 0);
		Assert.Equal(1, ProfileManager.GetAchievementProgress(EProfileAchievement.BESTICKER));
		Assert.Equal(1, ProfileManager.GetAchievementProgress(EProfileAchievement.CRUSHED_BY_TOWER));
		Assert.Equal(2, EngineRuntime.AllComponents<AchievementPopup>().Count);
		Run("frames 5");
		Assert.True(Drawn("Best Sticker"));
		Run("wait 7");		// both shown in turn, then gone
		Assert.Empty(EngineRuntime.AllComponents<AchievementPopup>());
	}

	[Fact]
	public void SettingsSlidersTogglesHelpCreditsAndSupport()
	{
		BootProfile(Folder("settings"));
		Tap(155, 450);
		Run("frames 60");
		TapOn("Audio options");
		// The effects slider at y 178 is dragged left from x 94 to 40, which takes it to its
		// minimum: drawn as 0% and saved as 0.
		Run("frames 60", "drag 94 178 40 178 10", "frames 5");
		Assert.True(Drawn("0%"));
		Assert.Equal(0f, ProfileManager.GetPrefSFXVolume());
		TapOn("Button_Back");
		Run("frames 60");
		TapOn("Online options");
		// The two toggles turn off stats reporting and online scores, as the following asserts
		// check.
		Run("frames 60", "tap 230 191", "tap 230 257");
		Assert.False(ProfileManager.GetReportStats());
		Assert.False(ProfileManager.GetReportOnlineScores());
		TapOn("Button_Back");
		Run("frames 60");
		TapOn("Help");
		Run("frames 60");
		TapOn("Arcade help");
		Run("frames 60");
		Assert.True(Drawn("Help_Arcade"));
		// Two back keys step out of the arcade help and then out of the help menu, back to the
		// settings screen where Credits is tapped.
		Run("key escape", "frames 60", "key escape", "frames 60");
		TapOn("Credits");
		Run("frames 60");
		Assert.True(Drawn("Jenga") && Drawn("The Jenga mobile game team"));
		TapOn("Button_Back");
		Run("frames 60");
		TapOn("Contact Support");
		Run("frames 60");
		// A one-item array, so the support link is the only URL opened in the whole test.
		Assert.Equal(new[] { SocialLibPlugin.SUPPORT_URL }, EngineRuntime.OpenedUrls);
		Assert.NotNull(Menu<GUIMainMenuScript>());
	}

	[Fact]
	public void AccountRenameAndEmailGoToTheServerButAnAllSpacesNameDoesNot()
	{
		// The server starts with the account the profile claims, so the rename can be checked in
		// its data file.
		Server(@"{ ""NextUserId"": 2, ""Accounts"": [ { ""Id"": 1, ""Name"": ""Alice"", ""Email"": ""alice@example.com"", ""Device"": ""d"" } ] }");
		BootProfile(Folder("account"), () => { ProfileManager.SetOnlineUserName("Alice"); ProfileManager.SetOnlineEmail("alice@example.com"); });
		Tap(155, 450);
		Run("frames 60");
		TapOn("Account settings");
		Run("frames 60");
		TapOn("Alice");
		Run("type Alicia", "frames 30");
		TapOn("alice@example.com");
		Run("type alicia@example.com", "frames 30");
		TapOn("Button_Back");
		Run("frames 60");
		Assert.Equal("Alicia", ProfileManager.GetOnlineUserName());
		Assert.Equal("alicia@example.com", ProfileManager.GetOnlineEmail());
		// A plain text search, so it depends on the server writing a space after each colon.
		Assert.Contains("\"Name\": \"Alicia\"", File.ReadAllText(serverFile));

		TapOn("Account settings");
		Run("frames 60");
		TapOn("Alicia");
		// The field is set to three spaces. Leaving the screen must keep the old name, both in the
		// profile and on the server, and must leave the options screen in place.
		EngineRuntime.KeyboardText("   ");
		Run("frames 30");
		TapOn("Button_Back");
		Run("frames 60");
		Assert.NotNull(Menu<GUIOptionsScript>().optionsScreenCollection);
		Assert.Equal("Alicia", ProfileManager.GetOnlineUserName());
		Assert.Contains("\"Name\": \"Alicia\"", File.ReadAllText(serverFile));

		TapOn("Account settings");
		Run("frames 60");
		TapOn("Sign Out");
		Run("frames 60");
		// Sign Out empties the stored name, and the Account settings entry then disappears from
		// the options screen.
		Assert.Equal(string.Empty, ProfileManager.GetOnlineUserName());
		Assert.False(Drawn("Account settings"));
	}

	[Fact]
	public void LinksRewardUnlockAndChallenge()
	{
		Server(@"{ ""NextUserId"": 8, ""Accounts"": [ { ""Id"": 7, ""Name"": ""Bob"", ""Email"": """", ""Device"": ""d"" } ] }");
		// The three links are queued before the boot. The reward of 100 applies at once, the
		// unlock after one more opening of the menu, and the challenge after the next, because the
		// menu takes one link each time it opens.
		BootProfile(Folder("links"), () => Run("url nm-jenga://Reward/100", "url nm-jenga://Unlock/0", "url nm-jenga://PlayAgainst/7"));
		Assert.Equal(100, ProfileManager.GetCurrency());
		foreach (string reopen in new[] { "Button_HiScores", "Button_Back" })	// the menu takes one link each time it opens
		{
			TapOn(reopen);
			Run("frames 60");
		}
		Assert.True(ProfileManager.IsItemUnlocked(EProfileUnlockable.ENVIRONMENT_A));
		TapOn("Button_HiScores");
		Run("frames 60");
		TapOn("Button_Back");
		Run("frames 90");
		Assert.NotNull(Menu<GUIRegistrationScript>());		// a new player registers first
		Assert.Equal(7, GameObject.Find("ApplicationController").GetComponent<OnlineMultiplayerManagerScript>().GetAutoChallengeOpponent());
	}

	[Fact]
	public void AChallengeLinkOnABrandNewProfileSignsInBehindTheTermsPopup()
	{
		Server(@"{ ""NextUserId"": 8, ""Accounts"": [ { ""Id"": 7, ""Name"": ""Bob"", ""Email"": """", ""Device"": ""d"" } ] }");
		JengaHost.Boot(Folder("new-link"));
		// The link arrives on a profile that has not accepted the Terms. The test checks that it
		// causes no engine errors and leaves the registration screen waiting behind the Terms
		// popup.
		Run("url nm-jenga://PlayAgainst/7", "frames 60", "wait 5");
		Assert.Empty(EngineRuntime.Errors);
		Assert.NotNull(Menu<GUIRegistrationScript>());		// no account yet; the Terms popup still shows
		Assert.True(Drawn("Terms of Service     ɹ"));
	}

	[Fact]
	public void MusicAndEffectsPlayAtTheSavedVolumes()
	{
		BootProfile(Folder("audio"), () => { ProfileManager.SetPrefAudioVolume(40f); ProfileManager.SetPrefSFXVolume(50f); });
		// Sounds are recorded as name@volume. Music at 40 becomes 0.4, then times 0.25 in the
		// menus gives 0.1; a click at 50 effects volume gives 0.5.
		Assert.Contains("Jengav2@0.1", FrameRecorder.Sounds);		// music volume x 0.25 in the menus
		FrameRecorder.Sounds.Clear();
		TapOn("Button_HiScores");
		Assert.Contains("UI_Click_02@0.5", FrameRecorder.Sounds);
	}

	[Fact]
	public void AVolumeSettingSurvivesARestart()
	{
		string data = Folder("restart");
		BootProfile(data);
		Tap(155, 450);
		Run("frames 60");
		TapOn("Audio options");
		// The music slider at y 244 is dragged to its minimum. After quitting and booting again,
		// the menu music must be recorded at 0 and never at 0.25.
		Run("frames 60", "drag 94 244 40 244 10", "frames 5", "quit");
		JengaHost.Boot(data);
		Run("frames 60");
		Assert.Contains("Jengav2@0", FrameRecorder.Sounds);
		Assert.DoesNotContain("Jengav2@0.25", FrameRecorder.Sounds);
	}

	[Fact]
	public void TheRateMeDialogComesAfterFiveWins()
	{
		SocialLibPlugin.Dialogs.Clear();
		// Dialogs is cleared only once, so the single RankMe entry after both boots shows that
		// four wins open nothing and five open the dialog.
		BootProfile(Folder("rate4"), () => ProfileManager.SetTrackerValue(EProfileTrackers.GAMES_WON_PASS_AND_PLAY, 4));
		Assert.Empty(SocialLibPlugin.Dialogs);
		BootProfile(Folder("rate5"), () => ProfileManager.SetTrackerValue(EProfileTrackers.GAMES_WON_PASS_AND_PLAY, 5));
		Assert.Equal(new[] { "RankMe" }, SocialLibPlugin.Dialogs);
	}

	// A script of host/examples on the booted data folder (the in-game ones reuse the moves of classic-game.txt).
	static void RunExample(string name)
	{
		// Each line of the script is passed to JengaHost.Execute as a host command, writing to the
		// shared output.
		foreach (string line in File.ReadLines(Path.Combine(SourceFolder(), "..", "..", "host", "examples", name)))
			JengaHost.Execute(line, output);
	}

	[Fact]
	public void AfterAGameTheBoardsAchievementsUnlockAndAdShowIt()
	{
		string data = Folder("veteran");
		Directory.CreateDirectory(data);
		// The saved veteran profile is copied in before the boot, so the game starts as that
		// player.
		File.Copy(Path.Combine(SourceFolder(), "..", "..", "host", "examples", "veteran", "PlayerPrefs.txt"), Path.Combine(data, "PlayerPrefs.txt"));
		// Shown is cleared first so that it holds only this test's ads; the check expects exactly
		// one GameOver showing.
		ChartboostSDK.Chartboost.Shown.Clear();
		JengaHost.Boot(data);
		RunExample("after-game.txt");
		Assert.Equal(1, ProfileManager.GetAchievementProgress(EProfileAchievement.DEMOLITION_MAN));
		Assert.Equal(10, ProfileManager.GetTrackerValue(EProfileTrackers.CLASSIC_COUNT));
		Assert.True(ProfileManager.IsItemUnlocked(EProfileUnlockable.ENVIRONMENT_A));
		// Slot 9 of the local classic board holds the score the script's game produced, 19 under
		// that name.
		Assert.Equal("Ann", ProfileManager.GetLocalLeaderboardItemName(EProfileLeaderboard.CLASSIC, 9));
		Assert.Equal(19, ProfileManager.GetLocalLeaderboardItemScore(EProfileLeaderboard.CLASSIC, 9));
		Assert.Equal(new[] { ChartboostSDK.CBLocation.GameOver }, ChartboostSDK.Chartboost.Shown);
		Assert.True(Drawn("Patio") && !Drawn("padlock"));
	}

	[Fact]
	public void PhotoModeTakesAScreenshotMailsItAndSavesItToTheAlbum()
	{
		string data = Folder("photo");
		JengaHost.Boot(data);
		RunExample("photo.txt");
		Assert.True(File.Exists(Path.Combine(data, "Screenshot.png")));
		Assert.Single(Directory.GetFiles(Path.Combine(data, "Album")));
		// Exactly one opened URL may be the mailto link, and its body must mention the layers.
		Assert.Single(EngineRuntime.OpenedUrls, u => u.StartsWith("mailto:?subject=Check out my Jenga Tower!") && u.Contains(" Layers!!"));
		Assert.Contains("Camera_Shutter@1", FrameRecorder.Sounds);
		Assert.False(OSDManager.cameraOSD.enabled);		// back in the game
	}

	// Classic -> Play: the game scene loads (the loading screen waits for a tap or 10 s).
	static void StartClassicGame()
	{
		TapOn("Button_Classic");
		Run("frames 90");
		TapOn("Button_Play");
		Run("frames 30");
	}

	[Fact]
	public void TheGameScenePingsMetricsOnlyWithReportStatsOn()
	{
		// An empty server state. Starting the game scene with stats reporting on sends one metric
		// ping and writes one analytics log line.
		Server("{}");
		BootProfile(Folder("metrics-on"));
		StartClassicGame();
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Contains("\"MetricPings\": 1", File.ReadAllText(serverFile));
		Assert.Contains(EngineRuntime.Log, l => l.StartsWith("Flurry Log Event, Name:[Played_Game]"));

		BootProfile(Folder("metrics-off"), () => ProfileManager.SetReportStats(false));
		StartClassicGame();
		Assert.Equal("GameScene", Application.loadedLevelName);
		// The count stays at 1 after the second game, so with stats reporting off no ping was
		// sent, and no such log line appears either.
		Assert.Contains("\"MetricPings\": 1", File.ReadAllText(serverFile));
		Assert.DoesNotContain(EngineRuntime.Log, l => l.StartsWith("Flurry"));
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The online manager against the server stand-in (in-process, free port), called as the registration screen and the
// lobby call it. Each player is a device: its own data folder, the boot object with the manager, the menu object.
[Collection("engine")]
public class OnlineManagerTests : IDisposable
{
	static readonly byte[] Move = { 1, 2, 3, 250, 0, 7 };
	readonly JengaServer server = new JengaServer();
	readonly string oldRoot = System.Environment.GetEnvironmentVariable("JENGA_SERVER");
	readonly string root = Path.Combine(Path.GetTempPath(), "jenga-online-" + Guid.NewGuid().ToString("N"));
	OnlineMultiplayerManagerScript mgr;
	Menu menu;
	bool deviceOpen;

	// The manager's message target ("MenuController"): records its callbacks.
	public class Menu : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		void OnlineFindSpecifiedOpponentCallback(bool found) { calls.Add("find:" + found); }
		void OnlineConfirmUserExistCallback(bool found) { calls.Add("confirm:" + found); }
		void OnlineResumeGameCompletedCallback() { calls.Add("resume"); }
		void OnlineDataUpdateCompletedCallback() { calls.Add("data"); }
	}

	public OnlineManagerTests()
	{
		server.Start(0, null);
		System.Environment.SetEnvironmentVariable("JENGA_SERVER", "http://127.0.0.1:" + server.Port + "/");
	}

	public void Dispose()
	{
		server.Stop();
		System.Environment.SetEnvironmentVariable("JENGA_SERVER", oldRoot);
		try { Directory.Delete(root, true); } catch (IOException) { }
	}

	void Device(string player)
	{
		if (deviceOpen) ProfileManager.OnApplicationPause(true);	// the other device's app goes to the background
		deviceOpen = true;
		EngineRuntime.Reset(Path.Combine(root, player));
		GameObject app = new GameObject("ApplicationController");
		app.AddComponent<TaskManagerScript>().enabled = false;	// in the menu; its start-up would load the scenes
		mgr = app.AddComponent<OnlineMultiplayerManagerScript>();
		app.AddComponent<AudioManager>();
		AudioManager.LoadUIAudio();	// as the menu's start does (the level-up notice plays a sound)
		menu = new GameObject("MenuController").AddComponent<Menu>();
		mgr.clientGameObject = menu.gameObject;
	}

	void StepUntil(Func<bool> done)
	{
		for (int i = 0; i < 200 && !done(); i++)
			EngineRuntime.Step();
		Assert.Empty(EngineRuntime.Errors);
		Assert.True(done(), "timed out; online error " + mgr.GetError() + ", state " + mgr.onlineCurrentState);
	}

	void Run(IEnumerator routine)
	{
		menu.calls.Clear();
		bool finished = false;
		mgr.StartCoroutine(Wrap(routine, () => finished = true));
		StepUntil(() => finished);
	}

	static IEnumerator Wrap(IEnumerator routine, Action finished)
	{
		yield return routine;
		finished();
	}

	// Sign-in as the main menu does it; the game lists arrive with the refresh it starts.
	void SignIn(string player)
	{
		Device(player);
		Run(mgr.ConnectToServer(ProfileManager.GetOnlineUserName(), ProfileManager.GetOnlineEmail(), SysInfoLibPlugin.SI_GetHardwareID()));
		Assert.True(mgr.GetSuccessfullyConneted(), "sign-in: " + mgr.GetError());
		StepUntil(() => menu.calls.Contains("data"));
	}

	// The registration screen: the name is checked (free = AccountDoesNotExist), registered, stored, then signed in.
	int Register(string name)
	{
		Device(name);
		string email = name + "@example.com", device = SysInfoLibPlugin.SI_GetHardwareID();
		Run(mgr.CheckUsernameAvailable(name, email, device));
		Assert.Equal(OnlineMgrErrorCodes.AccountDoesNotExist, mgr.GetError());
		Run(mgr.RegisterAccount(name, email, device));
		Assert.Equal(OnlineMgrErrorCodes.None, mgr.GetError());
		ProfileManager.SetOnlineUserName(name);
		ProfileManager.SetOnlineEmail(email);
		SignIn(name);
		return mgr.GetUserUniqueID();
	}

	// The end of a first turn as GameFlow hands it over: MoveRecorder's move in data.twr and the chosen chat message;
	// the manager creates the game, posts the move and refreshes the lists.
	void SendFirstTurn(string message, int towerHeight)
	{
		File.WriteAllBytes(ProfileManager.GetPersistentPath() + "data.twr", Move);
		mgr.taskMgrScript.SetLastOnlineGameTowerHeight(towerHeight);
		mgr.userOnlineGames.m_currentGameMessage = message;
		menu.calls.Clear();
		mgr.SetState(OnlineMgrState.CreateGame);
		StepUntil(() => mgr.onlineCurrentState == OnlineMgrState.Offline && menu.calls.Contains("data"));
	}

	void StartGameAgainst(int opponentID)
	{
		menu.calls.Clear();
		mgr.StartGameAgainstUser(opponentID);
		StepUntil(() => menu.calls.Count > 0);
	}

	[Fact]
	public void ChallengeByNameArrivesAsNewChallengeAndAcceptedGameIsTheirTurnForChallenger()
	{
		Register("Alice");
		Register("Bob");
		SignIn("Alice");
		Run(mgr.FindSpecifiedOpponent("bob"));
		Assert.Equal(new[] { "find:True" }, menu.calls);
		Assert.Equal("Bob", mgr.GetCurrentGameOpponentDisplayName());
		menu.calls.Clear();
		mgr.SetState(OnlineMgrState.StartNewAgainstUser);	// the lobby's StartNewGame
		StepUntil(() => menu.calls.Count > 0);
		Assert.Equal(new[] { "confirm:True" }, menu.calls);
		SendFirstTurn("ICON:3", 17);
		Assert.Equal(1, mgr.GetNumberGamesWaitingTheirTurn());

		SignIn("Bob");
		Assert.Equal(1, mgr.GetNumberGamesWaitingMyTurn());
		Assert.True(mgr.GetGameIsNewChallenge(OnlineGameType.MY_TURN, 0));
		Assert.Equal("Alice", mgr.GetGameOpponentDisplayName(OnlineGameType.MY_TURN, 0));
		Assert.Equal(17, mgr.GetGameTowerHeight(OnlineGameType.MY_TURN, 0));
		int gameID = mgr.GetGameID(OnlineGameType.MY_TURN, 0);
		Run(mgr.AcceptGame(gameID));
		Assert.True(mgr.GetNewChallengeProcessed());
		Assert.False(mgr.GetGameIsNewChallenge(OnlineGameType.MY_TURN, 0));
		Run(mgr.ResumeGame(gameID, mgr.GetGameIsNewRandom(OnlineGameType.MY_TURN, 0), false));
		Assert.Contains("resume", menu.calls);
		Assert.True(mgr.GetLoadResumingGameTower());
		Assert.Equal(Move, File.ReadAllBytes(ProfileManager.GetPersistentPath() + "data.twr"));
		Assert.Equal("ICON:3", mgr.userOnlineGames.m_currentGameMessage);

		SignIn("Alice");
		Assert.Equal(0, mgr.GetNumberGamesWaitingMyTurn());
		Assert.Equal(1, mgr.GetNumberGamesWaitingTheirTurn());
		Assert.Equal(gameID, mgr.GetGameID(OnlineGameType.THEIR_TURN, 0));
		Assert.False(mgr.GetGameIsNewChallenge(OnlineGameType.THEIR_TURN, 0));
	}

	[Fact]
	public void TakenNameComesBackWithFreeSuggestions()
	{
		Register("Carol");
		Device("another-phone");
		string device = SysInfoLibPlugin.SI_GetHardwareID();
		Run(mgr.CheckUsernameAvailable("carol", string.Empty, device));
		Assert.Equal(OnlineMgrErrorCodes.UsernameAlreadyUsed, mgr.GetError());
		Assert.True(mgr.GetNumberSuggestedUsernames() > 0);
		string suggestion = mgr.GetSuggestedUsername(0);
		Run(mgr.CheckUsernameAvailable(suggestion, string.Empty, device));
		Assert.Equal(OnlineMgrErrorCodes.AccountDoesNotExist, mgr.GetError());
		Run(mgr.RegisterAccount("Carol", string.Empty, device));
		Assert.Equal(OnlineMgrErrorCodes.AccountAlreadyExists, mgr.GetError());
	}

	[Fact]
	public void UnknownOpponentNameAndOwnNameAreRefused()
	{
		Register("Dave");
		Run(mgr.FindSpecifiedOpponent("Nobody"));
		Assert.Equal(new[] { "find:False" }, menu.calls);
		Assert.Equal(OnlineMgrErrorCodes.AccountDoesNotExist, mgr.GetError());
		Run(mgr.FindSpecifiedOpponent("dave"));
		Assert.Equal(OnlineMgrErrorCodes.CanNotPlayYourself, mgr.GetError());
	}

	[Fact]
	public void OpponentWithAllGameSlotsUsedGivesUserMaxNumberGamesReached()
	{
		int erin = Register("Erin");
		Register("Finn");
		for (int i = 0; i < mgr.MAX_ACTIVE_ONLINE_GAMES; i++)
		{
			StartGameAgainst(erin);
			Assert.Equal(new[] { "confirm:True" }, menu.calls);
			SendFirstTurn(string.Empty, 18);
		}
		Assert.Equal(mgr.MAX_ACTIVE_ONLINE_GAMES, mgr.GetUserNumberActiveGames());
		Register("Gail");
		StartGameAgainst(erin);
		Assert.Equal(new[] { "confirm:False" }, menu.calls);
		Assert.Equal(OnlineMgrErrorCodes.UserMaxNumberGamesReached, mgr.GetError());
		Assert.Equal("Erin", mgr.GetCurrentGameOpponentDisplayName());
	}
}

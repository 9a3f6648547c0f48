using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;
using static HostDriver;

// Through the host: online sign-in and registration, the lobby, an online turn and the friends list. Each player is a device (its own fresh data folder); the server stand-in runs in-process.
// Coordinates are those of host/examples/online-*.txt.
[Collection("engine")]
public class OnlineJobTests : IDisposable
{
	/// <summary>
	/// A unique folder per test instance, so devices and server state never carry over from another
	/// test.
	/// </summary>
	readonly string root = Path.Combine(Path.GetTempPath(), "jenga-online-jobs-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Kept so Dispose can put the variable back as it was before this test.
	/// </summary>
	readonly string oldServer = System.Environment.GetEnvironmentVariable("JENGA_SERVER");
	readonly JengaServer server = new JengaServer();

	public OnlineJobTests()
	{
		Directory.CreateDirectory(root);
		server.Start(0, Path.Combine(root, "server.json"));
		// Set once per test. The variable is process-wide, and the "engine" collection keeps these
		// tests from running side by side.
		System.Environment.SetEnvironmentVariable("JENGA_SERVER", "http://127.0.0.1:" + server.Port + "/");
	}

	public void Dispose()
	{
		server.Stop();
		System.Environment.SetEnvironmentVariable("JENGA_SERVER", oldServer);
		// A file still in use leaves the folder behind instead of failing the test.
		try { Directory.Delete(root, true); } catch (IOException) { }
	}

	/// <summary>
	/// Looked up on each call rather than cached, so it follows the object of the current boot.
	/// </summary>
	static OnlineMultiplayerManagerScript Mgr() { return GameObject.Find("ApplicationController").GetComponent<OnlineMultiplayerManagerScript>(); }

	/// <summary>
	/// False both when there is no MenuController, as in the game scene, and when it carries
	/// another screen than T.
	/// </summary>
	static bool OnScreen<T>() where T : Component { GameObject m = GameObject.Find("MenuController"); return m && m.GetComponent<T>(); }

	// The server's state file: the game (there is one) or the named account.
	JsonElement Game() { return JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "server.json"))).RootElement.GetProperty("Games")[0]; }
	JsonElement Account(string name)
	{
		// Read from the file on each call, so it reflects the server's latest write. First throws
		// when no account has that name.
		return JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "server.json"))).RootElement.GetProperty("Accounts").EnumerateArray().First(a => a.GetProperty("Name").GetString() == name);
	}

	// A start of the device (the previous one has quit), up to the main menu.
	void Start(string device)
	{
		// The device name is also its data folder under root.
		JengaHost.Boot(Path.Combine(root, device));
		Run("frames 60");
	}

	// Online from the main menu of a signed-up device: the sign-in goes straight to the lobby.
	void Lobby(string device)
	{
		Start(device);
		// 98 164 is the Online button. The wait gives the sign-in time to reach the lobby.
		Run("tap 98 164", "wait 3");
	}

	// A first start: Terms and "try Classic" popups, Online -> registration, name and e-mail typed, Register -> lobby.
	void Register(string name)
	{
		Start(name);
		// Terms OK, "try Classic" OK, Online; the 90 frames bring up the registration screen.
		Run("tap 160 300", "tap 160 250", "tap 98 164", "frames 90");
		// Name field, e-mail field, then Register; the wait covers the server's reply.
		Run("type " + name, "tap 157 208", "type " + name + "@example.com", "tap 157 276", "tap 160 325", "wait 4");
	}

	// Bob waits for a random opponent; Alice's search finds him: a new game, Alice's turn.
	void RandomGame()
	{
		Register("Bob");
		// With nobody waiting, Bob's search leaves him queued. He quits so that Alice's boot is
		// the only running game.
		Run("tap 252 32", "frames 30", "tap 150 187", "wait 2", "quit");
		Register("Alice");
		Run("tap 252 32", "frames 30", "tap 150 187", "wait 2");
		Assert.True(Drawn("Success! You're playing against\nBob!"));
		// OK on the match popup.
		Run("tap 160 251", "wait 1");
	}

	// In the game: a brick of layer 9 pulled out along its length (camera as at a first turn), then the lifted brick.
	static void PullOutBrick()
	{
		Run("tap 130 293", "wait 2", "drag 160 240 -140 344 90", "wait 3");
		// iREPLACE means the pulled brick is now held over the tower.
		Assert.Equal(GamePhases.iREPLACE, GameObject.Find("GameControlObj").GetComponent<GameFlow>().GetGamePhase());
	}

	// Bob and Alice register; Alice finds Bob by name and makes the first move with smiley 1: the game is created.
	void ChallengeBob()
	{
		Register("Bob");
		Run("quit");
		Register("Alice");
		// Friend search, name typed, search, then challenge; the game scene loads for Alice's
		// first move.
		Run("tap 252 32", "frames 30", "tap 150 132", "frames 30", "type Bob", "tap 50 165", "tap 29 218", "wait 4");
		Assert.Equal("GameScene", Application.loadedLevelName);
		PullOutBrick();
		Run("tap 160 60", "wait 5");
		Assert.True(Drawn("Send a Smiley!"));
		// Smiley 1 goes with the move; the server stores it as "ICON:1".
		Run("tap 160 170", "wait 4");
	}

	[Fact]
	public void RegistrationChecksTheNameOffersSuggestionsAndTheNextStartSignsIn()
	{
		Register("Alice");
		Assert.True(OnScreen<GUIOnlineLobbyScript>());
		Assert.True(Mgr().GetSuccessfullyConneted());		// signed in as the screen closed
		Run("quit");

		Start("second-phone");
		// A new folder shows the first-run popups again. Register is tapped here with the name
		// field still empty.
		Run("tap 160 300", "tap 160 250", "tap 98 164", "frames 90", "tap 160 325", "frames 10");
		Assert.True(OnScreen<GUIRegistrationScript>());		// no name: Register does nothing
		Assert.False(Drawn("Setting up your account..."));
		Run("type Alice", "tap 157 208", "tap 160 325", "wait 4");
		Assert.True(Drawn("Sorry! That username is already in \nuse. View suggestions?"));
		// 240 251 is the right-hand button of a two-button popup, the yes. 80 251 is the other
		// one.
		Run("tap 240 251", "frames 10");
		TapOn("Alice1");
		Run("tap 160 325", "wait 4");
		Assert.True(OnScreen<GUIOnlineLobbyScript>());
		Assert.Equal("Alice1", ProfileManager.GetOnlineUserName());
		Assert.Equal(2, Account("Alice1").GetProperty("Id").GetInt32());
		Run("quit");

		// The second phone now signs in as Alice1 without registering again.
		Lobby("second-phone");
		Assert.True(OnScreen<GUIOnlineLobbyScript>());
		Assert.True(Mgr().GetSuccessfullyConneted());
		Assert.Empty(EngineRuntime.Errors);
	}

	[Fact]
	public void LobbyListsTheGamesAndNudgesAndAddsTheOpponentAsFriend()
	{
		RandomGame();
		Assert.True(Drawn("Your Turn"));
		Assert.Equal(1, Mgr().GetNumberGamesWaitingMyTurn());
		Assert.Equal("Bob", Mgr().GetGameOpponentDisplayName(OnlineGameType.MY_TURN, 0));
		Run("quit");

		Lobby("Bob");						// the waiting player learns of the match once
		Assert.True(Drawn("Success! You're playing against\nAlice!"));
		Run("tap 160 251", "frames 10");
		Assert.True(Drawn("Their Turn"));
		Assert.Equal(1, Mgr().GetNumberGamesWaitingTheirTurn());
		// The row's button for a game on their turn: it asks for a nudge.
		Run("tap 274 276", "frames 10");
		Assert.True(Drawn("Would you like to nudge Alice?"));
		Run("tap 240 251", "frames 10");
		Assert.Equal(1, Game().GetProperty("Nudges").GetInt32());
		// 54 307 adds the opponent of the game as a friend.
		Run("tap 54 307", "frames 10");
		Assert.True(Drawn("Alice has been added to your Jenga Friends list."));
		Assert.True(ProfileManager.HaveFriendID(Account("Alice").GetProperty("Id").GetInt32()));
		Assert.Empty(EngineRuntime.Errors);
		Run("quit");

		Lobby("Bob");
		Assert.True(Drawn("Their Turn"));
		// The match popup came on the first lobby visit only.
		Assert.False(Drawn("Success! You're playing against\nAlice!"));
	}

	[Fact]
	public void AResignedGameIsALossForTheResigningPlayer()
	{
		RandomGame();
		Run("tap 273 217", "frames 30", "tap 54 276", "frames 10");
		Assert.True(Drawn("Do you want to resign from this game?"));
		Run("tap 240 251", "wait 2");
		Assert.True(Drawn("You lost against"));
		Assert.Equal(Account("Bob").GetProperty("Id").GetInt32(), Game().GetProperty("Winner").GetInt32());
		Assert.Equal(1, Account("Alice").GetProperty("Losses").GetInt32());
		Assert.Equal(1, Account("Bob").GetProperty("Wins").GetInt32());
		Run("quit");

		Lobby("Bob");
		Run("tap 160 251", "wait 1");				// OK to "Success! You're playing against Alice!"
		Assert.True(Drawn("You have won the game against Alice!\nDo you want to see what happened?"));
	}

	[Fact]
	public void ANameThatDoesNotExistOffersAnInvitation()
	{
		Register("Alice");
		Run("tap 252 32", "frames 30", "tap 150 132", "frames 30", "type Nobody", "tap 50 165", "tap 29 218", "wait 2");
		Assert.True(Drawn("It looks like Nobody has not played Jenga Online yet.\nInvite them?"));
		Assert.Equal(0, Mgr().GetUserNumberActiveGames());
	}

	[Fact]
	public void AnOpponentWithEveryGameSlotInUseCannotBeChallenged()
	{
		server.Stop();							// Erin already plays as many games as the server allows
		// Games 1 to MAX_ACTIVE_GAMES, each like {"Id":1,"PlayerOne":1,"PlayerTwo":2,"Turn":2}, so
		// Erin (Id 1) has every slot filled.
		string games = string.Join(",", Enumerable.Range(1, JengaServer.MAX_ACTIVE_GAMES).Select(i => "{\"Id\":" + i + ",\"PlayerOne\":1,\"PlayerTwo\":2,\"Turn\":2}"));
		// With NextUserId 3, Gail registers as account 3.
		File.WriteAllText(Path.Combine(root, "server.json"), "{\"NextUserId\":3,\"NextGameId\":11,\"Accounts\":[{\"Id\":1,\"Name\":\"Erin\",\"Email\":\"\",\"Device\":\"e\"},"
			+ "{\"Id\":2,\"Name\":\"Finn\",\"Email\":\"\",\"Device\":\"f\"}],\"Games\":[" + games + "]}");
		server.Start(server.Port, Path.Combine(root, "server.json"));
		Register("Gail");
		Run("tap 252 32", "frames 30", "tap 150 132", "frames 30", "type Erin", "tap 50 165", "tap 29 218", "wait 4");
		Assert.True(Drawn("Erin has no more free game slots."));
		Assert.Equal(0, Mgr().GetUserNumberActiveGames());
		// The game count is unchanged, so the refused challenge created nothing on the server.
		Assert.Equal(JengaServer.MAX_ACTIVE_GAMES, JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "server.json"))).RootElement.GetProperty("Games").GetArrayLength());
	}

	[Fact]
	public void AChallengeByNameIsPlayedReplayedAndAnswered()
	{
		ChallengeBob();
		Assert.Equal(1, Mgr().GetNumberGamesWaitingTheirTurn());
		Assert.Equal("ICON:1", Game().GetProperty("Message").GetString());
		// After Alice's move the turn belongs to Bob.
		Assert.Equal(Account("Bob").GetProperty("Id").GetInt32(), Game().GetProperty("Turn").GetInt32());
		Run("quit");

		Lobby("Bob");
		Assert.True(Drawn("Alice has challenged you to a game!"));
		// Yes to the challenge, then the row's button opens the game, which starts with the
		// replay.
		Run("tap 240 251", "wait 2", "tap 274 276", "wait 2");
		Assert.True(Drawn("Replay: Alice's move"));
		Assert.True(Drawn("Mess_Smiley1"));
		// The replay shows Alice's recorded time, not the time that has passed since.
		Assert.True(GameObject.Find("GameControlObj").GetComponent<GameTimer>().GetFloatMinutes() < 1f);	// Alice's seconds
		// Ten seconds let the replay finish and hand Bob the turn.
		Run("wait 10");
		Assert.True(Drawn("Your turn"));
		Run("tap 188 371", "wait 2", "drag 160 240 460 413 90", "wait 3", "tap 160 60", "wait 5", "tap 160 170", "wait 4");
		// Alice's move and Bob's make two.
		Assert.Equal(2, Game().GetProperty("Moves").GetInt32());
		Run("quit");

		Lobby("Alice");
		Assert.True(Drawn("Your Turn"));
		Assert.Equal(1, Mgr().GetNumberGamesWaitingMyTurn());
		Assert.Empty(EngineRuntime.Errors);
	}

	[Fact]
	public void ADeclinedChallengeGoesToTheHistoryAndIsNotAskedAgain()
	{
		ChallengeBob();
		Run("quit");
		Lobby("Bob");
		Assert.True(Drawn("Alice has challenged you to a game!"));
		// 80 251 is the popup's no: the challenge is declined.
		Run("tap 80 251", "wait 2");
		Assert.False(Drawn("Alice has challenged you to a game!"));
		Assert.Equal(1, Mgr().GetNumberPreviousGames());
		Assert.True(Game().GetProperty("Declined").GetBoolean());
	}

	[Fact]
	public void AFallenTowerEndsTheGameForBothWithWinLossAndXp()
	{
		RandomGame();
		// The row's button for a game on my turn opens it.
		Run("tap 274 276", "wait 6");
		PullOutBrick();
		Run("drag 160 60 290 60 20", "wait 2", "tap 177 64", "wait 8");	// the lifted brick dropped beside the tower
		Run("tap 118 170", "wait 3");
		// The loser earns 25 XP and the winner 100.
		Assert.True(Drawn("Unlucky!\nYou lost the game.\nYou earned 25 XP\nBob earned 100 XP"));
		Run("tap 160 300", "wait 4");
		Assert.True(Drawn("You lost against"));
		Assert.True(Game().GetProperty("Collapsed").GetBoolean());
		Assert.Equal(100, Account("Bob").GetProperty("XP").GetInt32());
		Run("quit");

		Lobby("Bob");
		Run("tap 160 251", "wait 1");				// OK to "Success! You're playing against Alice!"
		Assert.True(Drawn("You have won the game against Alice!\nDo you want to see what happened?"));
		Run("tap 80 267", "wait 2");
		Assert.True(Drawn("You beat"));
		// Turn -1 marks the game as ended for both players.
		Assert.Equal(-1, Game().GetProperty("Turn").GetInt32());
	}

	[Fact]
	public void FriendsListNamesFriendsFromTheServerPlaysAndRemovesThem()
	{
		RandomGame();
		Run("tap 54 307", "frames 10", "tap 160 251", "frames 10");		// Bob added as a friend, OK
		// 150 78 opens the friends list from the lobby's menu.
		Run("tap 252 32", "frames 30", "tap 150 78", "wait 3");
		Assert.True(OnScreen<GUIFriendsListScript>());
		Assert.True(Drawn("Bob"));
		// The friend's play button starts a game against Bob.
		Run("tap 272 176", "wait 4");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Run("quit");

		Lobby("Alice");
		// Lobby menu, friends list, edit, remove Bob.
		Run("tap 252 32", "frames 30", "tap 150 78", "wait 3", "tap 274 50", "frames 30", "tap 54 175", "frames 30");
		Assert.True(Drawn("There are no Friends in your list."));
		Assert.False(ProfileManager.HaveFriendID(Account("Bob").GetProperty("Id").GetInt32()));
	}
}

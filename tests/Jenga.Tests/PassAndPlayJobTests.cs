using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static HostDriver;

// Through the host: pass-and-play and the friend height marker, from fresh data folders.
[Collection("engine")]
public class PassAndPlayJobTests : IDisposable
{
	/// <summary>
	/// A unique folder per test instance.
	/// </summary>
	readonly string data = Path.Combine(Path.GetTempPath(), "jenga-pnp-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// A file still in use leaves the folder behind instead of failing the test.
	/// </summary>
	public void Dispose() { try { Directory.Delete(data, true); } catch (IOException) { } }

	// The end of a brick that faces the camera (a tap there selects it, or pushes it out once selected).
	static void TapEnd(BrickData brick)
	{
		Transform t = brick.obj.transform;
		// The sign of the dot product picks the end nearer the camera: +1 when the brick's right
		// axis points toward it, -1 otherwise.
		float side = Vector3.Dot(t.right, Camera.main.transform.position - t.position) > 0 ? 1 : -1;
		// For side -1 the tapped point is the local (-1.45, 0, 0).
		Vector2 p = OnScreen(t.TransformPoint(new Vector3(side * 1.45f, 0, 0)));
		Tap(p.x, p.y);
	}

	// The current player taps the turn message away, selects a brick of the given row, pushes it out (it goes to the top).
	static void TakeBrick(int row)
	{
		Run("tap 160 240", "wait 2");
		// The first brick of that row.
		TapEnd(GameFlow.towerSetUp.layers[row].bricks[0]);
		Run("wait 2");
		// The second tap on the selected brick pushes it out.
		TapEnd(GameFlow.brickSelect.brickSelected);
		Assert.True(Until(GamePhases.iREPLACE));
		Run("wait 2");
	}

	static Vector2 HeldBrick() { return OnScreen(GameFlow.replace.brickReplace.obj.transform.position); }

	// A tap on the brick held over the tower lets it fall onto the top.
	static void PlaceBrick()
	{
		Vector2 p = HeldBrick();
		Tap(p.x, p.y);
	}

	// The held brick dragged off the side of the tower (let go in the air it floats until tapped) falls to the table: a collapse.
	static void DropBrick()
	{
		Transform t = GameFlow.replace.brickReplace.obj.transform;
		// Subtracting up times y leaves the brick's horizontal offset from the vertical axis
		// through the origin, and the sign turns "away" outward. E.g. a brick at (1, 5, 0) facing
		// (1, 0, 0): the dot is 1, so it moves 3.5 further out, to x = 4.5.
		Vector3 away = t.forward * (Vector3.Dot(t.forward, t.position - Vector3.up * t.position.y) < 0 ? -3.5f : 3.5f);
		// Two units down as well, so the drag ends below the held brick.
		Vector2 a = OnScreen(t.position), b = OnScreen(t.position + away + Vector3.down * 2);
		Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3} 10", a.x, a.y, b.x, b.y), "wait 1");
		// The brick let go in the air still floats and is still held; a tap lets it fall.
		if (GameFlow.gamePhase == GamePhases.iREPLACE)
			PlaceBrick();
		Assert.True(Until(GamePhases.iGAMEOVER));
	}

	void BootToPassAndPlaySetup()
	{
		JengaHost.Boot(data);
		Run("frames 60");
		TapOn("OK");		// Terms of Service
		TapOn("OK");		// "try Classic"
		TapOn("Button_Pnp");
		Run("frames 60");
	}

	static void Play()
	{
		TapOn("Button_Play");
		Run("frames 60", "wait 3", "tap 160 240", "wait 5");		// the loading screen waits for a tap
	}

	[Fact]
	public void PassAndPlayRotatesTurnsKnocksOutWhoCollapsesTheTowerAndNamesTheWinner()
	{
		BootToPassAndPlaySetup();
		// Setup starts with two players.
		Assert.True(Drawn("Player 1") && Drawn("Player 2") && !Drawn("Player 3"));
		TapOn("Button_Add_player");
		Run("frames 30");
		TapOn("Button_Add_player");
		Run("frames 30");
		Assert.True(Drawn("Player 4"));
		TapOn("Button_Minus_player");
		Run("frames 30");
		Assert.False(Drawn("Player 4"));
		// The third name is all spaces.
		string[] typed = { "Ann", "Bob", "   " };
		for (int i = 0; i < 3; i++)
		{
			TapOn("Player " + (i + 1));
			Run("type \"" + typed[i] + "\"", "frames 30");
		}
		Assert.True(Drawn("Ann") && Drawn("Bob") && Drawn("Player 3"));		// an all-spaces name keeps the default
		TapOn("Player 3");
		Run("type Cy", "frames 30");
		Play();

		Assert.True(Drawn("Your turn!") && Drawn("Ann"));
		TakeBrick(9);
		PlaceBrick();
		Assert.True(Until(GamePhases.iWAITFORSTABLE));
		Assert.True(Until(GamePhases.iMESSAGE));
		Run("frames 2");
		Assert.True(Drawn("Your turn!") && Drawn("Bob"));

		// Positions before Bob's collapse; after it the tower must be back where it was for the
		// next player.
		Vector3[] before = GameFlow.towerSetUp.newBricks.Select(b => b.obj.transform.position).ToArray();
		TakeBrick(8);
		DropBrick();
		Assert.True(Until(GamePhases.iMESSAGE));
		Run("frames 2");
		Assert.True(Drawn("Your turn!") && Drawn("Cy"));
		// Only the first 54 bricks are compared, each within 0.05.
		for (int i = 0; i < 54; i++)
			Assert.True((GameFlow.towerSetUp.newBricks[i].obj.transform.position - before[i]).magnitude < 0.05f, "brick " + i + " not restored");

		TakeBrick(8);
		DropBrick();
		// Cy collapses the tower too, so Ann is the only one left and wins.
		Assert.True(Until(GamePhases.iDISPLAYGAMERESULT));
		Run("frames 2");
		Assert.True(Drawn("You Won!") && Drawn("Ann"));
		Assert.Empty(EngineRuntime.Errors);
	}

	[Fact]
	public void AKnockedOutPlayerGetsNoFurtherTurn()
	{
		BootToPassAndPlaySetup();
		TapOn("Button_Add_player");
		Run("frames 30");
		Play();
		GameFlow flow = GameObject.Find("GameControlObj").GetComponent<GameFlow>();
		// Turn index 0 is Player 1, the one knocked out below.
		Assert.Equal(0, GameFlow.pnpScript.playerTurn);

		Run("tap 160 240");
		flow.SetGamePhase_GameOver();		// as GroundPlane does when a brick of the tower meets the table
		Assert.True(Until(GamePhases.iMESSAGE));
		// With Player 1 out, the turns alternate between Player 2 and Player 3.
		for (int turn = 0; turn < 4; turn++)
		{
			Run("frames 2");
			Assert.False(Drawn("Player 1"));
			Assert.Equal(turn % 2 == 0 ? "Player 2" : "Player 3", GameFlow.taskMgr.GetPlayerDisplayName(GameFlow.pnpScript.playerTurn));
			Run("tap 160 240");
			flow.Jenga_BrickReplaced();		// as Replace does when the brick lies on the top
			Assert.True(Until(GamePhases.iMESSAGE));
		}
		Assert.Empty(EngineRuntime.Errors);
	}

	[Fact]
	public void TappingTheStatsPanelShowsAndHidesTheFriendsTargetHeight()
	{
		EngineRuntime.Reset(data);
		// Dan's classic score of 22 layers, written to this folder before the boot reads it.
		ProfileManager.SubmitScore(EProfileLeaderboard.CLASSIC, "Dan", 22, 4.5f);
		PlayerPrefs.Save();
		BootToPassAndPlaySetup();
		Play();
		Run("tap 160 240", "wait 1");		// "Your turn!"
		Assert.False(Drawn("Ruler"));

		Run("tap 20 20", "wait 2");
		Assert.True(Drawn("Ruler"));
		Assert.True(Drawn("Dan 22"));
		// The camera's focal point rises to the friend's height: (22 - 4) * 0.58 = 10.44.
		Assert.Equal((22 - 4) * 0.58f, GameFlow.camMaster.camDestFocalPoint.y, 3);

		Run("tap 20 20", "wait 1");
		Assert.False(Drawn("Ruler"));
		Assert.False(Drawn("Dan 22"));

		Run("tap 20 20", "wait 2");		// and shows again
		Assert.True(Drawn("Ruler") && Drawn("Dan 22"));
		Assert.Empty(EngineRuntime.Errors);
	}
}

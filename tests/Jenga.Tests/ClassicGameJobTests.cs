/*
 * Drives full classic games through the host, using taps, drags, pinches, keys and waits, and
 * checks the game phases, the tower layout, the score, coins, the leaderboard, the camera, pausing
 * and the tutorial. Each test first resets the engine and profile on its own temporary data
 * folder, then boots the host. Private helpers build on each other: ToSetup leads to ToGame, and
 * Turn is made of VisibleEdgeBrick, Select, Pull and then DropOnTop or DropOff. Those helpers find
 * screen points from brick transforms and the main camera, so they need the game scene to be
 * running.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static HostDriver;

// Through the host: a classic game from the main menu to game over (setup, help picture, turns, collapse, camera,
// pause, tutorial), each from a fresh data folder, and the rules they rest on.
[Collection("engine")]
public class ClassicGameJobTests : IDisposable
{
	/// <summary>
	/// A new GUID for each test instance keeps profiles and scores from leaking between tests,
	/// because xUnit makes a new class instance for every test.
	/// </summary>
	readonly string data = Path.Combine(Path.GetTempPath(), "jenga-classic-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// IOException from the delete is swallowed, so a folder that cannot be deleted does not fail
	/// the test.
	/// </summary>
	public void Dispose() { try { Directory.Delete(data, true); } catch (IOException) { } }

	static TowerSetUp Tower { get { return GameFlow.towerSetUp; } }

	// Main menu (first-run popups seen before) -> Classic: the setup screen.
	void ToSetup(bool tutorialDone)
	{
		// The engine is reset on this folder before the profile flags are set, and the flags are
		// set before Boot. This way the host starts already past the terms and first-run popups,
		// with the tutorial state that was asked for.
		EngineRuntime.Reset(data);
		ProfileManager.SetHasAggreedToTOS(true);
		ProfileManager.SetHasRunJengaBefore(true);
		ProfileManager.SetCompletedTutorial(tutorialDone);
		JengaHost.Boot(data);
		Run("frames 60");
		TapOn("Button_Classic");
		Run("frames 90");
	}

	// Play, the help picture, a tap: the tower is built and the first turn starts.
	void ToGame(bool tutorialDone)
	{
		ToSetup(tutorialDone);
		TapOn("Button_Play");
		// The tap at the centre of the 320x480 screen dismisses the help picture, so the test need
		// not wait for it to time out.
		Run("frames 30", "tap 160 240");
		Assert.True(Until(GamePhases.iEXTRACT));
	}

	// A point on the brick's long side that faces the camera; along = -1..1 from one end to the other, the near end is +1.
	static Vector3 SidePoint(BrickData brick, float along)
	{
		Transform t = brick.obj.transform;
		Vector3 toCam = Camera.main.transform.position - t.position;
		// The signs pick the long side nearer the camera. z is half the brick's depth, on the side
		// the camera faces, and x is half its length, on the end nearer the camera. For example,
		// with the camera in front along +forward and to the right, along 1 gives local (1.2, 0,
		// 0.5) and along -1 gives (-1.2, 0, 0.5), the far end.
		float z = Vector3.Dot(t.forward, toCam) > 0 ? 0.5f : -0.5f, x = Vector3.Dot(t.right, toCam) > 0 ? 1.2f : -1.2f;
		return t.TransformPoint(new Vector3(x * along, 0, z));
	}

	// An edge brick low enough to take whose side is in view.
	static BrickData VisibleEdgeBrick()
	{
		// Touch colliders exist only between these two calls, so the layer-8 raycast below can hit
		// them. They are removed again even when no brick is found.
		GameFlow.brickSelect.UpdateTouchColliders();
		BrickData found = null;
		// For the 18-layer start the scan runs from row 15 down to row 2. It skips the two top
		// layers and the two bottom rows, and stops at the first match. It returns null when no
		// brick passes.
		for (int row = Tower.height - 3; row > 1 && found == null; row--)
			foreach (BrickData b in Tower.layers[row].bricks.Take(Tower.layers[row].brickCount))
			{
				RaycastHit hit;
				Vector3 s = Camera.main.WorldToScreenPoint(SidePoint(b, 0));
				// A hit counts only if the ray through the side point's screen position strikes
				// this brick's own touch collider, so a brick hidden behind another is skipped.
				// The x limits keep the tap away from the screen edges.
				if (b.edge == 1 && s.x > 40 && s.x < 280 && Physics.Raycast(Camera.main.ScreenPointToRay(s), out hit, 100, 1 << 8)
					&& hit.collider.GetComponent<TouchColliderScript>().brick == b) { found = b; break; }
			}
		GameFlow.brickSelect.EndTouchColliders();
		return found;
	}

	static void Select(BrickData brick)
	{
		Tap(OnScreen(SidePoint(brick, 0)));
		Run("frames 40");
		// Fails at once if the tap picked another brick or none.
		Assert.Same(brick, GameFlow.brickSelect.brickSelected);
	}

	// The selected brick held by its far end and dragged the given distance along its length, towards its near end.
	static void Pull(BrickData brick, float distance)
	{
		// The drag starts at the far end and moves along the brick's length towards the near end.
		// distance is in world units, so 4.5 pulls the brick well clear, while
		// ABrickStillHeldByItsNeighboursIsNotTakenAsExtracted uses 1.5 to leave it held.
		Vector3 from = SidePoint(brick, -1), dir = SidePoint(brick, 1) - from;
		Vector2 a = OnScreen(from), b = OnScreen(from + dir.normalized * distance);
		Run(F("drag {0} {1} {2} {3} 120", a.x, a.y, b.x, b.y), "frames 30");
	}

	static Transform Held { get { return GameFlow.replace.brickReplace.obj.transform; } }

	// Once the camera has come round to the brick held over the tower, a tap lets it fall on top.
	static void DropOnTop()
	{
		Run("frames 30");
		Tap(OnScreen(Held.position));
		Run("frames 60");
	}

	// The held brick dragged off the side of the tower (it floats there) and tapped: it falls to the table.
	static void DropOff()
	{
		Run("frames 30");
		// 2.8 world units along the camera's right moves the held brick past the tower's side. The
		// later tap then drops it onto the table and not onto the top layer.
		Vector2 a = OnScreen(Held.position), b = OnScreen(Held.position + Camera.main.transform.right * 2.8f);
		Run(F("drag {0} {1} {2} {3} 60", a.x, a.y, b.x, b.y), "frames 40");
		Tap(OnScreen(Held.position));
		// Game over must come first and the result screen after it, so the phases are waited for
		// in that order.
		Assert.True(Until(GamePhases.iGAMEOVER));
		Assert.True(Until(GamePhases.iDISPLAYGAMERESULT));
		Run("frames 10");
	}

	// A whole turn: select a brick in view, pull it out (it goes to the top), then drop it off or on top.
	static BrickData Turn(bool dropOff)
	{
		BrickData brick = VisibleEdgeBrick();
		Select(brick);
		Pull(brick, 4.5f);
		Assert.True(Until(GamePhases.iREPLACE));
		if (dropOff) DropOff(); else DropOnTop();
		return brick;
	}

	[Fact]
	public void ClassicSetupShowsThePersonalBestAndTheEnvironmentsWithThePatioLocked()
	{
		ToSetup(false);
		Assert.NotNull(GameObject.Find("MenuController").GetComponent<GUIEvironmentGameOptionsScript>());
		Assert.True(Drawn("Personal Best") && Drawn("HEIGHT") && Drawn("TIME") && Drawn("- -"));
		Assert.True(Drawn("Apartment") && Drawn("Button_Play"));

		TapOn("Large_Right_Arrow");
		Run("frames 30");
		Assert.True(Drawn("Patio") && Drawn("padlock") && Drawn("Build_24_Layers"));
		Assert.False(Drawn("Button_Play"));

		TapOn("Large_Left_Arrow");
		Run("frames 30");
		TapOn("Button_Play");
		Run("frames 30");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(0, GameFlow.taskMgr.GetEnvironmentIndex());
	}

	[Fact]
	public void TheHelpPictureShowsWhileTheGameLoadsAndTheGameStartsAfterTenSeconds()
	{
		ToSetup(false);
		TapOn("Button_Play");
		Run("frames 30");
		Assert.True(Drawn("Help_Classic"));
		Assert.NotNull(GameObject.Find("GameControlObj"));
		Run("wait 8");
		Assert.Equal(GamePhases.iIDLE, GameFlow.gamePhase);
		Run("wait 3");
		Assert.NotEqual(GamePhases.iIDLE, GameFlow.gamePhase);
		Assert.Null(GameObject.Find("Tutorial"));
		Assert.False(Drawn("Help_Classic"));
	}

	[Fact]
	public void ABrickIsSelectedPulledOutCarriedToTheTopAndPlacedThenTheNextTurnStarts()
	{
		ToGame(true);
		// 54 bricks are 18 layers of 3. The current (top) layer starts empty, so a placed brick
		// opens layer 18.
		Assert.Equal(54, Tower.BrickGetCount());
		Assert.Equal(18, Tower.height);
		Assert.Equal(0, Tower.currentLayer.brickCount);

		BrickData brick = VisibleEdgeBrick();
		int row = brick.row;
		Select(brick);
		Assert.True(Tower.selectedCornerObj.activeSelf);
		Assert.NotNull(brick.obj.GetComponent<BrickSelectedScript>());

		Pull(brick, 4.5f);
		Assert.True(Until(GamePhases.iREPLACE));
		// Row -1 marks a brick taken out of the tower, and the layer it left now holds 2.
		Assert.Equal(-1, brick.row);
		Assert.Equal(2, Tower.layers[row].brickCount);
		Assert.NotNull(brick.obj.GetComponent<BrickReplaceScript>());
		Assert.True(Held.position.y > Tower.layers[17].bricks[0].obj.transform.position.y + 1);

		DropOnTop();
		Assert.Equal(GamePhases.iEXTRACT, GameFlow.gamePhase);
		// Placed bricks go into the current layer, index 18 here, and the classic score follows
		// the tower height.
		Assert.Equal(18, brick.row);
		Assert.Same(brick, Tower.currentLayer.bricks[0]);
		Assert.Null(GameFlow.brickSelect.brickSelected);
		Assert.Null(brick.obj.GetComponent<BrickReplaceScript>());
		Assert.Equal(18, OSDManager.classicOSD.score);
		Assert.Contains(FrameRecorder.Items, i => i.Kind == "guitext" && i.Text.StartsWith("00:"));
		Assert.Empty(EngineRuntime.Errors);
	}

	[Fact]
	public void ABrickStillHeldByItsNeighboursIsNotTakenAsExtracted()
	{
		ToGame(true);
		BrickData brick = VisibleEdgeBrick();
		int row = brick.row;
		Vector3 start = brick.obj.transform.position;
		Select(brick);
		// The brick moves more than 0.5 units but its neighbours still hold it. It keeps its row
		// and stays among the row's first three bricks, and the phase stays at extract.
		Pull(brick, 1.5f);
		Assert.True((brick.obj.transform.position - start).magnitude > 0.5f);
		Assert.Equal(GamePhases.iEXTRACT, GameFlow.gamePhase);
		Assert.Equal(row, brick.row);
		Assert.Contains(brick, Tower.layers[row].bricks.Take(3));
	}

	[Fact]
	public void AThirdBrickPlacedOnTheTopLayerStartsANewLayer()
	{
		ToGame(true);
		for (int n = 1; n <= 3; n++)
		{
			BrickData brick = Turn(false);
			Assert.Equal(18, brick.row);
			// Trace: after turn 1 the height is 18 with 1 brick on top, after turn 2 it is 18 with
			// 2. Turn 3 fills layer 18, so the height becomes 19 and a new empty current layer
			// starts.
			Assert.Equal(n < 3 ? 18 : 19, Tower.height);
			Assert.Equal(n < 3 ? n : 0, Tower.currentLayer.brickCount);
		}
		Assert.Equal(new[] { true, true, true }, Tower.layers[18].slots);
		Assert.Equal(19, OSDManager.classicOSD.score);
	}

	[Fact]
	public void ABrickDroppedOffTheTowerEndsTheGameAFirstBestEarnsCoinsAndQuitShowsItOnSetup()
	{
		ToGame(true);
		Turn(false);
		Turn(false);
		Turn(false);
		Turn(true);
		// Three placements complete layer 18, giving height 19. The fourth turn drops its brick
		// off, which ends the game with 19 as a first personal best worth 25 coins.
		Assert.True(Drawn("New personal best!\n 25 Coins!") && Drawn("19") && Drawn("PlayAgain") && Drawn("Quit"));
		Assert.Equal(25, ProfileManager.GetCurrency());
		TapOn("Quit");
		Run("frames 90");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Drawn("Hi-score: 19"));
		// The Classic screen is opened again after Back, so the stored entry under the default
		// name shows in place of the empty "- -".
		TapOn("Button_Back");		// leaving the screen posts the score under the name shown
		Run("frames 90");
		TapOn("Button_Classic");
		Run("frames 90");
		Assert.True(Drawn("Player") && Drawn("19") && !Drawn("- -"));
	}

	[Fact]
	public void PlayAgainAfterAGameOverBuildsANewTower()
	{
		ToGame(true);
		Turn(true);
		// Dropping off on the first turn leaves the 18 starting layers.
		Assert.True(Drawn("You got 18 Layers!"));		// 18 is below the board's defaults
		TapOn("PlayAgain");
		Assert.True(Until(GamePhases.iEXTRACT));
		Assert.Equal(54, Tower.BrickGetCount());
		Assert.Equal(18, Tower.height);
		// Every brick of the new tower is back in a row and above the table, none left over from
		// the last game.
		Assert.True(Tower.newBricks.All(b => b.row >= 0 && b.obj.transform.position.y > 0.2f));
	}

	[Fact]
	public void AScoreBelowThePersonalBestGoesOnTheBoardButIsNotStoredAsTheBest()
	{
		EngineRuntime.Reset(data);
		// Ann's 25 is submitted before ToGame. ToSetup then resets on the same folder, and the
		// test expects that entry to stay as the best.
		ProfileManager.SubmitScore(EProfileLeaderboard.CLASSIC, "Ann", 25, 3f);
		ToGame(true);
		// Six placements complete two layers, 18 and 19, so the height becomes 20.
		for (int n = 0; n < 6; n++) Turn(false);		// height 20: on the board (its last default is 20 in 2 minutes), below Ann
		Turn(true);
		Assert.True(Drawn("On the Leaderboard!\n  25 Coins!") && Drawn("20"));
		TapOn("Quit");
		Run("frames 90");
		Assert.True(Drawn("Hi-score: 20"));
		TapOn("Button_Back");
		Run("frames 90");
		Assert.Equal(25, ProfileManager.GetBestScoreForLeaderboard(EProfileLeaderboard.CLASSIC));
		Assert.Equal("Ann", ProfileManager.GetBestNameForLeaderboard(EProfileLeaderboard.CLASSIC));
		// Index 9 is the last of the board's ten places, where 20 lands below the higher entries.
		Assert.Equal(20, ProfileManager.GetLocalLeaderboardItemScore(EProfileLeaderboard.CLASSIC, 9));
		Assert.True(ProfileManager.GetLocalLeaderboardItemTime(EProfileLeaderboard.CLASSIC, 9) < 2f);	// faster than the default 20
	}

	[Fact]
	public void ADragOrbitsTheCameraAPinchZoomsAndTheGyroButtonStaysOffWithoutMotion()
	{
		ToGame(true);
		MasterCamera cam = GameFlow.camMaster;
		float heading = cam.camDestHeading;
		// A horizontal drag along the bottom strip turns the camera by more than 45 degrees and
		// selects no brick.
		Run("drag 30 440 200 440 20", "frames 30");
		Assert.True(Mathf.Abs(cam.Cam_AngDiff(heading)) > 45);
		Assert.Null(GameFlow.brickSelect.brickSelected);

		// The two pinches use reversed numbers, so one moves the camera's target distance out past
		// 12 and the other brings it in below 10.
		Run("pinch 160 300 200 80 20", "frames 10");
		Assert.True(cam.camDestDistance > 12);
		Run("pinch 160 300 80 220 20", "frames 10");
		Assert.True(cam.camDestDistance < 10);

		// The tap lands on the gyro button, but with no motion input the setting and the gyro
		// camera both stay off.
		Run("tap 300 440");
		Assert.False(ProfileManager.GetUseGyroCamera());
		Assert.False(GameFlow.camGyro.enabled);
	}

	[Fact]
	public void EscapeOrThePauseButtonPausesContinueResumesRestartRebuildsQuitGoesToTheMainMenu()
	{
		ToGame(true);
		Run("key escape");
		// Pausing sets timeScale to 0, and Continue and Quit both bring it back to 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Drawn("Continue") && Drawn("Restart") && Drawn("Tutorial") && Drawn("Quit"));
		TapOn("Continue");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(OSDManager.pauseOSD.enabled);

		Tap(new Vector2(250, 25));		// the clock panel is the pause button
		Assert.Equal(0f, Time.timeScale);
		TapOn("Restart");
		// Restart goes back through the intro phase before a new 54-brick tower reaches extract.
		Assert.Equal(GamePhases.iINTRO, GameFlow.gamePhase);
		Assert.True(Until(GamePhases.iEXTRACT));
		Assert.Equal(54, Tower.BrickGetCount());

		Run("key escape");
		TapOn("Quit");
		Run("frames 60");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Drawn("Button_Classic"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheFirstGameShowsTheTutorialStepsAndFinishingItRecordsIt()
	{
		ToGame(false);
		Run("wait 1");
		Assert.True(Drawn("TDD_Phrase_01"));
		Run("wait 4");
		Assert.True(Drawn("TDD_Phrase_02") && Drawn("TDD_Point"));

		// The tutorial's first step aims the camera at one brick, and that brick is found as the
		// one within 0.1 of the camera's focal point.
		BrickData brick = Tower.newBricks.First(b => (b.obj.transform.position - GameFlow.camMaster.camDestFocalPoint).magnitude < 0.1f);
		Select(brick);
		Assert.True(Drawn("TDD_Phrase_03"));
		Pull(brick, 4.5f);
		Assert.True(Until(GamePhases.iREPLACE));
		Run("frames 5");
		Assert.True(Drawn("TDD_Phrase_04"));
		DropOnTop();
		Assert.True(Drawn("TDD_Phrase_05"));
		// Placing the brick is not enough: the tutorial is recorded only on the next selection,
		// after which no TDD_ texture is drawn.
		Assert.False(ProfileManager.GetCompletedTutorial());

		Select(VisibleEdgeBrick());
		Assert.True(ProfileManager.GetCompletedTutorial());
		Assert.False(FrameRecorder.Items.Any(i => i.Texture != null && i.Texture.StartsWith("TDD_")));

		Run("key escape");
		TapOn("Restart");
		Assert.True(Until(GamePhases.iEXTRACT));
		Run("wait 5");
		// After a restart the tutorial is not shown again, because it is now recorded as
		// completed.
		Assert.False(GameFlow.tutorialOSD);
		Assert.False(FrameRecorder.Items.Any(i => i.Texture != null && i.Texture.StartsWith("TDD_")));
	}
}

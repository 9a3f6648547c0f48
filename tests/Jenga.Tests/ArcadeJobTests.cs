using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static HostDriver;

// Through the host: an arcade game, the power-up shop and coins, each from a fresh data folder.
[Collection("engine")]
public class ArcadeJobTests : IDisposable
{
	/// <summary>
	/// A new folder for each test instance, so no two tests share a profile.
	/// </summary>
	readonly string root = Path.Combine(Path.GetTempPath(), "jenga-arcade-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// A folder that was never created throws DirectoryNotFoundException, which is an IOException
	/// and is ignored as well.
	/// </summary>
	public void Dispose() { try { Directory.Delete(root, true); } catch (IOException) { } }

	static T Game<T>() where T : Component { return GameObject.Find("GameControlObj").GetComponent<T>(); }

	static Vector3 OnScreen(BrickData brick)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(brick.obj.transform.position);
		// WorldToScreenPoint counts y up from the bottom, but taps count down from the top. On a
		// 480-high screen, a y of 100 becomes 380.
		return new Vector3(s.x, Screen.height - s.y, 0);
	}

	// A profile past the first-run popups with these coins: main menu -> Arcade -> setup -> Play: the power-up shop.
	void ToShop(string name, int coins)
	{
		string data = Path.Combine(root, name);
		// The profile values are set after Reset and before Boot, so the game boots with them
		// already in place.
		EngineRuntime.Reset(data);
		ProfileManager.SetHasAggreedToTOS(true);
		ProfileManager.SetHasRunJengaBefore(true);
		ProfileManager.SetCurrency(coins);
		JengaHost.Boot(data);
		Run("frames 60");
		TapOn("Button_Arcade");
		Run("frames 40");
		TapOn("Button_Play");
		Run("frames 40");
	}

	// The shop's Play: the help picture, then the game, which starts after 10 s.
	static void Play()
	{
		TapOn("Button_Play");
		// Fourteen seconds covers the 10 s start, with some margin.
		Run("frames 60", "wait 14");
	}

	// A player's turn: tap a brick, pull it out towards the camera, then tap it where it floats to drop it on top.
	// The load (tightness) of the brick the tap selected, -1 for none.
	static int Turn(int brickId)
	{
		BrickSelect select = Game<BrickSelect>();
		GameFlow flow = Game<GameFlow>();
		Vector3 p = OnScreen(Game<TowerSetUp>().newBricks[brickId]);
		Tap(p.x, p.y);
		Run("frames 30");
		// A missed tap returns -1. The callers index coin tables with the result, so in that case
		// they throw.
		if (select.brickSelected == null) return -1;
		int load = select.brickSelected.load;
		p = OnScreen(select.brickSelected);
		// The drag goes 110 pixels straight down the screen from the brick. The invariant culture
		// keeps '.' as the decimal point whatever the machine's locale.
		Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {0} {2} 40", p.x, p.y, p.y + 110), "frames 90");
		// At most four drop taps are made, stopping as soon as the game leaves iREPLACE.
		for (int tries = 0; tries < 4 && flow.GetGamePhase() == GamePhases.iREPLACE; tries++)
		{
			Vector3 cam;
			// While the camera is still turning, the brick's screen point keeps moving. Tapping
			// waits until the camera moves less than 0.01 in 10 frames, and this loop never ends
			// if it doesn't settle.
			do { cam = Camera.main.transform.position; Run("frames 10"); } while ((Camera.main.transform.position - cam).magnitude > 0.01f);
			p = OnScreen(select.brickSelected);
			Tap(p.x, p.y);
			Run("frames 60");
		}
		return load;
	}

	[Fact]
	public void ArcadeComboGameEndsAtTimeOutKeepingItsCoinsAndItsBoardEntry()
	{
		ToShop("arcade", 0);
		Play();
		ArcadeScript arcade = Game<ArcadeScript>();
		GameTimer clock = Game<GameTimer>();
		Assert.True(Drawn("02:00") && Drawn("60"));		// the clock waits for the first brick; a first arcade game gets 60 coins
		Assert.Equal(ETIMERMODE.eDown, clock.GetMode());

		int[] bricks = { 13, 14, 9, 30, 31, 6, 7, 8, 21, 22 };
		bool tightPaid = false;
		// The loop stops early once the score reaches 1000.
		for (int i = 0; i < bricks.Length && arcade.GetPlayerScore() < 1000; i++)
		{
			int before = arcade.GetPlayerCoinsEarned(), load = Turn(bricks[i]), paid = arcade.GetPlayerCoinsEarned() - before;
			// The load runs from 0 to 3. A load-2 brick may pay either 2 or 3 coins.
			Assert.InRange(paid, new[] { 1, 1, 2, 4 }[load], new[] { 1, 1, 3, 4 }[load]);	// coins by the brick's tightness
			tightPaid |= load == 3;
		}
		Assert.True(tightPaid);
		int score = arcade.GetPlayerScore(), coins = arcade.GetPlayerCoinsEarned(), combo = arcade.GetComboSequence();
		Assert.True(score >= 1000 && combo > 1 && coins > 60, score + " " + combo + " " + coins);
		Assert.True(Drawn(score.ToString()) && Drawn("X" + combo) && Drawn(clock.GetString()));
		// The clock counts down from 2:00, so under 110 s left means at least 10 s have been
		// played.
		Assert.True(clock.GetFloatTotalSeconds() < 110);

		// 125 s is more than the 120 s the clock can hold, so the game must time out.
		Run("wait 125");						// the clock runs out
		Assert.Equal(GamePhases.iDISPLAYGAMERESULT, Game<GameFlow>().GetGamePhase());
		Assert.True(Drawn(score.ToString()) && Drawn("New personal best!\n 25 Coins!"));
		// The profile started at 0 coins: it now holds the coins earned plus the 25 for the best.
		Assert.Equal(coins + 25, ProfileManager.GetCurrency());

		TapOn("Quit");							// back to setup, which enters the best on the arcade board
		Run("frames 60");
		Assert.True(Drawn("Hi-score: " + score));
		TapOn("Button_Play");
		Run("frames 40");
		Assert.Equal(score, ProfileManager.GetBestScoreForLeaderboard(EProfileLeaderboard.ARCADE));
		// The same score also appears among the first 10 entries of the KIOSK board.
		Assert.Contains(Enumerable.Range(0, 10), i => ProfileManager.GetLocalLeaderboardItemScore(EProfileLeaderboard.KIOSK, i) == score);
		Assert.True(Drawn((coins + 25).ToString()));	// the shop shows the coins
		Assert.Empty(EngineRuntime.Errors);
	}

	[Fact]
	public void TheShopSellsPowerUpsThatTheNextArcadeGamePlacesAndUses()
	{
		ToShop("shop", 180);
		Assert.True(Drawn("180") && Drawn("Wildcard") && Drawn("Extra time") && Drawn("Combo bonus") && Drawn("Rewind"));
		// Extra time and then Wildcard: 180 - 100 - 50 leaves 30.
		TapOn("Boosts", 1);						// Extra time, 100
		TapOn("Boosts", 0);						// Wildcard, 50
		Assert.True(Drawn("30") && FrameRecorder.Items.Count(i => i.Texture == "sold") == 2);
		Play();
		Assert.Equal(30, ProfileManager.GetCurrency());
		// Power-up levels are indexed by the button id minus one.
		Assert.Equal(1, ProfileManager.GetPowerupLevel((int)PowerUpButtonIDs.EXTRA_TIME - 1));
		Assert.Equal(1, ProfileManager.GetPowerupLevel((int)PowerUpButtonIDs.WILDCARD - 1));

		ArcadeScript arcade = Game<ArcadeScript>();
		int[] extraTime = Enumerable.Range(0, 54).Where(i => arcade.GetBrickType(i) == PowerUpType.ExtraTime).ToArray();
		Assert.Single(extraTime);
		Assert.Single(Enumerable.Range(0, 54), i => arcade.GetBrickType(i) == PowerUpType.FreeBrickBonus);
		Assert.DoesNotContain(Enumerable.Range(0, 54), i => arcade.GetBrickType(i) == PowerUpType.Rewind || arcade.GetBrickType(i) == PowerUpType.LayerMultiplierBonus);

		// the extra-time brick placed on top: 30 more seconds, and the power-up is spent
		arcade.currentSelectedBrick = Game<TowerSetUp>().newBricks[extraTime[0]];
		arcade.SetBlockSuccessfullyPlacedOnTop();
		Run("frames 2");
		// 120 s plus the 30 s power-up gives 150; the cast drops the fraction the two frames took
		// off.
		Assert.Equal(150, (int)Game<GameTimer>().GetFloatTotalSeconds());
		Assert.True(Drawn("02:30"));
		Assert.Equal(0, ProfileManager.GetPowerupLevel((int)eProfilePowerups.TIME - 1));
		Assert.Empty(EngineRuntime.Errors);
	}

	// The stand-in physics topples no tower by itself: a collapse is the top brick knocked down onto the table.
	static void Knock(BrickData brick)
	{
		brick.obj.transform.position = new Vector3(4, 0.3f, 0);
		brick.obj.rigidbody.WakeUp();
		Run("frames 60");
	}

	[Fact]
	public void ACollapseIsUndoneByAHeldRewindElseEndsTheGameKeepingItsCoins()
	{
		ToShop("rewind", 250);
		TapOn("Boosts", 3);						// Rewind, 250
		Play();
		ArcadeScript arcade = Game<ArcadeScript>();
		TowerSetUp tower = Game<TowerSetUp>();
		Turn(13);
		BrickData top = tower.currentLayer.bricks[0];
		Vector3 placed = top.obj.transform.position;
		int score = arcade.GetPlayerScore();
		Assert.True(score > 0);

		arcade.currentSelectedBrick = tower.newBricks[Enumerable.Range(0, 54).Single(i => arcade.GetBrickType(i) == PowerUpType.Rewind)];
		arcade.SetBlockSuccessfullyPlacedOnTop();	// the rewind brick put on top: the Rewind is held
		Assert.True(arcade.GetRewindPowerUp());
		Knock(top);
		Assert.Equal(GamePhases.iEXTRACT, Game<GameFlow>().GetGamePhase());
		Assert.True((top.obj.transform.position - placed).magnitude < 0.01f);
		Assert.False(arcade.GetRewindPowerUp());
		Assert.Equal(0, ProfileManager.GetPowerupLevel((int)eProfilePowerups.REWIND - 1));

		Knock(top);
		Run("wait 4");
		Assert.Equal(GamePhases.iDISPLAYGAMERESULT, Game<GameFlow>().GetGamePhase());
		Assert.True(Drawn("You got a Score of " + arcade.GetPlayerScore() + "!"));
		// All 250 coins went on the Rewind, so what is left is exactly the coins earned.
		Assert.Equal(arcade.GetPlayerCoinsEarned(), ProfileManager.GetCurrency());
		Assert.True(ProfileManager.GetCurrency() > 0);
		Assert.Empty(EngineRuntime.Errors);
	}

	[Fact]
	public void APowerUpIsNotSoldForTooFewCoins()
	{
		ToShop("poor", 90);
		// The loop goes from the dearest down; each price is above the 90 coins held.
		for (int i = 3; i >= 1; i--)
			TapOn("Boosts", i);					// Rewind 250, Combo bonus 150, Extra time 100
		Assert.True(Drawn("90") && !Drawn("sold"));
		TapOn("Button_Back");
		Run("frames 40");
		Assert.Equal(90, ProfileManager.GetCurrency());
		for (int slot = 0; slot < 4; slot++)
			Assert.Equal(0, ProfileManager.GetPowerupLevel(slot));
	}

	[Fact]
	public void ABrickScoresByItsColourTimesTheComboWhichLapsesWithTime()
	{
		ToShop("points", 0);
		Play();
		ArcadeScript arcade = Game<ArcadeScript>();
		TowerSetUp tower = Game<TowerSetUp>();
		int[] points = { 100, 25, 75, 50 };		// eBrickColours RED, GREEN, PURPLE, BLUE: the rarer, the more
		for (int colour = 0; colour < 4; colour++)
		{
			int id = Enumerable.Range(0, 54).First(i => arcade.GetBrickColor(i) == colour);
			// 9 + 18 + 12 + 15 = 54, every brick in the tower.
			Assert.Equal(new[] { 9, 18, 12, 15 }[colour], Enumerable.Range(0, 54).Count(i => arcade.GetBrickColor(i) == colour));
			// The combo is reset so each colour scores its base points alone.
			arcade.comboSequenceCounter = 0;
			int before = arcade.GetPlayerScore();
			arcade.currentSelectedBrick = tower.newBricks[id];
			arcade.SetBlockSuccessfullyRemoved();
			Assert.Equal(points[colour], arcade.GetPlayerScore() - before);
		}

		// a second brick while the combo runs counts twice; after some 15 s without one, the combo is gone
		int red = Enumerable.Range(0, 54).First(i => arcade.GetBrickColor(i) == (int)eBrickColours.RED);
		arcade.currentSelectedBrick = tower.newBricks[red];
		int score = arcade.GetPlayerScore();
		arcade.SetBlockSuccessfullyRemoved();
		Assert.Equal(2, arcade.GetComboSequence());
		// 100 for red, doubled by the combo, is 200.
		Assert.Equal(200, arcade.GetPlayerScore() - score);
		Run("wait 16");
		Assert.Equal(0, arcade.GetComboSequence());
		score = arcade.GetPlayerScore();
		// currentSelectedBrick is still the red brick; with the combo gone it scores its plain
		// 100.
		arcade.SetBlockSuccessfullyRemoved();
		Assert.Equal(100, arcade.GetPlayerScore() - score);
	}
}

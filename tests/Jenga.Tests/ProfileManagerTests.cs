using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ProfileManagerTests
{
	static string NewDir() { return Path.Combine(Path.GetTempPath(), "jenga-profile-" + Guid.NewGuid().ToString("N")); }

	// what the app does on quit, then the next run from the same data folder
	static void Reload(string dir) { ProfileManager.OnApplicationPause(true); EngineRuntime.Reset(dir); }

	[Fact]
	public void LocalLeaderboardEntryRanksAndPersistsAcrossReload()
	{
		string dir = NewDir();
		EngineRuntime.Reset(dir);
		EProfileLeaderboard board = EProfileLeaderboard.CLASSIC;
		int score3 = ProfileManager.GetLocalLeaderboardItemScore(board, 3);
		float time3 = ProfileManager.GetLocalLeaderboardItemTime(board, 3);
		ProfileManager.SubmitScore(board, "Ann", score3, time3 - 0.25f);	// same height as rank 4, faster
		Reload(dir);
		Assert.Equal("Ann", ProfileManager.GetLocalLeaderboardItemName(board, 3));
		Assert.Equal(score3, ProfileManager.GetLocalLeaderboardItemScore(board, 3));
		Assert.Equal(time3, ProfileManager.GetLocalLeaderboardItemTime(board, 4));	// the old entry moved down
		Assert.Equal("Ann", ProfileManager.GetBestNameForLeaderboard(EProfileLeaderboard.SPHERE_MODE));
		Assert.Equal(time3 - 0.25f, ProfileManager.GetBestTimeForLeaderboard(board));
		Assert.Equal(ProfileManager.GetDefaultLocalLeaderboardEntryScore(board, 8), ProfileManager.GetLocalLeaderboardItemScore(board, 9));
	}

	[Fact]
	public void IsHighScoreServesBothReaders()
	{
		EngineRuntime.Reset(NewDir());
		EProfileLeaderboard board = EProfileLeaderboard.KIOSK;
		int n = ProfileManager.GetLocalLeaderboardEntryCount();
		int top = ProfileManager.GetLocalLeaderboardItemScore(EProfileLeaderboard.ARCADE, 0);
		int last = ProfileManager.GetLocalLeaderboardItemScore(EProfileLeaderboard.ARCADE, n - 1);
		Assert.Equal((int)EGOOD_SCORE.FIRST_SCORE, ProfileManager.IsHighScore(board, last + 1, 2f));
		int mid = (top + last) / 2;
		ProfileManager.SubmitScore(board, "Bob", mid, 2f);
		last = ProfileManager.GetLocalLeaderboardItemScore(board, n - 1);

		int best = ProfileManager.IsHighScore(board, mid + 1, 2f);
		Assert.Equal((int)EIsHighScore.HIGH_SCORE_AND_BEST_ENTRY, best);
		Assert.Equal((int)EGOOD_SCORE.NEW_BEST, best);
		Assert.Equal((int)EGOOD_SCORE.HIGH_SCORE, best);

		int notBest = ProfileManager.IsHighScore(board, last + 1, 2f);	// on the board, below Bob's best
		Assert.Equal((int)EIsHighScore.HIGH_SCORE_BUT_NOT_BEST_ENTRY, notBest);
		Assert.True(notBest >= 1 && notBest != (int)EGOOD_SCORE.HIGH_SCORE && notBest != (int)EGOOD_SCORE.FIRST_SCORE && notBest != (int)EGOOD_SCORE.WEEKLY_SCORE);

		Assert.Equal((int)EGOOD_SCORE.NOT_GOOD, ProfileManager.IsHighScore(board, last - 1, 2f));
	}

	[Fact]
	public void CurrencyAndPowerupLevelsPersist()
	{
		string dir = NewDir();
		EngineRuntime.Reset(dir);
		ProfileManager.SetCurrency(135);
		ProfileManager.SetPowerupLevel((int)PowerUpButtonIDs.EXTRA_TIME - 1, 2);	// bought on the power-up screen
		Reload(dir);
		Assert.Equal(135, ProfileManager.GetCurrency());
		Assert.Equal(2, ProfileManager.GetPowerupLevel((int)eProfilePowerups.TIME - 1));	// what the arcade game places
		EngineRuntime.Reset(NewDir());
		Assert.Equal(0, ProfileManager.GetCurrency());
	}

	[Fact]
	public void LicenceCheckFlagPersists()
	{
		string dir = NewDir();
		EngineRuntime.Reset(dir);
		GameObject go = new GameObject("Tutorial");
		go.SetActive(false);
		Assert.True(go.AddComponent<TutorialScript>().CheckForLicense());	// first run: sets the flag
		Assert.True(ProfileManager.GetLicenseCheckFlag());
		Reload(dir);
		Assert.True(ProfileManager.GetLicenseCheckFlag());
		go = new GameObject("Tutorial");
		go.SetActive(false);
		Assert.False(go.AddComponent<TutorialScript>().CheckForLicense());	// later runs ask the (refusing) genuine check
	}
}

// ProfileManager: the player's persistent profile (settings and flags, trackers, achievements, local leaderboards,
// coins, power-ups, unlocked items, friends, online identity). Every value lives in PlayerPrefs under "PM." keys, so it
// is read from the data folder's PlayerPrefs file at first use, written by RequestFlush/OnApplicationPause, and a new
// data folder (a new run or EngineRuntime.Reset) is a new profile. Only the "recently got" notices are per session.
global using EUnlockableItem = EProfileUnlockable;	// one enum under two names (GUIEvironmentGameOptionsScript stores TaskManager's item)
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The values, not the names, build the stored keys ("board0.", "best0."). So every alias of 0
/// shares the arcade board and every alias of 1 shares the classic one, and renumbering would point
/// saved entries at another board.
/// </summary>
public enum EProfileLeaderboard { ARCADE = 0, ARCADE_MODE = 0, KIOSK = 0, CLASSIC = 1, SPHERE_MODE = 1, PNP = 1 }	// PnP towers are classic heights

/// <summary>
/// Both names share the key "unlocked0"; INVALID maps to its own key, "unlocked-1".
/// </summary>
public enum EProfileUnlockable { INVALID = -1, CLASSIC_MODE_BG_TOWERPISA = 0, ENVIRONMENT_A = 0 }

// IsHighScore's answer, read as EIsHighScore by the environment screen and as EGOOD_SCORE by the game-over screen:
// 0 not on the board, 1 on the board (the game over shows "On the Leaderboard!"), 2 a better score than the player's best,
// 3 the first entry or the best score in a better time. WEEKLY_SCORE belongs to the online weekly board (never local).
public enum EIsHighScore { NOT_HIGH_SCORE = 0, HIGH_SCORE_BUT_NOT_BEST_ENTRY = 1, HIGH_SCORE_AND_BEST_ENTRY = 2, BEST_TIME_AND_SCORE = 3 }
/// <summary>
/// HIGH_SCORE and NEW_BEST are one value, 2, so a switch can hold a case for only one of them.
/// </summary>
public enum EGOOD_SCORE { NOT_GOOD = 0, HIGH_SCORE = 2, NEW_BEST = 2, FIRST_SCORE = 3, WEEKLY_SCORE = 4 }

// Power-up slots are (id - 1) for both GUIPowerUp (PowerUpButtonIDs) and ArcadeScript (eProfilePowerups): same ids, same slots.
public enum eProfilePowerups { FREE = (int)PowerUpButtonIDs.WILDCARD, TIME = (int)PowerUpButtonIDs.EXTRA_TIME, COMBO = (int)PowerUpButtonIDs.DOUBLE_MULTIPLIER, REWIND = (int)PowerUpButtonIDs.REWIND }

/// <summary>
/// Each value is the number in a "tracker" key, so the aliases below read and write the same count
/// (ARCADE_PLAYED and ARCADE_COUNT both use "tracker1"). Inserting or reordering members moves
/// saved counts to other trackers.
/// </summary>
public enum EProfileTrackers
{
	CLASSIC_COUNT, ARCADE_COUNT, PNP_COUNT, CLASSIC_SCORE_AVERAGE, ARCADE_SCORE_AVERAGE, TOWERS_COLLAPSED,
	OA_GAME_COUNT, OA_WINS, OA_LOSSES, OA_WINRATE, OA_PLAYED_MOVES, SENT_INVITES, NUMBER_TIMES_COMPLETED_ONLINE,
	GAMES_WON_AI_EASY, GAMES_WON_AI_MEDIUM, GAMES_WON_AI_HARD,
	// other names for the same counts
	EPT_CLASSICMODE = CLASSIC_COUNT, CLASSIC = CLASSIC_COUNT, NUMBER_TIMES_COMPLETED_CLASSIC = CLASSIC_COUNT,
	EPT_ARCADEMODE = ARCADE_COUNT, ARCADE = ARCADE_COUNT, ARCADE_PLAYED = ARCADE_COUNT, NUMBER_TIMES_COMPLETED_ARCADE = ARCADE_COUNT,
	NUMBER_TIMES_COMPLETED_PNP = PNP_COUNT, GAMES_WON_PASS_AND_PLAY = PNP_COUNT, GAMES_WON_MULTIPLAYER = OA_WINS,
	ONLINE_TURNS = OA_PLAYED_MOVES, EProfTracker_PracticePlayed = TOWERS_COLLAPSED
}

/// <summary>
/// Values index achievementTitles and achievementDescriptions and build the "achievement" keys, so
/// the order must match the 25 entries of each array; NUM_ACHIEVEMENTS equals 25 and is a count,
/// not a valid index.
/// </summary>
public enum EProfileAchievement
{
	TWENTY1_LAYERS, TWENTY4_LAYERS, BIG_BEN_CLIMBER, TOWER_OF_LONDON_CLIMBER, EIFFEL_TOWER_CLIMBER, EMPIRESTATE_CLIMBER,
	TEN_MINS_OR_LESS, FIFTY_TIME_CLASSIC, FIFTYK_POINTS, THOUSAND_BONUS_POINTS, TEN_THOUSAND_BONUS_POINTS, TWOK5_BONUS_POINTS,
	FIFTY_TIME_ARCADE, DEMOLITION_MAN, BESTICKER, CRUSHED_BY_TOWER, SOCIALITE, TWEET, INVITER, FRIENDLY, SPORTSMAN, NEMESIS,
	LEADSLIKBOSS, WINLIKBOSS, TWENTYF_BLOCK_VICTORY, NUM_ACHIEVEMENTS
}

public static class ProfileManager
{
	/// <summary>
	/// Board slots are 0 to 9; Rank returns this value, 10, to mean off the board.
	/// </summary>
	const int LEADERBOARD_ENTRIES = 10;
	/// <summary>
	/// Start and reset value of both notice timers, which UpdateNotificationTimers counts down.
	/// </summary>
	const float NOTIFICATION_SECONDS = 30f;
	/// <summary>
	/// Name of the generated default entries. These are told from player entries by the real flag,
	/// not by this name, so a player with the same name still counts as a friend target.
	/// </summary>
	const string DEFAULT_ENTRY_NAME = "Jenga";

	static readonly string[] achievementTitles = {
		"21 Layers", "24 Layers", "Big Ben Climber", "Tower of London Climber", "Eiffel Tower Climber", "Empire State Climber",
		"Ten Minutes", "Classic Fan", "50K Points", "Thousand Bonus Points", "Ten Thousand Bonus Points", "2K5 Bonus Points",
		"Arcade Fan", "Demolition Man", "Best Sticker", "Crushed by the Tower", "Socialite", "Tweet", "Inviter", "Friendly",
		"Sportsman", "Nemesis", "Leads Like a Boss", "Wins Like a Boss", "Online High Rise" };
	static readonly string[] achievementDescriptions = {
		"In a Classic game, leave 5 layers standing on a single block.", "In a Classic game, leave 10 layers standing on a single block.",
		"Reach 21 layers in a Classic game.", "Reach 24 layers in a Classic game.", "Reach 31 layers in a Classic game.",
		"Reach 40 layers in a Classic game.", "Keep placing blocks after 10 minutes of play.", "Play 50 Classic games.",
		"Match the colours of 3 layers in one Arcade game.", "Score 10,000 points in an Arcade game.",
		"Score 40,000 points in an Arcade game.", "Score 100,000 points in an Arcade game.", "Play 50 Arcade games.",
		"Collapse 15 towers.", "Get onto both the Classic and the Arcade local leaderboards.",
		"Take first place on both the Classic and the Arcade local leaderboards.", "Post a score to Facebook.",
		"Share your tower with your followers.", "Invite 5 players to play Jenga.", "Have 5 friends on your Jenga friends list.",
		"Finish 10 online games.", "Play 5 online games against the same friend.", "Win 5 online games in a row.",
		"Win an online game.", "Reach 22 layers in an online game." };

	// ---- storage: PlayerPrefs strings under "PM." ----
	static string Str(string key, string def) { string v = PlayerPrefs.GetString("PM." + key, string.Empty); return v.Length == 0 ? def : v; }
	/// <summary>
	/// Str's null default turns an unset key into a failed parse, so Int and Flt return def; a
	/// stored non-number also gives def. The invariant culture makes a comma-decimal locale read
	/// "0.5" the same way.
	/// </summary>
	static int Int(string key, int def) { int v; return int.TryParse(Str(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def; }
	static float Flt(string key, float def) { float v; return float.TryParse(Str(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def; }
	/// <summary>
	/// Stored as 1 or 0; any other nonzero number reads true, and text that is not a number reads
	/// the default.
	/// </summary>
	static bool Bool(string key, bool def) { return Int(key, def ? 1 : 0) != 0; }
	/// <summary>
	/// An unset key reads as "", so writing "" to it does nothing, and null is stored as "".
	/// </summary>
	static void Put(string key, string value) { if (Str(key, string.Empty) != (value ?? string.Empty)) PlayerPrefs.SetString("PM." + key, value ?? string.Empty); }	// volumes are set every frame
	static void Put(string key, int value) { Put(key, value.ToString(CultureInfo.InvariantCulture)); }
	/// <summary>
	/// "R" round-trips the float, so Flt reads back exactly the value written.
	/// </summary>
	static void Put(string key, float value) { Put(key, value.ToString("R", CultureInfo.InvariantCulture)); }
	static void Put(string key, bool value) { Put(key, value ? 1 : 0); }

	public static string GetPersistentPath() { return Application.persistentDataPath + "/"; }
	/// <summary>
	/// PlayerPrefs.Save writes the pending values to disk; the Put calls alone only change them in
	/// memory.
	/// </summary>
	public static void RequestFlush() { PlayerPrefs.Save(); }
	/// <summary>
	/// Saves only on the way into pause, not on resume.
	/// </summary>
	public static void OnApplicationPause(bool pause) { if (pause) PlayerPrefs.Save(); }

	// ---- settings and flags ----
	public static float GetPrefSFXVolume() { return Flt("sfxVolume", 100f); }
	/// <summary>
	/// Volumes default to 100 when never set; no range is enforced here.
	/// </summary>
	public static void SetPrefSFXVolume(float volume) { Put("sfxVolume", volume); }
	public static float GetPrefAudioVolume() { return Flt("musicVolume", 100f); }
	public static void SetPrefAudioVolume(float volume) { Put("musicVolume", volume); }
	public static int GetPrefDefaultEnvironment() { return Int("defaultEnvironment", 0); }
	public static bool GetUseGyroCamera() { return Bool("useGyro", false); }
	public static void SetUseGyroCamera(bool use) { Put("useGyro", use); }
	public static bool GetGyroCameraUsed() { return Bool("gyroUsed", false); }
	public static void SetGyroCameraUsed(bool used) { Put("gyroUsed", used); }
	/// <summary>
	/// The two report flags default to true; every other flag here defaults to false.
	/// </summary>
	public static bool GetReportStats() { return Bool("reportStats", true); }
	public static void SetReportStats(bool report) { Put("reportStats", report); }
	public static bool GetReportOnlineScores() { return Bool("reportOnlineScores", true); }
	public static void SetReportOnlineScores(bool report) { Put("reportOnlineScores", report); }
	public static void SetShowTutorial(bool show) { Put("showTutorial", show); }
	public static bool GetCompletedTutorial() { return Bool("completedTutorial", false); }
	public static void SetCompletedTutorial(bool completed) { Put("completedTutorial", completed); }
	public static bool GetHasAggreedToTOS() { return Bool("agreedTOS", false); }
	public static void SetHasAggreedToTOS(bool agreed) { Put("agreedTOS", agreed); }
	public static bool GetHasRunJengaBefore() { return Bool("runBefore", false); }
	public static void SetHasRunJengaBefore(bool run) { Put("runBefore", run); }
	public static bool GetUsedOnline() { return Bool("usedOnline", false); }
	public static void SetUsedOnline(bool used) { Put("usedOnline", used); }
	public static bool GetLicenseCheckFlag() { return Bool("licenseCheck", false); }
	public static void SetLicenseCheckFlag(bool check) { Put("licenseCheck", check); }
	public static bool GetSeenCautionLink() { return Bool("seenCaution", false); }
	public static void SetSeenCautionLink(bool seen) { Put("seenCaution", seen); }
	public static bool GetRemindedAboutRematch() { return Bool("remindedRematch", false); }
	public static void SetRemindedAboutRematch(bool reminded) { Put("remindedRematch", reminded); }
	public static bool GetEmailMessageDisplayed() { return Bool("emailMessage", false); }
	public static void SetEmailMessageDisplayed(bool setFlag) { Put("emailMessage", setFlag); }
	public static void SetShouldShowMultiplayerReminderTip(bool show) { Put("multiplayerTip", show); }

	// ---- trackers, achievements, coins, power-ups, unlocks ----
	public static int GetTrackerValue(EProfileTrackers tracker) { return Int("tracker" + (int)tracker, 0); }
	/// <summary>
	/// Keys are "tracker" plus the enum number, e.g. "tracker7" for OA_WINS and its alias
	/// GAMES_WON_MULTIPLAYER.
	/// </summary>
	public static void SetTrackerValue(EProfileTrackers tracker, int value) { Put("tracker" + (int)tracker, value); }
	public static int GetAchievementProgress(EProfileAchievement a) { return Int("achievement" + (int)a, 0); }
	public static void SetAchievementProgress(EProfileAchievement a, int progress) { Put("achievement" + (int)a, progress); }
	/// <summary>
	/// Uses the enum name, not the number: TWEET gives "Achievement_TWEET", so renaming a member
	/// changes the resource looked up.
	/// </summary>
	public static string GetAchievementResourceName(EProfileAchievement a) { return "Achievement_" + a; }
	// forMetrics: the title as one word for the metrics log
	public static string GetAchievementTitle(EProfileAchievement a, bool forMetrics) { string t = achievementTitles[(int)a]; return forMetrics ? t.Replace(' ', '_') : t; }
	public static string GetAchievementDescription(EProfileAchievement a, bool acquired) { return (acquired ? "Achieved! " : "To unlock: ") + achievementDescriptions[(int)a]; }
	public static int GetCurrency() { return Int("coins", 0); }
	public static void SetCurrency(int coins) { Put("coins", coins); }
	/// <summary>
	/// slot is the boost id minus 1, so the wildcard is "powerup0"; no bound is checked, and any
	/// int makes its own key.
	/// </summary>
	public static int GetPowerupLevel(int slot) { return Int("powerup" + slot, 0); }
	public static void SetPowerupLevel(int slot, int level) { Put("powerup" + slot, level); }
	public static bool IsItemUnlocked(EProfileUnlockable item) { return Bool("unlocked" + (int)item, false); }
	/// <summary>
	/// Both overloads write the same "unlocked" key; the int overload takes a raw item number.
	/// </summary>
	public static void SetItemUnlocked(EProfileUnlockable item, bool unlocked) { SetItemUnlocked((int)item, unlocked); }
	public static void SetItemUnlocked(int item, bool unlocked) { Put("unlocked" + item, unlocked); }

	// ---- local leaderboards: LEADERBOARD_ENTRIES ranked entries per board, higher score first, then lower time;
	// the board starts with default entries; the player's own best (name/score/time) is kept beside it ----
	struct Entry { public bool real; public int score; public float time; public string name; }

	/// <summary>
	/// Classic defaults run from 28 down to 19 by index, arcade defaults from 10000 down to 1000;
	/// index 9 gives 19 and 1000.
	/// </summary>
	public static int GetDefaultLocalLeaderboardEntryScore(EProfileLeaderboard board, int index) { return board == EProfileLeaderboard.CLASSIC ? 28 - index : (10 - index) * 1000; }
	/// <summary>
	/// Classic times fall from 6.0 to 1.5 in steps of 0.5, and arcade times are all 2; with equal
	/// scores the lower time ranks higher.
	/// </summary>
	public static float GetDefaultLocalLeaderboardEntryTime(EProfileLeaderboard board, int index) { return board == EProfileLeaderboard.CLASSIC ? 6f - 0.5f * index : 2f; }
	public static int GetLocalLeaderboardEntryCount() { return LEADERBOARD_ENTRIES; }
	public static string GetLocalLeaderboardItemName(EProfileLeaderboard board, int index) { return Item(board, index).name; }
	public static int GetLocalLeaderboardItemScore(EProfileLeaderboard board, int index) { return Item(board, index).score; }
	public static float GetLocalLeaderboardItemTime(EProfileLeaderboard board, int index) { return Item(board, index).time; }
	/// <summary>
	/// The best keys are written only by SubmitScore; an empty name means nothing was submitted
	/// yet, which IsHighScore and SubmitScore use as their first-score test.
	/// </summary>
	public static string GetBestNameForLeaderboard(EProfileLeaderboard board) { return Str("best" + (int)board + ".name", string.Empty); }
	public static int GetBestScoreForLeaderboard(EProfileLeaderboard board) { return Int("best" + (int)board + ".score", 0); }
	public static float GetBestTimeForLeaderboard(EProfileLeaderboard board) { return Flt("best" + (int)board + ".time", 0f); }

	/// <summary>
	/// A slot never written yields its default entry with real false, so every board always reads
	/// as ten entries.
	/// </summary>
	static Entry Item(EProfileLeaderboard board, int index)
	{
		string v = Str("board" + (int)board + "." + index, null);
		if (v == null)
			return new Entry { score = GetDefaultLocalLeaderboardEntryScore(board, index), time = GetDefaultLocalLeaderboardEntryTime(board, index), name = DEFAULT_ENTRY_NAME };
		// The limit of 4 keeps any '|' in the name inside the fourth field; the other three fields
		// are what PutItem wrote.
		string[] p = v.Split(new char[] { '|' }, 4);
		return new Entry { real = p[0] == "1", score = int.Parse(p[1], CultureInfo.InvariantCulture), time = float.Parse(p[2], CultureInfo.InvariantCulture), name = p[3] };
	}

	static void PutItem(EProfileLeaderboard board, int index, Entry e)
	{
		// Format is "real|score|time|name", e.g. "1|25|3|Player".
		Put("board" + (int)board + "." + index, (e.real ? "1|" : "0|") + e.score.ToString(CultureInfo.InvariantCulture) + "|" + e.time.ToString("R", CultureInfo.InvariantCulture) + "|" + e.name);
	}

	/// <summary>
	/// Higher score wins; an equal score wins only with a strictly lower time, so a full tie does
	/// not beat.
	/// </summary>
	static bool Beats(int score, float time, int otherScore, float otherTime) { return score > otherScore || (score == otherScore && time < otherTime); }

	/// <summary>
	/// The board is kept sorted by Beats, so the first entry beaten is the slot for the result.
	/// Example with classic defaults: 25 in 3 seconds passes 28, 27 and 26, then beats index 3 (25,
	/// 4.5), giving 3; a result that beats nothing gives 10.
	/// </summary>
	static int Rank(EProfileLeaderboard board, int score, float time)
	{
		for (int i = 0; i < LEADERBOARD_ENTRIES; i++)
		{
			Entry e = Item(board, i);
			if (Beats(score, time, e.score, e.time))
				return i;
		}
		return LEADERBOARD_ENTRIES;
	}

	/// <summary>
	/// Checks the board first, so even a first-ever score returns 0 if it can't make the ten. Then
	/// an empty best name, or the best score in less time, gives 3; a score above the best gives 2;
	/// anything else on the board gives 1, e.g. equal to the best but slower.
	/// </summary>
	public static int IsHighScore(EProfileLeaderboard board, int score, float time)
	{
		if (Rank(board, score, time) >= LEADERBOARD_ENTRIES)
			return (int)EIsHighScore.NOT_HIGH_SCORE;
		int best = GetBestScoreForLeaderboard(board);
		if (GetBestNameForLeaderboard(board).Length == 0 || (score == best && time < GetBestTimeForLeaderboard(board)))
			return (int)EIsHighScore.BEST_TIME_AND_SCORE;	// = EGOOD_SCORE.FIRST_SCORE
		if (score > best)
			return (int)EIsHighScore.HIGH_SCORE_AND_BEST_ENTRY;
		return (int)EIsHighScore.HIGH_SCORE_BUT_NOT_BEST_ENTRY;
	}

	/// <summary>
	/// Call IsHighScore before this, because afterwards the board and the best already hold this
	/// result, so the same result no longer counts as better.
	/// </summary>
	public static void SubmitScore(EProfileLeaderboard board, string name, int score, float time)
	{
		int rank = Rank(board, score, time);
		if (rank < LEADERBOARD_ENTRIES)
		{
			// Shifts from the bottom up, copying slot i-1 into i, so each entry is read before it
			// is overwritten; slot 9 falls off. Going top down would copy one entry into every
			// slot.
			for (int i = LEADERBOARD_ENTRIES - 1; i > rank; i--)
				PutItem(board, i, Item(board, i - 1));
			PutItem(board, rank, new Entry { real = true, score = score, time = time, name = name });
			// Session runs first so that a session change resets the flags before they are set,
			// not after.
			Session();
			recentHighScore = true;
			highScoreTime = NOTIFICATION_SECONDS;
		}
		// The best is updated even when the result missed the board, e.g. the first submit always
		// sets it; since it is compared with Beats, an equal result keeps the old name.
		if (GetBestNameForLeaderboard(board).Length == 0 || Beats(score, time, GetBestScoreForLeaderboard(board), GetBestTimeForLeaderboard(board)))
		{
			Put("best" + (int)board + ".name", name);
			Put("best" + (int)board + ".score", score);
			Put("best" + (int)board + ".time", time);
		}
	}

	// Friend targets (the ruler of FriendTower): the players' own entries on the board, not its default entries.
	// The target is the lowest such score above the given height, else the highest one.
	public static bool HaveFriendTargetScores(EProfileLeaderboard board) { return FriendTarget(board, 0) >= 0; }
	/// <summary>
	/// Returns 0 and an empty name when the board has no player entries; HaveFriendTargetScores
	/// checks for that with height 0.
	/// </summary>
	public static int GetFriendTargetScore(EProfileLeaderboard board, int height) { int i = FriendTarget(board, height); return i < 0 ? 0 : Item(board, i).score; }
	public static string GetFriendTargetName(EProfileLeaderboard board, int height) { int i = FriendTarget(board, height); return i < 0 ? string.Empty : Item(board, i).name; }

	/// <summary>
	/// The board is sorted high to low. The first real entry is taken whatever its score, and later
	/// ones replace it only while above height, leaving the lowest entry above height. Example:
	/// real entries 25, 22 and 20 with height 21 give 22; with height 30 they give 25; with no real
	/// entry the result is -1.
	/// </summary>
	static int FriendTarget(EProfileLeaderboard board, int height)
	{
		int found = -1;
		for (int i = 0; i < LEADERBOARD_ENTRIES; i++)
		{
			Entry e = Item(board, i);
			if (e.real && (found < 0 || e.score > height))
				found = i;
		}
		return found;
	}

	// ---- "recently got" notices: set by a new leaderboard entry / achievement, pulse for NOTIFICATION_SECONDS (per session) ----
	static string sessionFolder;
	static bool recentHighScore, recentAchievement;
	static float highScoreTime, achievementTime;

	static void Session()
	{
		// Starts a new session when the data folder differs from the one seen last, including on
		// the first call while sessionFolder is null; the flags then start off and the timers
		// full.
		if (sessionFolder == Application.persistentDataPath)
			return;
		sessionFolder = Application.persistentDataPath;
		recentHighScore = recentAchievement = false;
		highScoreTime = achievementTime = NOTIFICATION_SECONDS;
	}

	/// <summary>
	/// Each accessor calls Session first, so a changed data folder never shows the last profile's
	/// notices.
	/// </summary>
	public static bool RecentlyGotHighScore() { Session(); return recentHighScore; }
	public static bool RecentlyGotAchievement() { Session(); return recentAchievement; }
	public static float GetRecentHighScoreNotificationTime() { Session(); return highScoreTime; }
	public static float GetRecentAchievementNotificationTime() { Session(); return achievementTime; }
	/// <summary>
	/// Resets the timer to full whether got is true or false.
	/// </summary>
	public static void SetRecentlyGotAchievement(bool got) { Session(); recentAchievement = got; achievementTime = NOTIFICATION_SECONDS; }
	public static void ClearRecentlyGotHighScore() { Session(); recentHighScore = false; highScoreTime = NOTIFICATION_SECONDS; }
	public static void ClearRecentlyGotAchievement() { SetRecentlyGotAchievement(false); }

	/// <summary>
	/// Subtracts the frame time, so it counts seconds only when called once a frame. A timer runs
	/// only while its flag is set, is not clamped at zero, and goes back to NOTIFICATION_SECONDS
	/// only through SubmitScore, Set or Clear.
	/// </summary>
	public static void UpdateNotificationTimers()
	{
		Session();
		if (recentHighScore) highScoreTime -= Time.deltaTime;
		if (recentAchievement) achievementTime -= Time.deltaTime;
	}

	// ---- friends: online user ids, with wins, losses and streak (+n won in a row, -n lost in a row) against each ----
	static string[] FriendIDs() { return Str("friends", string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); }
	/// <summary>
	/// IDs are one comma-joined string under "friends"; RemoveEmptyEntries skips the empty piece
	/// left by a leading comma.
	/// </summary>
	public static int GetFriendCount() { return FriendIDs().Length; }
	/// <summary>
	/// Returns -1 for an index outside the list.
	/// </summary>
	public static int GetFriendIDForIndex(int index) { string[] ids = FriendIDs(); return index >= 0 && index < ids.Length ? int.Parse(ids[index], CultureInfo.InvariantCulture) : -1; }
	public static bool HaveFriendID(int id) { return Array.IndexOf(FriendIDs(), id.ToString(CultureInfo.InvariantCulture)) >= 0; }
	/// <summary>
	/// Appends to the joined list; from an empty list this stores ",42", which FriendIDs reads as
	/// one id. Adding an id already present does nothing.
	/// </summary>
	public static void AddFriend(int id) { if (!HaveFriendID(id)) Put("friends", string.Join(",", FriendIDs()) + "," + id.ToString(CultureInfo.InvariantCulture)); }

	/// <summary>
	/// The counts are set to 0, not deleted, so a friend added again starts from zero.
	/// </summary>
	public static void RemoveFriend(int id)
	{
		Put("friends", string.Join(",", Array.FindAll(FriendIDs(), s => s != id.ToString(CultureInfo.InvariantCulture))));
		Put("friendWins" + id, 0);
		Put("friendLosses" + id, 0);
		Put("friendStreak" + id, 0);
	}

	public static int GetRecordedWinsAgainstFriendID(int id) { return Int("friendWins" + id, 0); }
	public static int GetRecordedLossesAgainstFriendID(int id) { return Int("friendLosses" + id, 0); }
	public static int GetRecordedStreakAgainstFriendID(int id) { return Int("friendStreak" + id, 0); }
	/// <summary>
	/// A win after a losing streak restarts at +1, otherwise it adds 1: -3 becomes 1 and 2 becomes
	/// 3. Losses mirror this: 2 becomes -1 and -1 becomes -2.
	/// </summary>
	public static void RecordWinAgainstFriendID(int id) { Put("friendWins" + id, GetRecordedWinsAgainstFriendID(id) + 1); Put("friendStreak" + id, Math.Max(GetRecordedStreakAgainstFriendID(id), 0) + 1); }
	public static void RecordLossAgainstFriendID(int id) { Put("friendLosses" + id, GetRecordedLossesAgainstFriendID(id) + 1); Put("friendStreak" + id, Math.Min(GetRecordedStreakAgainstFriendID(id), 0) - 1); }

	// ---- online identity. Game Center accounts are named "gc_" + alias; the display name drops the prefix ----
	public static string GetOnlineUserName() { return Str("userName", string.Empty); }
	public static void SetOnlineUserName(string name) { Put("userName", name); }
	/// <summary>
	/// "gc_abc" displays as "abc"; the prefix test is case sensitive.
	/// </summary>
	public static string GetOnlineUserName_Display() { string n = GetOnlineUserName(); return n.StartsWith("gc_", StringComparison.Ordinal) ? n.Substring(3) : n; }
	public static string GetOnlineEmail() { return Str("email", string.Empty); }
	public static void SetOnlineEmail(string email) { Put("email", email); }

	// The profile's own key, made once, that the online requests fold into their hash.
	public static string GetSecretKey()
	{
		// Made on the first call as a GUID in "N" form, 32 hex digits without hyphens, then
		// reused. It reaches disk with the next save, and a new data folder makes a new one.
		string key = Str("secretKey", null);
		if (key == null)
			Put("secretKey", key = Guid.NewGuid().ToString("N"));
		return key;
	}

	/// <summary>
	/// Null and "" give false; only the space character counts, so a tab-only string gives false.
	/// </summary>
	public static bool ContainsOnlySpaces(string text) { return !string.IsNullOrEmpty(text) && text.Trim(' ').Length == 0; }

	// Names keep letters, digits, space, '_', '-' and '.'; e-mails lose white space and commas (server replies are comma separated).
	public static string SanitiseOnlineUserName(string name)
	{
		// Trim removes white space at both ends, then every character outside the kept set is
		// dropped: "  a,b!c " becomes "abc". Letters include non-Latin ones, and null gives "".
		StringBuilder sb = new StringBuilder();
		foreach (char c in (name ?? string.Empty).Trim())
			if (char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '-' || c == '.')
				sb.Append(c);
		return sb.ToString();
	}

	public static string SanitiseOnlineEmail(string email)
	{
		// No trim is needed since all white space is dropped: " a b@x,y " becomes "ab@xy"; null
		// gives "".
		StringBuilder sb = new StringBuilder();
		foreach (char c in email ?? string.Empty)
			if (!char.IsWhiteSpace(c) && !char.IsControl(c) && c != ',')
				sb.Append(c);
		return sb.ToString();
	}
}

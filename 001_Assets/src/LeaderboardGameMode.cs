// Game mode a Leaderboard shows.
public enum LeaderboardGameMode { INVALID, CLASSIC, ARCADE }

// Which scores a Leaderboard shows.
public enum LeaderboardType { INVALID, LOCAL, WEEKLY, GLOBAL }

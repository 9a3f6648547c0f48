// Leaderboard screen tab (GUILeaderboadScript.modesArray order).
public enum LeaderboardViewMode { VIEW_ARCADE, VIEW_CLASSIC }

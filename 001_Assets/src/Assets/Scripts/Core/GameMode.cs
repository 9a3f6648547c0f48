// Game mode chosen in the menu (GameOptions.m_gameMode).
public enum GameMode { NONE, CLASSIC, ARCADE, PASS_AND_PLAY, ONLINE_MULTI_PLAYER }

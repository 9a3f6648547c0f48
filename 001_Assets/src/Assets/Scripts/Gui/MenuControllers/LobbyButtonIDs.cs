// Button last pressed in the online lobby; NUMBER_ID (and -1) mean none.
public enum LobbyButtonIDs { BACK, NEWGAME_START, NEWGAME_FRIENDS, NEWGAME_RANDOM, NEWGAME_FACEBOOK, NEWGAME_SEARCH, HISTORY_REPLAY, NUMBER_ID }

// ReplayMove's kinds of replay, chosen from the recorded phase of the move.
public enum EReplayTYPE { FULL, TOPEXT, TOPTRANS, TOPREP, GAMEOVER }

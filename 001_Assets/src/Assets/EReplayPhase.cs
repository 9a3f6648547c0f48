// ReplayMove's steps when replaying the opponent's move.
public enum EReplayPhase { EXTRACT, TRANS, TWEEN, REPLACE, TEND, GAMEOVER, FINISHED }

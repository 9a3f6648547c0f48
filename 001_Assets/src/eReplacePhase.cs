// Replace's steps while the player puts the extracted brick on top.
public enum eReplacePhase { INIT, CAMPANNING, CAMUSER, INTERACT, FLOATING, DRAGGING, OVERHEAD, BLOCKFALL }

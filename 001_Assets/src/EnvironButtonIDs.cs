// Button last pressed on the environment/game options screen.
public enum EnvironButtonIDs { BACK, PLAY, HI_SCORES_TEXT }

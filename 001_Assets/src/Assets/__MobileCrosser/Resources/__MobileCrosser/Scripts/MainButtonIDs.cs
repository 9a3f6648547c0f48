// Button last pressed on the main menu.
public enum MainButtonIDs { CLASSIC, ARCADE, PNP, ONLINE, OPTIONS, HIGHSCORES, QUIT }

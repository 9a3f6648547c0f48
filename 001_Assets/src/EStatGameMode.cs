// Mode StatLog reports a game under; MODE_FE is the menus.
public enum EStatGameMode { MODE_FE, MODE_CLASSIC, MODE_ARCADE, MODE_PNP, MODE_MULTI }

// UIButtonObject's sound ids, in the menu's clip table: a button popping in, a button pressed.
public enum SNDID { SND_FX_BUTTON_PRESS = (int)UISoundEffectsIDs.UI_POP, SND_FX_MENU_BUTTON_PRESS = (int)UISoundEffectsIDs.UI_CLICK }

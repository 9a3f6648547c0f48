// Buttons a MenuControllerScript popup shows.
public enum PopupType { NONE, NOTICE, OKAY, YES_NO, YES_NO_IMGCONFIRM, SELECTION }

// Paper length of a MenuControllerScript popup (1 to 4 middle pieces).
public enum PopupSize { SMALL, MEDIUM, LARGE, EXTRA_LARGE }

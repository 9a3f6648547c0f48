// Touch state of the extract phase (e, Easy.cs).
public enum eInputState { NONE, TOUCH, TAP, DRAG }

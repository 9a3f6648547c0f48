// OSDCamera's photo steps.
public enum CameraPhase { IDLE, TAKE_PICTURE, DO_FLASH, LOAD_PICTURE, INTERFACE }

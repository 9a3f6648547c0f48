// MasterCamera's modes.
public enum ECamModes { GAME, LOOKAT }

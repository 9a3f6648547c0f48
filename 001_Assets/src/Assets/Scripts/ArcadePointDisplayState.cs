// ArcadeScript's floating-points display steps.
public enum ArcadePointDisplayState { Start, Process, End }

// Index into AudioManager.ambientAudioData (2 slots): StartAmbientMusic plays index 1.
public enum AmbientEffectsIDs { NONE = 0, AMBIENT_MUSIC = 1 }

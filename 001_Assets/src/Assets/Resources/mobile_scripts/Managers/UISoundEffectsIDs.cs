// Index into the menu's AudioManager.soundfxAudioData (LoadUIAudio, 5 slots); 0 is no sound (a free channel has id 0).
// UIEnvironmentSelectObject scrolls with raw 3, the menus click with raw 1.
public enum UISoundEffectsIDs { NONE = 0, UI_CLICK = 1, UI_POP = 2, UI_SCROLL = 3, LEVELLED_UP_RANK = 4 }

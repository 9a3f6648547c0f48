// Index into the game's AudioManager.soundfxAudioData (LoadGameAudio, 34 slots); 0 is no sound (a free channel has id 0).
// Numbered by the raw ids the game plays: 1 tap, 2 drag loop, 3+n score (ArcadeScript), 7 good score (OSDGameOver),
// 8 unlock (StatLog), 9+n layer flashes (ArcadeFlash), 13 coins (OSDArcade), 17 brick placed (BrickReplaceScript),
// 18 layer full, 19-22 power-ups, 26 out of time, 27 tick, 28 encouragement, 29-31 speed combos, 33 shutter (OSDCamera).
public enum SoundEffectsIDs
{
	NONE = 0, CLICK = 1, DRAG = 2, REMOVAL_1 = 3, REMOVAL_2 = 4, REMOVAL_2PLUS = 5,
	HIGH_SCORE_1 = 6, HIGH_SCORE_2 = 7, GAINED_ACHIEVEMENT = 8,
	LAYER_COLOURS_MATCHED1 = 9, LAYER_COLOURS_MATCHED2 = 10, LAYER_COLOURS_MATCHED3 = 11, LAYER_COLOURS_MATCHED4 = 12,
	EARNED_COINS = 13, DROP_ON_TOP_OF_TOWER = 14, DROP_ON_HARDWOOD_TABLE = 15, DROP_ON_TILE_TABLE = 16,
	PLACE_ON_TOP_OF_TOWER = 17, COMPLETE_NEW_LAYER = 18,
	POWER_UP_FREE_LAYER_COMBO = 19, POWER_UP_EXTRA_TIME = 20, POWER_UP_EXTRA_REWIND = 21, POWER_UP_COMBO_BONUS = 22,
	TOWER_COLLAPSE_ON_HARDWOOD = 23, TOWER_COLLAPSE_ON_TILE = 24, TOWER_CONSTRUCTION = 25,
	OUT_OF_TIME = 26, TICK_TOCK = 27, SCORE_COMBO = 28, SPEED_COMBO_1 = 29, SPEED_COMBO_2 = 30, SPEED_COMBO_3 = 31,
	CAMERA_SHUTTER = 33
}

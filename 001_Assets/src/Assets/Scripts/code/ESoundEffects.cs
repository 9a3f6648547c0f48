// AchievementPopup's sound ids, in the game's clip table: the achievement jingle (which the unlock also plays as raw 8)
// and the "LevelUp" clip for a new online rank.
public enum ESoundEffects { ACHIEVEMENT = (int)SoundEffectsIDs.GAINED_ACHIEVEMENT, LEVEL_UP = (int)SoundEffectsIDs.SCORE_COMBO }

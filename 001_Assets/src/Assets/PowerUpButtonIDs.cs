// Buttons of the boosts shop (GUIPowerUp). A boost's id indexes GUIPowerUp.buttons (as UIConstants does) and id - 1 is
// its profile power-up slot, the slot ArcadeScript spends (BOOST_USED logs it: wildcard 0, combo 1, time 2, rewind 3).
public enum PowerUpButtonIDs
{
	BACK = UIConstants.POWERUPMENU_ButtonIndex_Back,
	WILDCARD = UIConstants.WILDCARD_ButtonIndex,
	DOUBLE_MULTIPLIER = UIConstants.DOUBLEMULTIPLIER_ButtonIndex,
	EXTRA_TIME = UIConstants.EXTRATIME_ButtonIndex,
	REWIND = UIConstants.REWIND_ButtonIndex,
	PLAY_TEXT = UIConstants.POWERUPMENU_ButtonIndex_PlayButton
}

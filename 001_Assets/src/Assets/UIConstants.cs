// Slots of GUIPowerUp.buttons.
public static class UIConstants
{
	public const int POWERUPMENU_ButtonIndex_Back = 0;
	public const int WILDCARD_ButtonIndex = 1;
	public const int DOUBLEMULTIPLIER_ButtonIndex = 2;
	public const int EXTRATIME_ButtonIndex = 3;
	public const int REWIND_ButtonIndex = 4;
	public const int POWERUPMENU_ButtonIndex_StickerPlay = 5;
	public const int POWERUPMENU_ButtonIndex_PlayButton = 6;
	/// <summary>
	/// One past PlayButton's index 6, the count of slots; StickerPlay at 5 has no PowerUpButtonIDs
	/// member.
	/// </summary>
	public const int BOOSTMENU_BUTTON_N = 7;
}

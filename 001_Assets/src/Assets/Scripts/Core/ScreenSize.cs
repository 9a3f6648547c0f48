// Device screen class (TaskManagerScript.UIScreenSize, Controls.screenSize); the 320x480 screen is GAME_SCREEN_IPHONE.
public enum ScreenSize
{
	GAME_SCREEN_IPHONE, GAME_SCREEN_IPHONE_4, GAME_SCREEN_IPHONE_5, GAME_SCREEN_IPAD, GAME_SCREEN_IPAD3,
	GAME_SCREEN_MAC, GAME_SCREEN_OTHER
}

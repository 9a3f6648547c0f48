// Menu screens (MenuControllerScript.SetUIRequiredScript); Invalid marks an empty slot of TaskManagerScript's stage stack.
public enum UIStage
{
	/// <summary>
	/// Invalid comes first so an unset UIStage defaults to it.
	/// </summary>
	Invalid, Launch, MainMenu, EnvironmentOptions, ArcadePowerUp, CustomiseTower, LeaderBoardOptions, Achievements,
	GameOptions, GameOptions_AccountSetting, MultiPlayerLobby, MultiPlayerRegistration, FriendsList, Idle
}

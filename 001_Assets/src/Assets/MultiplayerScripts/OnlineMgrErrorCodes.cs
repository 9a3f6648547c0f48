using System;

// Error codes of the online manager; the server replies "0,<code>" with these numbers. The manager itself sets
// 0 (none), 1 (no current account to rename), 5 (no reply) and 9 (too many games).
[Serializable]
public enum OnlineMgrErrorCodes
{
	None = 0,
	AccountDoesNotExist = 1,
	AccountAlreadyExists = 2,
	UsernameAlreadyUsed = 3,
	EmailAddressAlreadyUsed = 4,
	ServerError = 5,
	InvalidPassword = 6,
	AppVersionOutdated = 7,
	ServerDownForMaintenance = 8,
	UserMaxNumberGamesReached = 9,
	RandomMatchNotFound = 10,
	CanNotPlayYourself = 11
}

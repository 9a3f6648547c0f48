using System;

// The kinds of notice the online manager keeps for the lobby (PushStackEntry.m_type).
[Serializable]
public enum PushNotificationType
{
	WON_GAME,
	RESIGNED_GAME,
	DECLINE_NOTICE,
	PUSH_NOTIFICATION_NUDGE_OPPONENT,
	REMATCH_REMINDER
}

using System;

// The online manager's state, driven from its Update.
[Serializable]
public enum OnlineMgrState
{
	Offline,
	CheckRandomOpponentAvailable,
	FindRandomOpponent,
	StartNewAgainstUser,
	ResumeGame,
	ResumeTowerLoaded,
	Process,
	CreateGame,
	WaitCreateGameCompleted,
	PostTowerData,
	WaitPostTowerDataCompleted,
	End,
	ResumeWatchGameOver,
	ResumeWatchGameOverDone,
	ResumeWatchGameOverDoneUpdating
}

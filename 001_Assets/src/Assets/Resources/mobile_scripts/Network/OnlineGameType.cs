using System;

// The three game lists of OnlineGamesInformation.m_gamesList, in their index order.
[Serializable]
public enum OnlineGameType
{
	MY_TURN = 0,
	THEIR_TURN = 1,
	PREVIOUS = 2
}

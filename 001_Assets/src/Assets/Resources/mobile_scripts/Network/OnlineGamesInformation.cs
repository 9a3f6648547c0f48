/*
 * Holds the client's view of online games and the current match, with serializable plain-data
 * classes. Games are kept per OnlineGameType in fixed-capacity arrays, with the used count of each
 * list kept in m_numberGames, and the code only looks at slots below that count. AddGameToGames,
 * MoveGameInGames and RemoveGameFromGames edit those arrays in place. Adding resorts a list so the
 * most recently played games come first, and moving puts the game at the front of the target list
 * before taking it out of the source.
 */
using UnityEngine;


/// <summary>
/// One game's record; m_secsSinceLastPlayed is the sort key, and smaller values sort first.
/// </summary>
[System.Serializable]
public class OnlineGame {
	public int m_gameID;
	public int m_playerOneID;
	public int m_playerTwoID;
	public int m_winnerID;	
	public int m_towerHeight;
	public string m_dateCreated;
	public string m_dateLastMove;
	public string m_opponentName;
	public string m_opponentDisplayName;
	public string m_opponentRank;
	public int m_opponentRankValue;
	public int m_opponentWins;
	public int m_opponentLosses;
	
	public bool m_towerCollapsed;
	public bool m_newChallengeGame;
	public bool m_newRandomGame;
	public bool m_userTwoNeedsNotification;
	public int m_secsSinceLastPlayed;
	
}

/// <summary>
/// Wraps an array so that a list of lists can be serialized.
/// </summary>
[System.Serializable]
public class OnlineGameList
{
	public OnlineGame[] m_games;
}

/// <summary>
/// Same shape as the game-list fields of OnlineGamesInformation, one count and one list per game
/// type.
/// </summary>
[System.Serializable]
public class GameUpdateInformation
{
	public int m_totalNumberGames;	
	public int[] m_numberGames;
	public OnlineGameList[] m_gamesList;
}


/// <summary>
/// Counts in m_numberGames are per game type, and m_totalNumberGames is a separate running total.
/// </summary>
[System.Serializable]
public class OnlineGamesInformation {
	

	
	public int 		m_currentOnlineGameID;
	public int		m_gameMoveCount;
	public int 		m_towerHeight;
	public int		m_currentGameOpponentID;
	public float 	m_currentGameWinnerXP;
	public float	m_currentGameLoserXP;
	public float	m_currentGameSuccessfulMoveXP;
	public string 	m_currentGameMessage;
	public float	m_gameRunningTime;
	
	//boolean flags
	public bool m_createNewGame;
	public bool m_resumingGame;
	public bool m_newGameIsRandomGame;
	public bool m_gameEndedByTowerCollapse;
	public bool m_gameCompleted;
	
	public bool m_postingDataCompleted;
	
	public string m_currentGameOpponentEmail;
	public string m_currentGameOpponentName;
	public string m_currentGameOpponentDisplayName;

	public string m_lastGameOpponentName;
	public string m_lastGameOpponentDisplayName;

	
	//information from the server
	public bool		m_successfullyOnline;
	public bool		m_searchingForRandomOpponent;
	public int		m_uniqueUserID;
	public string 	m_userRank;
	public int		m_userRankValue;
	public int		m_userWins;
	public int		m_userLosses;
	public float 	m_userXP;
	public float 	m_userPrevRankXp;
	public float 	m_userNextRankXp;
	
	public int		m_userJustLevelledUp;

	//Game results
	public int 		m_totalNumberGames;
	public int 		[] m_numberGames;
	public OnlineGameList[] m_gamesList;
	
	
	/// <summary>
	/// The opponent names are copied to the last-game fields before being cleared, so that order
	/// must stay; -1 marks no game and no opponent.
	/// </summary>
	public virtual void  ClearCurrentGameInformation (){
		m_currentOnlineGameID = -1;
		m_gameMoveCount = 0;
		m_towerHeight = 0;
		m_currentGameOpponentID	= -1;
		m_currentGameWinnerXP = 0;
		m_currentGameLoserXP = 0;
		m_currentGameSuccessfulMoveXP = 0;
		m_gameRunningTime = 0;
		m_createNewGame = false;
		m_resumingGame = false;
		m_newGameIsRandomGame = false;
		m_gameEndedByTowerCollapse = false;
		m_gameCompleted = false;
		m_postingDataCompleted = false;
		
		m_lastGameOpponentName = m_currentGameOpponentName;
		m_lastGameOpponentDisplayName = m_currentGameOpponentDisplayName;
		
		m_currentGameOpponentEmail = string.Empty;
		m_currentGameOpponentName = string.Empty;
		m_currentGameOpponentDisplayName = string.Empty;
		m_currentGameMessage = null;
	
	}
	
	

	/// <summary>
	/// Exchange sort, ascending, over the first numberGames entries only. For seconds [30, 5, 12],
	/// the first pass swaps to [5, 30, 12] and the second to [5, 12, 30]. Equal keys are not
	/// swapped.
	/// </summary>
	private void SortGamesByTimeLastPlayed(OnlineGame[] gamesTable, int numberGames)
	{
		OnlineGame tmpGame = null;
		for (int i = 0; i < (numberGames-1); i++) {		
			for (int j = i; j < numberGames; j++ ) 
			{
				if (gamesTable[i].m_secsSinceLastPlayed > gamesTable[j].m_secsSinceLastPlayed) {
				     tmpGame = gamesTable[i];
					 gamesTable[i] = gamesTable[j];
				     gamesTable[j] = tmpGame;
				}
			}		
		}
	}
	
	/// <summary>
	/// When the list is full, the count drops by one, so the new game overwrites the last slot,
	/// which after the previous sort holds the least recently played game. The total then ends up
	/// unchanged. The new game gets 0 seconds and moves to the front during the sort.
	/// </summary>
	public virtual void AddGameToGames (OnlineGameType gameType, int gameID, int opponentID, 
		string opponentName, string opponentDisplayName, string opponentEmail, 
		bool towerCollapsed, int towerHeight, int winnerID, bool newRandom)
	{
		// when the list is full, the oldest game (last after sorting) is replaced
		if (m_numberGames[(int)gameType] >= m_gamesList[(int)gameType].m_games.Length) {
			m_numberGames[(int)gameType]--;
			m_totalNumberGames--;
		}
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]] = new OnlineGame();
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_gameID = gameID;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_playerOneID = m_uniqueUserID;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_playerTwoID = opponentID;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_winnerID = winnerID;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_towerHeight = towerHeight;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_dateCreated = string.Empty;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_dateLastMove = string.Empty;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_opponentName = opponentName;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_opponentDisplayName = opponentDisplayName;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_towerCollapsed = towerCollapsed;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_newChallengeGame = false;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_newRandomGame = true;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_userTwoNeedsNotification = false;
		m_gamesList[(int)gameType].m_games[m_numberGames[(int)gameType]].m_secsSinceLastPlayed = 0;
		m_numberGames[(int)gameType] = m_numberGames[(int)gameType] + 1;
		m_totalNumberGames++;

		SortGamesByTimeLastPlayed(m_gamesList[(int)gameType].m_games, m_numberGames[(int)gameType]);
	}
	
	/// <summary>
	/// Does nothing when gameID is not in the source list.
	/// </summary>
	public virtual void MoveGameInGames(OnlineGameType dstGameType, OnlineGameType srcGameType, int gameID, int updatedTowerHeight)
	{
		int i, j;
		
		for (i = 0; i < m_numberGames[(int)srcGameType]; i++)
		{
			if (m_gamesList[(int)srcGameType].m_games[i].m_gameID == gameID) {
				break;
			}
		}
		
		if (i < m_numberGames[(int)srcGameType])
		{
			// Shifts the whole destination array right by one, dropping its last element, so slot
			// 0 can take the game.
			for (j = m_gamesList[(int)dstGameType].m_games.Length - 1; j > 0; j--) 
			{
				m_gamesList[(int)dstGameType].m_games[j] = m_gamesList[(int)dstGameType].m_games[j-1];
			}
			// The same object now sits in both lists until RemoveGameFromGames runs, so the edits
			// below also show in the source entry.
			m_gamesList[(int)dstGameType].m_games[0] = m_gamesList[(int)srcGameType].m_games[i];
			if (dstGameType != OnlineGameType.PREVIOUS)
				m_gamesList[(int)dstGameType].m_games[0].m_towerHeight = updatedTowerHeight;
			
			// make sure this item doesn't get sorted any old where!
			m_gamesList[(int)dstGameType].m_games[0].m_secsSinceLastPlayed = 0;
				
			// The count stops at the array length because the shift above already dropped the last
			// game.
			m_numberGames[(int)dstGameType]++;
			if (m_numberGames[(int)dstGameType] > m_gamesList[(int)dstGameType].m_games.Length)
				m_numberGames[(int)dstGameType] = m_gamesList[(int)dstGameType].m_games.Length;

			RemoveGameFromGames(srcGameType, gameID);
		}
	}
	
	/// <summary>
	/// Removes the first match by shifting the later entries left; the last used slot is left as it
	/// was but falls outside the reduced count.
	/// </summary>
	public virtual void RemoveGameFromGames(OnlineGameType gameType, int gameID)
	{
		int i,j;
		
		for (i = 0; i < m_numberGames[(int)gameType]; i++)
		{
			if (m_gamesList[(int)gameType].m_games[i].m_gameID == gameID) {
				break;
			}
		}
		
		if (i < m_numberGames[(int)gameType])
		{
			for (j = i; j < (m_numberGames[(int)gameType]-1); j++)
			{
				m_gamesList[(int)gameType].m_games[j] = m_gamesList[(int)gameType].m_games[j+1];
			}
			m_numberGames[(int)gameType]--;
			
		}
	}
}

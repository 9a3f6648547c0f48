/// <summary>
/// Tracks a classic game's player count, kept between 2 and MAXIMUM_NUMBER_PLAYERS, together with a
/// name for every slot. The constructor fills all slots with default names and then adds two
/// players.
/// </summary>
[System.Serializable]
public class ClassicModeInformation
{	
	public static int MAXIMUM_NUMBER_PLAYERS = 4;

	public int m_numberPlayers	= 0;
	public string[] m_playerNames;
	
	public ClassicModeInformation()
	{
		m_numberPlayers 		= 0;
		m_playerNames 			= new string[MAXIMUM_NUMBER_PLAYERS];
		for ( int i = 0; i < MAXIMUM_NUMBER_PLAYERS; ++i )
		{	
			m_playerNames[i] = "Player " + (i+1);
		}
		
		AddPlayer();
		AddPlayer();		
	}
	
	public virtual int GetNumberPlayers()
	{
		return m_numberPlayers;
	}

	public virtual string GetPlayerName(int index)
	{
		return m_playerNames[index];
	}
		
	public virtual void SetPlayerName( int index, string name)
	{
		m_playerNames[index] = name;
	}

	public virtual void Initialise()
	{
		
	}

	public virtual void AddPlayer()
	{
		if ( m_numberPlayers < MAXIMUM_NUMBER_PLAYERS ) 
 		{
		 	// Adding a player resets that slot to its default name, overwriting any name set while
		 	// it was unused. RemovePlayer leaves the name in the array.
		 	m_playerNames[ m_numberPlayers ]  = "Player " + ( m_numberPlayers + 1 ); 		
 			++m_numberPlayers;
 		}
	}
	
	public virtual void RemovePlayer()
	{
		if ( m_numberPlayers > 2 ) 
 		{
 			--m_numberPlayers;
 		}
	}
}

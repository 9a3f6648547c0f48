/*
 * Plain serializable data holder for a game's mode, players and environment index.
 */
using System;

[Serializable]
public class GameOptions
{
    public GameMode m_gameMode;
    public int m_numberPlayers;
    public String[] m_playerNames;
    public string[] m_playerDisplayNames;
	public int environmentIndex;
}

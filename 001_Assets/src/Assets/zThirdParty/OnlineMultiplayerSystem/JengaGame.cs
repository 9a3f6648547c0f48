using UnityEngine;

// Holds the game mode, the number of players and whose turn it is.
[System.Serializable]
public class JengaGame : MonoBehaviour {
	
	/* following for future expansion */
	// Type of game: normal, Jengo, Reno, etc.
	public int mode;

	// Number of players/human-controled opponents.
	public int players;
	// Player for current turn.
	public int playerTurn;

	public virtual void  setupGame (int setMode ,int numPlayers){
	
		mode = setMode;
		players = numPlayers;
	}
	
	public virtual void  startGame (){
		playerTurn = 0;
	}
	
	public virtual void  nextTurn (){
	
		playerTurn++;
		if (playerTurn >= players) playerTurn = 0;
	}
	
	public virtual void  Main (){}
}

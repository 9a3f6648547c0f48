/*
 * Tracks pass-and-play turns for up to four players. PNP_StartGame activates the first N slots,
 * and PNP_NextTurn cycles to the next active player. PNP_PlayerFail_Continue eliminates the
 * current player and records finishing places in the task manager.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PassNPlay : MonoBehaviour
{
	[System.NonSerialized]
	public static TaskManagerScript taskMgr;
	
	public int playerCount = 0;
	
	public bool[] playersActive;
	
	public int playerTurn = 0;
	
	public void Awake()
	{
		GameObject go = null;
		
		go = GameObject.Find("ApplicationController");
		
		if(go) taskMgr = go.GetComponent<TaskManagerScript>();
	}
	
	public void PNP_StartGame(int players)
	{
		playerCount = players;
		
		// Fixed at four slots, so a player count above 4 throws in the loop below.
		playersActive = new bool[4];
		
		int i;
		for(i = 0; i < playerCount; i++) playersActive[i] = true;
		
		playerTurn = 0;
	}
	
	public void PNP_NextTurn()
	{
		if(PNP_GetPlayerActiveCount() == 0) return;
		
		playerTurn++;
		
		if(playerTurn >= playerCount) playerTurn -= playerCount;
		
		// This loop ends because the early return guarantees at least one active player. Example:
		// with 3 players, turn 2 and player 0 out, the turn goes 2 to 0 to 1.
		while(playersActive[playerTurn] == false) {
			playerTurn++;
			if(playerTurn >= playerCount) playerTurn -= playerCount;
		}
	}
	
	public bool PNP_PlayerFail_Continue()
	{
		int pCount;
		
		playersActive[playerTurn] = false;
		
		pCount = PNP_GetPlayerActiveCount();
		// Places fill from the back: with 4 players the first one eliminated lands at index 3, and
		// the survivor at index 0.
		taskMgr.playerPlacesPNP[pCount] = playerTurn;
		
		if(pCount <= 1) {
			taskMgr.playerPlacesPNP[0] = PNP_GetWinner();
			return false;
		}
		
		return true;
	}
	
	public int PNP_GetWinner()
	{
		int i;
		
		for(i = 0; i < playerCount; i++)
			if(playersActive[i]) return i;
			
		return -1;
	}
	
	public int PNP_GetPlayerActiveCount()
	{
		int i;
		int ret;
		
		ret = 0;
		
		for(i = 0; i < playerCount; i++)
			if(playersActive[i]) ret++;
			
		return ret;
	}
	
	public void PNP_Message()
	{
		GUI.Box(new Rect(0, 100, taskMgr.UIWidth, taskMgr.UIButtonHeight*2), "PLAYER " + (playerTurn + 1) + " " + taskMgr.GetPlayerDisplayName(playerTurn) + "\n TAP TO CONTINUE!");
	}
}

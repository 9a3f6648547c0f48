/*
 * A UIObject whose transition, update, cleanup and draw methods all have empty bodies, so it keeps
 * no state and draws nothing.
 */
using UnityEngine;

//*****************************************************
// Name : ui_side_blocks.cs
//*****************************************************
[System.Serializable]
public class UISideBlocks : UIObject
{
	// Constructor
	public UISideBlocks()
	{	
	}
	
	public virtual void SetTransistionOut()
	{	
	}

	public virtual void SetTransistionIn()
	{
	}

	// Update..	
	public override void Update( UIInputData uiInput )
	{
	}
	
	// Let's cleanup...	
	public virtual void OnDestroy()
	{
	}

	// Draw function is now used
	public override void Draw( int uiSmallWindowWidth, UIStage currentUIStage )
	{
	}
}

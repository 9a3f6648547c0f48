/*
 * Moves its object through a list of positions read from a slash-separated parameter string.
 * CommitParameters parses the mode, an optional random start and the position triples, keeping the
 * object's current position as entry 0. Update then advances to the next entry, wrapping round,
 * each time a fixed delay, a random delay or the end of an animation triggers it.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[System.Serializable]
public class ModelPositioner : SceneModifier {
	[System.Serializable]
	private enum EReposType {AFTERTIME = 0 , AFTERRANDOMTIME, ONANIMATIONSTOP};
	
	private float fMinReposDelay;
	private float fMaxReposDelay;
	private float fReposDelay;	
	private EReposType eType = EReposType.AFTERTIME;
	private bool bWasPlaying;
	
	private Vector3[] vReposPositions;
	private int iReposIndex;
	private int iReposCount;
	
	/// <summary>
	/// In both timed modes a delay that reaches zero triggers a move and is reloaded;
	/// AFTERRANDOMTIME begins with a delay of 0, so its first Update already moves. With three
	/// entries the index runs 1, 2, 0, 1.
	/// </summary>
	public override void Update()
	{
		bool bRepos = false;
		
		if(eType == EReposType.AFTERTIME)
		{
			if(fReposDelay > 0)
			   fReposDelay -= Time.deltaTime;
			if(fReposDelay <= 0)
			{
				fReposDelay = fMaxReposDelay;
				bRepos = true;
			}
		}
		else if(eType == EReposType.AFTERRANDOMTIME)
		{
			if(fReposDelay > 0)
			   fReposDelay -= Time.deltaTime;
			if(fReposDelay <= 0)
			{
				fReposDelay = UnityEngine.Random.Range(fMinReposDelay, fMaxReposDelay);
				bRepos = true;
			}
		}
		else if(eType == EReposType.ONANIMATIONSTOP)
		{
			// Triggers once, on the first frame after a playing animation stops.
			if(!animation.isPlaying && bWasPlaying) bRepos = true;
			
			bWasPlaying = animation.isPlaying;
		}
		
		if(bRepos)
		{
			iReposIndex++;
			if(iReposIndex >= iReposCount) iReposIndex = 0;	
			this.transform.position = vReposPositions[iReposIndex];
		}
	}
	
	public override bool DestroyAfterAdd()
	{
		return false;
	}
	
	public override void CommitParameters()
	{
		string[] tParameters = null;
		int iIndex = 0, i, iPos;
		bool bRandom = false;
		
		// Example: "AfterTime/x/2/1/0/0/3/0/0" has 9 fields, a 2-second delay and iIndex 3, so (9
		// - 3) / 3 = 2 triples plus the start make three entries, and the text in field 1 turns on
		// a random start.
		tParameters = GetParameters().Split('/');
		fReposDelay = 0;
		if(tParameters[0] == "AfterTime")
		{
			eType = EReposType.AFTERTIME;
			if(tParameters[1] != "") bRandom = true;
			fMaxReposDelay = UnityBuiltins.parseFloat(tParameters[2]);
			fReposDelay = fMaxReposDelay;
			iIndex = 3;
		}
		else if(tParameters[0] == "AfterRandomTime")
		{
			eType = EReposType.AFTERRANDOMTIME;
			if(tParameters[1] != "") bRandom = true;
			fMinReposDelay = UnityBuiltins.parseFloat(tParameters[2]);
			fMaxReposDelay = UnityBuiltins.parseFloat(tParameters[3]);
			iIndex = 4;
		}
		else if(tParameters[0] == "OnAnimationStop")
		{
			eType = EReposType.ONANIMATIONSTOP;
			if(tParameters[1] != "") bRandom = true;
			iIndex = 2;
		}
		
		// Integer division drops leftover fields that do not form a whole triple; the added one is
		// the start position.
		iReposCount = (tParameters.Length - iIndex) / 3;
		iReposCount++;
		
		vReposPositions = new Vector3[iReposCount];	
		vReposPositions[0] = this.transform.position;
		iPos = 1;
		
		for(i = iIndex; i < tParameters.Length; i+=3)
		{
			vReposPositions[iPos].x = UnityBuiltins.parseFloat(tParameters[i + 0]);
			vReposPositions[iPos].y = UnityBuiltins.parseFloat(tParameters[i + 1]);
			vReposPositions[iPos].z = UnityBuiltins.parseFloat(tParameters[i + 2]);
			iPos++;
		}
		
		// The integer Range excludes its upper bound, so any of the entries, including the start,
		// can be picked.
		if(bRandom) this.transform.position = vReposPositions[UnityEngine.Random.Range(0, iReposCount)];
	}
	
	public override void Finalise()
	{
	}
}

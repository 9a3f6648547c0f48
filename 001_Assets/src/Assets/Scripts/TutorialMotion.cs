/*
 * Stores a chain of timed motion segments laid end to end. SetMotion fills one segment, starting
 * it where the previous one ended. Lookups by time find the segment that contains the time and
 * return a position, a speed modifier or a highlight flag for it.
 */
using UnityEngine;

[System.Serializable]
public class TutorialMotion 
{
	public int iCount;
	public Vector2[] vStartPos;
	public Vector2[] vEndPos;
	
	public float[] fStartTime;
	public float[] fEndTime;
	public float fTotalTime;
	
	public bool[] bShowTouchHighlight;
	public bool[] bSmoothTime;
	
	/// <summary>
	/// When the count is 0 or less, the arrays stay null.
	/// </summary>
	public TutorialMotion( int iMotionCount )
	{
		iCount = iMotionCount;
		
		if ( iMotionCount > 0 )
		{
			vStartPos = new Vector2[iMotionCount];
			vEndPos = new Vector2[iMotionCount];
			
			fStartTime = new float[iMotionCount];
			fEndTime = new float[iMotionCount];

			bShowTouchHighlight = new bool[iMotionCount];
			bSmoothTime = new bool[iMotionCount];
		}
	}
	
	/// <summary>
	/// Segments must be set in index order, because a segment's start reads the previous end. For
	/// example, lengths 1 and 2 give [0,1] and [1,3], and fTotalTime becomes 3.
	/// </summary>
	public virtual void SetMotion( int iIndex, Vector2 _vStartPos, Vector2 _vEndPos, float _fLength, bool _bShowTouchHighlight, bool _bSmoothTime )
	{
		vStartPos[iIndex] = _vStartPos;
		vEndPos[iIndex] = _vEndPos;
		
		if ( iIndex == 0 )
			fStartTime[iIndex] = 0;
		else 
			fStartTime[iIndex] = fEndTime[iIndex-1];
		
		fEndTime[iIndex] = fStartTime[iIndex] + _fLength;
		
		fTotalTime = fEndTime[iIndex];
		
		bShowTouchHighlight[iIndex] = _bShowTouchHighlight;
		bSmoothTime[iIndex] = _bSmoothTime;
	} 
	
	/// <summary>
	/// Returns the first segment whose closed range holds the time, so a shared boundary such as 1
	/// belongs to the earlier segment. Times outside every range fall back to segment 0.
	/// </summary>
	int IndexFromTime( float fTime )
	{
		for( int i = 0; i < iCount; i++ )
		{
			if( fTime >= fStartTime[i] && fTime <= fEndTime[i] )
				return i;
		}
		return 0;
	}
	
	public virtual float GetModifierForTime( float fTime )
	{
		int index = IndexFromTime( fTime );
		
		float fLocalTime = ( fTime - fStartTime[index] ) / ( fEndTime[index] - fStartTime[index] );
		
		const float up_interp_time = .1f;
		const float down_interp_time = .4f;
		
		float retVal = 1.0f;
		// A smoothed segment ramps up from 0 to 1 over its first 10% and down to 0 over its last
		// 40%, and the result is floored at 0.1. For example, local 0.05 gives 0.5, and local 0.8
		// gives 1 - (0.8 - 0.6) / 0.4 = 0.5.
		if ( bSmoothTime[index] )
		{
			if ( fLocalTime <= up_interp_time )
			{
				retVal = fLocalTime/up_interp_time;
			}
			else if ( fLocalTime >= 1.0f - down_interp_time )
			{
				retVal = 1.0f - (fLocalTime - (1.0f - down_interp_time))/down_interp_time;
			}
			else
			{
				retVal = 1.0f;
			}
		}
		else
		{
			retVal = 1.0f;
		}
		
		return Mathf.Max(retVal, 0.1f);
	}
	
	public virtual Vector2 GetPositionForTime( float fTime )
	{
		int index = IndexFromTime( fTime );
		
		float fLocalTime = ( fTime - fStartTime[index] ) / ( fEndTime[index] - fStartTime[index] );
		
		Vector2 retPos = new Vector2();
		
		// Identical endpoints return the start position directly instead of interpolating.
		if ( vStartPos[index] == vEndPos[index] )
		{
			retPos = vStartPos[index];
		}
		else
		{
			retPos.x = vStartPos[index].x + (vEndPos[index].x - vStartPos[index].x)*fLocalTime;
			retPos.y = vStartPos[index].y + (vEndPos[index].y - vStartPos[index].y)*fLocalTime;
		}
		
		return retPos;
		
	}
	
	public virtual bool GetShowHighlightForTime( float fTime )
	{
		int index = IndexFromTime( fTime );
		
		return bShowTouchHighlight[index];
	}
}

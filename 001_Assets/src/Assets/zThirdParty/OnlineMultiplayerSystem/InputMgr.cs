using UnityEngine;

[System.Serializable]
public class InputMgr : MonoBehaviour {

	// Number of iPhone touches
	[System.NonSerialized]
	public static int MAXTOUCH = 2;

	// Whether the platform we are in is windows or not
	[System.NonSerialized]
	public static bool IS_PC;

	public int touchCount;                          // touch count
	
	// Touch positions
	public Vector3[] inpTouchedStart;
	public Vector3[] inpTouchedPrev;
	public Vector3[] inpTouchedPos;
	public Vector3[] inpTouchedMove;
	public Vector3[] inpTouchedDelta;
	public int[] inpMapping;
	
	public bool[] touchUsed;
	public int inpTouchesOn;
	public int inpTouchesDown;
	public int inpTouchesUp;
	
	// Use this for initialization
	public virtual void Start () {
		touchUsed = new bool[InputMgr.MAXTOUCH];				// Touch starts
		inpTouchedPrev = new Vector3[InputMgr.MAXTOUCH];        // Touch started
		inpTouchedPos = new Vector3[InputMgr.MAXTOUCH];         // Touch position
		inpTouchedMove = new Vector3[InputMgr.MAXTOUCH];        // Touch distance from starting position
		inpTouchedDelta = new Vector3[InputMgr.MAXTOUCH];       // Touch distance from previous position
		inpTouchedStart = new Vector3[InputMgr.MAXTOUCH];       // Touch position at the beginning so we can identify if the touch was moved or not
		inpMapping = new int[InputMgr.MAXTOUCH];       			// Touch mapping, this block can store any value set by users
		
		IS_PC = false;
		
		ClearTouches();
	}


	public virtual void ClearTouches()
	{
		for(int i = 0; i < InputMgr.MAXTOUCH; i++)
			touchUsed[i] = false;               
		touchCount = 0;                        
		inpTouchesDown = 0;
		inpTouchesUp = 0;
		inpTouchesOn = 0;
	}
	
	
	public virtual int InpMgr_GetTouchCount()
	{
		return touchCount;
	}
	
	public virtual Vector3 InpMgr_GetTouchPos(int i)
	{
		return inpTouchedPos[i];
	}
	public virtual Vector3 InpMgr_GetTouchMove(int i)
	{
		return inpTouchedMove[i];
	}
	
	public virtual Vector3 InpMgr_GetTouchDelta(int i)
	{
		return inpTouchedDelta[i];
	}
	
	public virtual bool InpMgr_GetTouch(int i)
	{
		i = 1 << i;
		return (inpTouchesOn & i) == i;
	}
	
	
	public virtual bool InpMgr_GetTouchPressed(int i)
	{
		i = 1 << i;
		return (inpTouchesDown & i) == i;
	}
	
	public virtual bool InpMgr_GetTouchReleased(int i)
	{
		i = 1 << i;
		return (inpTouchesUp & i) == i;
	}
	
	public virtual void InpMgr_TouchClearPressedReleased(int i)
	{
		inpTouchesUp &= ~(1 << i);
		inpTouchesDown &= ~(1 << i);
	}

	public virtual int InpMgr_GetFreeTouch()                               // Get free touch 
	{
		for(int i = 0; i < InputMgr.MAXTOUCH; i++) {
			if (!touchUsed[i]) return i;
		}
		return -1;
	}
	
	public virtual int InpMgr_GetNextUsed(int iLast)                        // Get next used
	{
		for(int i = iLast+1; i < InputMgr.MAXTOUCH; i++) {
			if (touchUsed[i]) return i;
		}
		return -1;
	}
	
	public virtual int GetNearestUsed(Vector3 pos)                     // Find near touch - for built-in editor
	{
		float nearestDist;
		int nearestTouch;
		nearestDist = 100000000;
		nearestTouch = -1;
		for(int i = 0; i < InputMgr.MAXTOUCH; i++)
		if (touchUsed[i]) {
			float dist = (pos - inpTouchedPos[i]).sqrMagnitude;
			if (dist < nearestDist) {
				nearestTouch = i;
				nearestDist = dist;
			}
		}
		return nearestTouch;
	}

	public virtual void  InpMgr_Update ()
	{
	
		int t;
		int thisTouch;
		int lastTouchesOn = inpTouchesOn;
		
		inpTouchesOn = 0;
		
		// Mouse emulator
		if(IS_PC == true)
		{
			// If mouse clicks
			if (Input.GetMouseButtonDown(0) || Input.GetKeyDown("space"))        // New touch
			{
				inpTouchedMove[0] = inpTouchedDelta[0] = new Vector3(0f,0f,0f);
				inpTouchedPrev[0] = Input.mousePosition;                            // Touch prev
				inpTouchedPos[0] = inpTouchedStart[0] = inpTouchedPrev[0];          // Touch position & Touch start position
				touchUsed[0] = true;                                                // How many touches has been used, for multitouch
				inpTouchesOn = 1;                                                   // How many touches have been started
				touchCount = 1;                                                     // Sum of touches
			}
			else if (Input.GetMouseButtonUp(0) || Input.GetKeyUp("space"))     // Touch up
			{
				inpTouchedPrev[0] = inpTouchedPos[0];                               // Touch prev & position
				inpTouchedPos[0] = Input.mousePosition;
				inpTouchedDelta[0] = inpTouchedPos[0] - inpTouchedPrev[0];          // Touch Distance Moved from prev
				inpTouchedMove[0] = inpTouchedPos[0] - inpTouchedStart[0];          // Move touch distance from start position
				touchUsed[0] = false;                                              // This touch is no longer used
				inpTouchesOn = 0;                                                   // Number of touches we started
				touchCount = 0;                                                     // Sum of touches
			}
			else if (Input.GetMouseButton(0) || Input.GetKey("space"))
			{
				inpTouchedPrev[0] = inpTouchedPos[0];
				inpTouchedPos[0] = Input.mousePosition;
				inpTouchedDelta[0] = inpTouchedPos[0] - inpTouchedPrev[0];
				inpTouchedMove[0] = inpTouchedPos[0] - inpTouchedStart[0];
				inpTouchesOn = 1;
				touchCount = 1;
			}else
			{
				inpTouchedDelta[0] = new Vector3(0f,0f,0f);
				inpTouchedPrev[0] = inpTouchedPos[0];
				inpTouchedMove[0] = inpTouchedPos[0] - inpTouchedStart[0];
				inpTouchesOn = 0;
			}
		}
		else	// For real devices
		{
			thisTouch = -1;
			int numTouches = Input.touchCount;
			if (numTouches > InputMgr.MAXTOUCH) numTouches = InputMgr.MAXTOUCH;
			touchCount = numTouches;
			
			for(t = 0; t < numTouches; t++)
			{
				Touch touch = Input.GetTouch(t);
				
				if (touch.phase == TouchPhase.Canceled)
				{
					ClearTouches();
					return;
				}
				
				if (touch.phase == TouchPhase.Began)
				{
					thisTouch = InpMgr_GetFreeTouch();
					if ( thisTouch == -1 )
					{
						// No free touches!
						ClearTouches();
						return;
					}
					touchUsed[thisTouch] = true;
					inpTouchedMove[thisTouch] = inpTouchedDelta[thisTouch] = new Vector3(0.0f,0.0f,0.0f);
					inpTouchesOn += (1 << thisTouch);
					inpTouchedStart[thisTouch] = touch.position;
					inpTouchedPrev[thisTouch] = touch.position;
					inpTouchedPos[thisTouch] = inpTouchedPrev[thisTouch];
				}
				else
				if (touch.phase == TouchPhase.Moved)
				{
					thisTouch = GetNearestUsed(touch.position);
					if (thisTouch == -1)
					{
						ClearTouches();
						return;
					}
					inpTouchedPrev[thisTouch] = inpTouchedPos[thisTouch];
					inpTouchedPos[thisTouch] = touch.position;
					inpTouchedDelta[thisTouch] = inpTouchedPos[thisTouch] - inpTouchedPrev[thisTouch];
					inpTouchedMove[thisTouch] = inpTouchedPos[thisTouch] - inpTouchedStart[thisTouch];
					inpTouchesOn += (1 << thisTouch);
				}
				else
				if (touch.phase == TouchPhase.Ended)
				{
					thisTouch = GetNearestUsed(touch.position);
					if (thisTouch == -1)
					{
						ClearTouches();
						return;
					}
					inpTouchedPrev[thisTouch] = inpTouchedPos[thisTouch];
					touchUsed[thisTouch] = false;
					touchCount--;
				}
				else
				if (touch.phase == TouchPhase.Stationary)
				{
					thisTouch = GetNearestUsed(touch.position);
					if (thisTouch == -1)
					{
						ClearTouches();
						return;
					}
					inpTouchedPrev[thisTouch] = inpTouchedPos[thisTouch];
					inpTouchedPos[thisTouch] = touch.position;
					inpTouchedDelta[thisTouch] = inpTouchedPos[thisTouch] - inpTouchedPrev[thisTouch];
					inpTouchedMove[thisTouch] = inpTouchedPos[thisTouch] - inpTouchedStart[thisTouch];
					inpTouchesOn += (1 << thisTouch);
				} else
				{
					// Unknown touch type, we cannot handle this
					ClearTouches();
					return;
				}
			} // end of for
		} // end if touch event
			
		// Combine new/quit together
		inpTouchesDown = inpTouchesOn & ~lastTouchesOn;
		inpTouchesUp = ~inpTouchesOn & lastTouchesOn;
	}
	
	public virtual void DebugLogInput()
	{
		
	}
	
	public virtual void  Main ()
	{
	}
}

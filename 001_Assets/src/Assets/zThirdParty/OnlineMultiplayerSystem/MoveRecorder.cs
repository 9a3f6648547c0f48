using UnityEngine;

[System.Serializable]
public class TMoveData {
	public int phase;				// extract, replace
	public int brickID;				// brick ID (extract only)
	public Vector3	extractPosition;		// position of brick when extracted (needed for replace)
	public Quaternion extractRotation;		// orientation of brick when extracted (needed for replace)

	public TMoveData()
	{
	}
}

[System.Serializable]
public class MoveRecorder : MonoBehaviour {
	// Cache for all data of towers at different phases: extract and collapse
	// Have two sets of views for all phases except replace/end
	[System.NonSerialized]
	public static TowerStateCache towerStateCache;

	// Information on current move during single turn
	[System.NonSerialized]
	public static TMoveData currentMove;
	
	public static void Init()
	{
		if (currentMove == null) currentMove = new TMoveData();
		
		// Get tower state cache
		towerStateCache = (TowerStateCache) GameObject.Find("GameControlObj").GetComponent(typeof(TowerStateCache));	
	}
	
	public static void SetStarted()
	{
		currentMove.phase = (int)(GamePhases.iSTART);
	}

	// Called when user has selected a brick.
	// Brickid is 0 for first brick, up to n-1 for last of n bricks.
	public static void SetBrick(int brickID)
	{
		if (brickID >= 0 && brickID < 54)
			currentMove.brickID = brickID;
	}
				
	// Called after brick has been extracted and moved to its new position.
	public static void SetExtracted(BrickData brick)
	{
		currentMove.phase = (int)(GamePhases.iEXTRACT);
		currentMove.brickID = brick.id;
		currentMove.extractPosition = brick.obj.transform.position;
		currentMove.extractRotation = brick.obj.transform.rotation;
	}
	
	public static void SetReplaced()
	{
		currentMove.phase = (int)(GamePhases.iREPLACE);
	}
	
	// Called when brick has been extracted and tower is toppling:
	// Call this routine at begining of toppling once.
	public static void SetTopple(GamePhases phase)
	{
		// Store view ID after opponent has replaced the brick
		towerStateCache.StoreTowerStateID(1);
	}
	
	public static void SetGamePhase(GamePhases phase)
	{
		if(currentMove.phase != (int)GamePhases.iGAMEOVER)
			currentMove.phase = (int)(phase);
	}
	
	public static void SaveMove(string name)
	{		
		string path = null;
		string filenameRaw = null;
		filenameRaw = ProfileManager.GetPersistentPath();
		
		path = filenameRaw + name;
		IOUtil.IOU_OpenFile(path, EIOUMode.WRITE);
		
		IOUtil.IOU_WriteInt(currentMove.phase);
		IOUtil.IOU_WriteInt(currentMove.brickID);
		IOUtil.IOU_WriteFloat(currentMove.extractPosition.x);
		IOUtil.IOU_WriteFloat(currentMove.extractPosition.y);
		IOUtil.IOU_WriteFloat(currentMove.extractPosition.z);
		IOUtil.IOU_WriteFloat(currentMove.extractRotation.x);
		IOUtil.IOU_WriteFloat(currentMove.extractRotation.y);
		IOUtil.IOU_WriteFloat(currentMove.extractRotation.z);
		IOUtil.IOU_WriteFloat(currentMove.extractRotation.w);
	
		// Store only two views so far, view of replace and view for mid phases of toppling, e.g. iEXTRACT or iREPLACE
		towerStateCache.WriteTowerState(1);
		towerStateCache.WriteTowerState(0);
		IOUtil.IOU_CloseFile();
	}
	
	
	public static void LoadMove(string name)
	{
		string path = null;
		string filenameRaw = null;
		filenameRaw = ProfileManager.GetPersistentPath();
		
		path = filenameRaw + name;
		IOUtil.IOU_OpenFile(path, EIOUMode.READ);
		
		currentMove.phase = IOUtil.IOU_ReadInt();
		currentMove.brickID = IOUtil.IOU_ReadInt();
		currentMove.extractPosition.x	= IOUtil.IOU_ReadFloat();
		currentMove.extractPosition.y	= IOUtil.IOU_ReadFloat();
		currentMove.extractPosition.z	= IOUtil.IOU_ReadFloat();
		currentMove.extractRotation.x	= IOUtil.IOU_ReadFloat();
		currentMove.extractRotation.y	= IOUtil.IOU_ReadFloat();
		currentMove.extractRotation.z	= IOUtil.IOU_ReadFloat();
		currentMove.extractRotation.w	= IOUtil.IOU_ReadFloat();
		
		towerStateCache.ReadTowerState(1);
		towerStateCache.ReadTowerState(0);
		
		IOUtil.IOU_CloseFile();
	}
	
	public virtual void  Main ()
	{
	}
}

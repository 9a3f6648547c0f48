/*
 * Runs the short ready phase before a round. Awake finds the managers and builds a hidden "ready"
 * image. Sstart resets the tower and camera, refills the bricks and, when resuming, restores a
 * cached tower state. Process is then called repeatedly and starts the game. Process uses the
 * GameFlow reference that Sstart sets, so Sstart must run before it.
 */
using UnityEngine;

[System.Serializable]
public class Intro : MonoBehaviour {
	
	private TaskManagerScript taskMgrScript;
	private OnlineMultiplayerManagerScript onlineMgrScript;
	
	private GameFlow gameFlow;
	private TowerSetUp towerSetUp;
	private BrickSelect brickSelect;
	private DragRigidbody dragRigidbody;				// Component to drag the brick
	
	private MasterCamera camMaster;
	private TowerStateCache towerStateCache;
	
	private int resetTimer;
	
	// UI
	private Texture2D readyTex;
	private int OSDLayer;
	private OSD_ImageElement readyEle;
	
	private bool resumeOnline;
	
	// Use this for initialization
	public virtual void Awake () {
		
		// Get objects
		taskMgrScript = (TaskManagerScript) GameObject.Find("ApplicationController").GetComponent(typeof(TaskManagerScript));
		onlineMgrScript = (OnlineMultiplayerManagerScript) GameObject.Find("ApplicationController").GetComponent(typeof(OnlineMultiplayerManagerScript));
		
		this.OSDLayer = 9;
		
		OSDElements osdElements = (OSDElements) GameObject.Find("OSDCamera").GetComponent(typeof(OSDElements));		// OSD Elements
		towerStateCache = (TowerStateCache) this.GetComponent(typeof(TowerStateCache));
		
		// UI
		readyTex = TextureUtil.LoadTexture("ready");
		readyEle = OSDMeshUtils.CreateImage(readyTex, this.OSDLayer, TaskManagerScript.uiScaleFactor);
		int posX;
		posX = 0;
		// Off Mac screens X is 160 - width/4, e.g. 96 for a 256-pixel texture; on Mac screens the
		// OSD supplies a centred X instead.
		if(taskMgrScript.UIScreenSize != ScreenSize.GAME_SCREEN_MAC)
			posX = 160-readyTex.width/4;
		else
			posX = (int) osdElements.OSD_GetMacCenteredPosX(readyTex.width);
		readyEle.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(posX, 240, 5));
		// Kept hidden until Sstart decides whether to show it.
		readyEle.go.active = false;
	}
	
	public virtual void Sstart (bool resume) {
		resumeOnline = resume;
		
		gameFlow = (GameFlow) GetComponent(typeof(GameFlow));
		towerSetUp = (TowerSetUp) GetComponent(typeof(TowerSetUp));
				
		// Get main camera
		camMaster = (MasterCamera) Camera.main.GetComponent(typeof(MasterCamera));

		// Reset tower
		towerSetUp.ResetTower();
		
		// Set camera position
		camMaster.camDestDistance = 11;
		camMaster.camDestFocalPoint = Vector3.zero;
		camMaster.camDestFocalPoint.y = 6;
		camMaster.camDestPitch = 20;
		camMaster.camDestHeading = 225;
				
		camMaster.Cam_WarpToTarget();
		
		// The ready image shows for offline games and for online games with no moves yet; an
		// online game already in progress skips it, just as Process then starts that game at once.
		if(!taskMgrScript.GetGameModeOnlineMultiplayer() || onlineMgrScript.userOnlineGames.m_gameMoveCount == 0)
			this.readyEle.go.active = true;
		else
			this.readyEle.go.active = false;
	
		resetTimer = 0;
		// Refills the reset tower to bricksMax bricks one at a time; this runs before the optional
		// restore below.
		while(towerSetUp.BrickGetCount() < towerSetUp.bricksMax)
			towerSetUp.BrickAdd();
		
		// restore tower state when called
		if(resumeOnline == true)
			towerStateCache.RestoreTowerStateID(0);
	}
	
	public virtual void  Process ()
	{		
		// Counts Process calls, not seconds: Sstart zeroes it, so the game starts on the 31st
		// call.
		resetTimer++;
		Environment.Shadow_Reset();
			
		// Once timer expires, start game automatically
		// An online game that already has moves starts at once
		if(resetTimer > 30 || (taskMgrScript.GetGameModeOnlineMultiplayer()  && onlineMgrScript.userOnlineGames.m_gameMoveCount > 0 ) )
		{
			gameFlow.Jenga_GameStart();
			this.readyEle.go.active = false;
			// Once started, the image is hidden, the component disabled and the counter cleared
			// for the next Sstart.
			this.enabled = false;
			resetTimer = 0;
		}
	}
		
	
	public virtual void  Main ()
	{
	}
}

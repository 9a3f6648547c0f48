/*
 * Runs a seven-stage on-screen tutorial as a state machine. SetCurrentStage swaps in the phrase
 * image for each stage and creates the pointer and highlight elements the first time they are
 * needed. Update advances the timers and moves the pointer along the stage's TutorialMotion. In
 * stage 2 it steers the camera toward an empty brick, and in later stages it advances when StatLog
 * reports player events. Elements are always created inactive and only Update switches them on,
 * from the stage flags and bShow, so Show and Hide just gate visibility. After the final block
 * selection, TurnOff destroys every element and then the component itself.
 */
using System;
using UnityEngine;

[System.Serializable]
public class OSDTutorial : MonoBehaviour
{
	public TaskManagerScript taskMgrScript;
	public TowerSetUp towerSetUpScript;
	
	public GameFlow gameFlow;
	public InputMgr inpMgr;
	public GameTimer gameTimer;
	public MasterCamera camMaster;
	
	[System.NonSerialized]
	public static Camera OSDCam;
	[System.NonSerialized]
	public static int OSDLayer = 9;
	
	[System.NonSerialized]
	public static OSDElements OSDEle;
	public OSD_Mesh mesh;
	
	/// <summary>
	/// Set in Awake: 32 for the two iPad screen sizes, 0 for every other size.
	/// </summary>
	public float fScreenXPosShiftFactor;
	
	/// <summary>
	/// 0 means idle or finished; stages 1 to 6 are handled by Update and SetCurrentStage.
	/// </summary>
	public int iCurrentTutorialStage;
	
	public Texture2D pCurrentTutorialPhraseImage;
	public OSD_ImageElement pCurrentTutorialPhraseElement;
	
	public Texture2D pTutorialPointerImage;
	public OSD_ImageElement pTutorialPointerElement;
	/// <summary>
	/// Time elapsed within the current stage's pointer motion; it wraps to 0 at the motion's total
	/// time and is reset on every stage change.
	/// </summary>
	public float fTutorialPointerFrameTimer;
	
	public Texture2D pTutorialHighlightImage;
	public OSD_ImageElement pTutorialPointerHighlightElement;
	
	/// <summary>
	/// Indexed by stage number; only stages 3 to 5 have motions, and those are exactly the stages
	/// where Update shows the pointer, so the null entries are never read.
	/// </summary>
	public TutorialMotion[] pTutorialMotions;
	
	public bool bShow;
	
	/// <summary>
	/// Seconds spent in the current stage, counted only while the game phase allows the tutorial;
	/// stage 1 moves on after 3.
	/// </summary>
	public float fStageTimer;
	
#region INIT
	public void Awake()
	{
		// Controllers are found by scene object name; if one is missing, Find returns null and the
		// GetComponent call throws.
		taskMgrScript = GameObject.Find("ApplicationController").GetComponent<TaskManagerScript>();
		
		gameFlow = GameObject.Find("GameControlObj").GetComponent<GameFlow>();
		inpMgr = GameObject.Find("GameControlObj").GetComponent<InputMgr>();
		gameTimer = GameObject.Find("GameControlObj").GetComponent<GameTimer>();
		towerSetUpScript = GameObject.Find("GameControlObj").GetComponent<TowerSetUp>();
		
		camMaster = Camera.main.GetComponent<MasterCamera>();
		
		OSDEle = GameObject.Find("OSDCamera").GetComponent<OSDElements>();
		
		if(taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD || taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3) fScreenXPosShiftFactor = 32.0f;
		else if(taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC) fScreenXPosShiftFactor = 0.0f;
		else fScreenXPosShiftFactor = 0.0f;
		
		bShow = false;
		
		iCurrentTutorialStage = 0;
		
		// Stages 3 and 5 share one shape at different heights: hold for 0.6 s, slide by (-50, +50)
		// over 0.4 s, a 0.25 s segment, then a 1 s hold. Stage 4 holds, then slides y from 160 to
		// 117.
		pTutorialMotions = new TutorialMotion[7];
		pTutorialMotions[0] = null;
		pTutorialMotions[1] = null;
		pTutorialMotions[2] = null;
		pTutorialMotions[3] = new TutorialMotion(4);
		pTutorialMotions[4] = new TutorialMotion(4);
		pTutorialMotions[5] = new TutorialMotion(4);
		pTutorialMotions[6] = null;
		
		pTutorialMotions[3].SetMotion(0, new Vector2(220.0f, 110.0f), new Vector2(220.0f, 110.0f), 0.6f, false, false);
		pTutorialMotions[3].SetMotion(1, new Vector2(220.0f, 110.0f), new Vector2(170.0f, 160.0f), 0.4f, false, true);
		pTutorialMotions[3].SetMotion(2, new Vector2(170.0f, 160.0f), new Vector2(170.0f, 160.0f), 0.25f, true, false);
		pTutorialMotions[3].SetMotion(3, new Vector2(170.0f, 160.0f), new Vector2(170.0f, 160.0f), 1.0f, false, false);
		
		pTutorialMotions[4].SetMotion(0, new Vector2(170.0f, 160.0f), new Vector2(170.0f, 160.0f), 0.5f, false, true);
		pTutorialMotions[4].SetMotion(1, new Vector2(170.0f, 160.0f), new Vector2(170.0f, 160.0f), 0.2f, true, false);
		pTutorialMotions[4].SetMotion(2, new Vector2(170.0f, 160.0f), new Vector2(170.0f, 117.0f), 0.6f, true, true);
		pTutorialMotions[4].SetMotion(3, new Vector2(170.0f, 117.0f), new Vector2(170.0f, 117.0f), 1.0f, false, false);
		
		pTutorialMotions[5].SetMotion(0, new Vector2(220.0f, 287.0f), new Vector2(220.0f, 287.0f), 0.6f, false, false);
		pTutorialMotions[5].SetMotion(1, new Vector2(220.0f, 287.0f), new Vector2(170.0f, 337.0f), 0.4f, false, true);
		pTutorialMotions[5].SetMotion(2, new Vector2(170.0f, 337.0f), new Vector2(170.0f, 337.0f), 0.25f, true, false);
		pTutorialMotions[5].SetMotion(3, new Vector2(170.0f, 337.0f), new Vector2(170.0f, 337.0f), 1.0f, false, false);
		
	}
#endregion
	
	public void Update ()
	{
		bool allowPointerShow;
		bool allowOSD;
		bool allowHighlight = false;
		bool didTimer;
		
		// While the game is paused, or in a result, intro, message, topple, transition or
		// game-over phase, all tutorial graphics are hidden and the stage timer stops; the stage
		// logic below still runs.
		if(OSDManager.pauseOSD.enabled || gameFlow.GetGamePhase() == GamePhases.iCHECKGAMERESULT || gameFlow.GetGamePhase() == GamePhases.iDISPLAYGAMERESULT || gameFlow.GetGamePhase() == GamePhases.iINTRO || gameFlow.GetGamePhase() == GamePhases.iMESSAGE || gameFlow.GetGamePhase() == GamePhases.iTOPPLE || gameFlow.GetGamePhase() == GamePhases.iTRANSITION || gameFlow.GetGamePhase() == GamePhases.iGAMEOVER) {
			allowPointerShow = false;
			allowOSD = false;
			didTimer = false;
		}
		else {
			
			// Stages 0 and 2 show nothing, 1 and 6 show only the phrase, and 3 to 5 show both the
			// phrase and the pointer.
			if(iCurrentTutorialStage == 0 || iCurrentTutorialStage == 2)
			{
				allowPointerShow = false;
				allowOSD = false;
			}
			else if(iCurrentTutorialStage == 1 || iCurrentTutorialStage == 6)
			{
				allowPointerShow = false;
				allowOSD = true;
			}
			else {
				allowPointerShow = true;
				allowOSD = true;
			}
			
			didTimer = true;
		}
		
		if(bShow == true)
		{
			// Tutorial Pointer and vaious graphic effects
			if(allowPointerShow == true) {
				Vector2 pos;
				
				// The frame time is capped at 0.05 s, so a hitch moves the animation by at most
				// 0.05 s times the motion's speed modifier at the current time.
				fTutorialPointerFrameTimer += Mathf.Min(taskMgrScript.RealTimerDelta(), 0.05f) * pTutorialMotions[iCurrentTutorialStage].GetModifierForTime(fTutorialPointerFrameTimer);
				// Clamping first puts the last frame exactly on the motion's end position before
				// the timer wraps to 0 below.
				if(fTutorialPointerFrameTimer >= pTutorialMotions[iCurrentTutorialStage].fTotalTime) fTutorialPointerFrameTimer = pTutorialMotions[iCurrentTutorialStage].fTotalTime;
				
				pos = pTutorialMotions[iCurrentTutorialStage].GetPositionForTime(fTutorialPointerFrameTimer);
				
				pTutorialPointerElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(pos.x, pos.y, 5));
				
				if(fTutorialPointerFrameTimer >= pTutorialMotions[iCurrentTutorialStage].fTotalTime) fTutorialPointerFrameTimer = 0;
				
				// The highlight is sampled after the wrap, so on the wrap frame it reflects time
				// 0.
				allowHighlight = pTutorialMotions[iCurrentTutorialStage].GetShowHighlightForTime(fTutorialPointerFrameTimer);
				// The highlight is drawn at an offset of (-8, +56) from the pointer, in the same
				// coordinates.
				if(allowHighlight == true)
				pTutorialPointerHighlightElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(pos.x-8, pos.y+56, 5));
			}
		}
		
		// Capped the same way as the pointer timer, so a long frame adds at most 0.05 s.
		if(didTimer == true) fStageTimer += Mathf.Min(taskMgrScript.RealTimerDelta(), 0.05f);
		
		// do stage logic!
		if(iCurrentTutorialStage == 0)
		{
		}
		else if(iCurrentTutorialStage == 1) {
			if(fStageTimer >= 3.0f) SetCurrentStage(2);
		}
		else if(iCurrentTutorialStage == 2) {
			// Try and position the camera to the center area of an empty brick!
			
			if(bShow == true)
			{
				Transform mid;
				float midQuat;
				
				Vector3 relVec;
				
				bool foundEmpty = false;
				
				float midX;
				
				BrickData brickData = null;
				
				int i;
				
				// Bricks 9 to 53 are scanned in index order, first for an empty edge brick and
				// then for an empty non-edge brick; the first match wins. This runs only while the
				// tutorial is shown, so a hidden tutorial stays in stage 2.
				for(i = 9; i < 54; i++) {
					brickData = towerSetUpScript.BrickGetFromIndex(i);
					
					if(brickData.load == 0 && brickData.edge == 1) {
						foundEmpty = true;
						break;
					}
				}
				
				if(foundEmpty == false) {
					for(i = 9; i < 54; i++) {
						brickData = towerSetUpScript.BrickGetFromIndex(i);
						
						if(brickData.load == 0 && brickData.edge == 0) {
							foundEmpty = true;
							break;
						}
					}
				}
				if(foundEmpty == true) {
					mid = brickData.obj.transform;
					
					midX = 0.0f;
					relVec = new Vector3(midX, mid.position.y, 0.0f);
					relVec = mid.InverseTransformPoint(relVec);
					
					midQuat = mid.rotation.eulerAngles.y;
					
					camMaster.camDestPitch = 20.0f;
					
					// For a non-edge brick the heading follows row parity (even gives 180, odd
					// gives 270), and the camera aims half a unit below the brick.
					if(brickData.edge == 0) {
						if((brickData.row & 1) == 0) {
							camMaster.camDestHeading = 180.0f;
						}
						else {
							camMaster.camDestHeading = 270.0f;
						}
						
						camMaster.camDestPosition.y = mid.position.y-0.5f;
					}
					else {
						
						// For an edge brick the heading comes from the dominant horizontal axis of
						// the brick's position. For example, a brick at x=2, z=0.5 has |x|>|z| and
						// x>0, so the heading is 270.
						if(Mathf.Abs(mid.position.x) > Mathf.Abs(mid.position.z)) {
							if(mid.position.x > 0) {
								camMaster.camDestHeading = 270.0f;
							}
							else {
								camMaster.camDestHeading = 90.0f;
							}
						}
						else if(mid.position.z > 0) {
							camMaster.camDestHeading = 180.0f;
						}
						else {
							camMaster.camDestHeading = 0.0f;
						}
						
						camMaster.camDestPosition.y = mid.position.y;
					}
					
					// important!!
					camMaster.camDestFocalPoint = mid.position;
					
					// Stage 3 starts only once the camera reports it has reached its target; if no
					// empty brick was found, the camera is left alone and the tutorial moves on at
					// once.
					if(camMaster.Cam_IsAtTarget()) SetCurrentStage(3);
				}
				else SetCurrentStage(3);
			}
		}
		else if(iCurrentTutorialStage == 3) {
			// Stages 3 to 6 advance only on events that StatLog reports for this frame.
			if(StatLog.StatOccurredOnFrame(EStatItem.BLOCK_SELECTED,true))
				SetCurrentStage(4);
		}
		else if(iCurrentTutorialStage == 4) {
			// Removing a block moves on to stage 5; deselecting instead sends the player back to
			// stage 3 to pick again.
			if(StatLog.StatOccurredOnFrame(EStatItem.CENTER_BLOCK_REMOVED,true) || StatLog.StatOccurredOnFrame(EStatItem.EDGE_BLOCK_REMOVED,true))
				SetCurrentStage(5);
			else if(StatLog.StatOccurredOnFrame(EStatItem.BLOCK_DESELECTED,true))
				SetCurrentStage(3);
		}
		else if(iCurrentTutorialStage == 5) {
			if(StatLog.StatOccurredOnFrame(EStatItem.PLACED_BLOCK, true))
				SetCurrentStage(6);
		}
		else if(iCurrentTutorialStage == 6) {
			if(StatLog.StatOccurredOnFrame(EStatItem.BLOCK_SELECTED,true)) {
				// Switching to stage 0 first destroys the phrase element and loads nothing new;
				// completion is saved only when the app is not the demo.
				SetCurrentStage(0);
				if(!SysInfoLibPlugin.SI_AppIsDemo()) {
					ProfileManager.SetCompletedTutorial(true);
				}
				Hide();
				// TurnOff nulls all the elements, so the visibility lines below still run this
				// frame but skip them through their null checks.
				TurnOff();
			}
		}
		
		// Visibility is recomputed every frame from the stage flags and bShow; this is the only
		// place the elements are switched on.
		if(pCurrentTutorialPhraseElement != null) pCurrentTutorialPhraseElement.go.active = (allowOSD && bShow);
		if(pTutorialPointerElement != null) pTutorialPointerElement.go.active = (allowPointerShow && bShow);
		if(pTutorialPointerHighlightElement != null) pTutorialPointerHighlightElement.go.active = (allowHighlight && bShow);
	}
	
	/// <summary>
	/// Switching to the current stage does nothing. A change resets both timers and destroys the
	/// old phrase element. For any nonzero stage it also creates the shared pointer and highlight
	/// elements once. Stages 1 and 3 to 6 then load their phrase image and place it at an x from
	/// OSD_GetMacCenteredPosX, based on the image width, and a fixed y of 210, 240, 240, 420 or
	/// 190.
	/// </summary>
	public void SetCurrentStage(int iStage)
	{
		if(iCurrentTutorialStage != iStage) {
			iCurrentTutorialStage = iStage;
			
			fTutorialPointerFrameTimer = 0.0f;
			fStageTimer = 0.0f;
			
			if(pCurrentTutorialPhraseImage) pCurrentTutorialPhraseImage = null;
			if(pCurrentTutorialPhraseElement != null) {
				Destroy(pCurrentTutorialPhraseElement.go);
				pCurrentTutorialPhraseElement = null;
			}
			
			if(iCurrentTutorialStage != 0) {
				if(!pTutorialPointerImage) pTutorialPointerImage = TextureUtil.LoadTexture ("TDD_Point");
				if(!pTutorialHighlightImage) pTutorialHighlightImage = TextureUtil.LoadTexture ("TDD_Highlight");
				
				if(pTutorialPointerHighlightElement == null) {
					pTutorialPointerHighlightElement = OSDMeshUtils.CreateImage(pTutorialHighlightImage, OSDLayer, TaskManagerScript.uiScaleFactor);
					pTutorialPointerHighlightElement.go.active = false;
				}
				
				if(pTutorialPointerElement == null) {
					pTutorialPointerElement = OSDMeshUtils.CreateImage(pTutorialPointerImage, OSDLayer, TaskManagerScript.uiScaleFactor);
					pTutorialPointerElement.go.active = false;
				}
			}
			
			// Stages 0 and 2 have no phrase.
			if(iCurrentTutorialStage == 0) return;
			else if(iCurrentTutorialStage == 1) {
				pCurrentTutorialPhraseImage = TextureUtil.LoadTexture ("TDD_Phrase_01");
				pCurrentTutorialPhraseElement = OSDMeshUtils.CreateImage(pCurrentTutorialPhraseImage, OSDLayer, TaskManagerScript.uiScaleFactor);
				
				pCurrentTutorialPhraseElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(OSDEle.OSD_GetMacCenteredPosX(pCurrentTutorialPhraseImage.width), 210, 5));
				pCurrentTutorialPhraseElement.go.active = false;
			}
			else if(iCurrentTutorialStage == 2) return;
			else if(iCurrentTutorialStage == 3) {
				pCurrentTutorialPhraseImage = TextureUtil.LoadTexture ("TDD_Phrase_02");
				pCurrentTutorialPhraseElement = OSDMeshUtils.CreateImage(pCurrentTutorialPhraseImage, OSDLayer, TaskManagerScript.uiScaleFactor);
				
				pCurrentTutorialPhraseElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(OSDEle.OSD_GetMacCenteredPosX(pCurrentTutorialPhraseImage.width), 240, 5));
				pCurrentTutorialPhraseElement.go.active = false;
			}
			else if(iCurrentTutorialStage == 4) {
				pCurrentTutorialPhraseImage = TextureUtil.LoadTexture ("TDD_Phrase_03");
				pCurrentTutorialPhraseElement = OSDMeshUtils.CreateImage(pCurrentTutorialPhraseImage, OSDLayer, TaskManagerScript.uiScaleFactor);
				
				pCurrentTutorialPhraseElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(OSDEle.OSD_GetMacCenteredPosX(pCurrentTutorialPhraseImage.width), 240, 5));
				pCurrentTutorialPhraseElement.go.active = false;
			}
			else if(iCurrentTutorialStage == 5) {
				pCurrentTutorialPhraseImage = TextureUtil.LoadTexture ("TDD_Phrase_04");
				pCurrentTutorialPhraseElement = OSDMeshUtils.CreateImage(pCurrentTutorialPhraseImage, OSDLayer, TaskManagerScript.uiScaleFactor);
				
				pCurrentTutorialPhraseElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(OSDEle.OSD_GetMacCenteredPosX(pCurrentTutorialPhraseImage.width), 420, 5));
				pCurrentTutorialPhraseElement.go.active = false;
			}
			else if(iCurrentTutorialStage == 6) {
				pCurrentTutorialPhraseImage = TextureUtil.LoadTexture ("TDD_Phrase_05");
				pCurrentTutorialPhraseElement = OSDMeshUtils.CreateImage(pCurrentTutorialPhraseImage, OSDLayer, TaskManagerScript.uiScaleFactor);
				
				pCurrentTutorialPhraseElement.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(OSDEle.OSD_GetMacCenteredPosX(pCurrentTutorialPhraseImage.width), 190, 5));
				pCurrentTutorialPhraseElement.go.active = false;
			}
		}
	}
	
	/// <summary>
	/// Disables Update, destroys the game objects of all three elements, and drops the textures and
	/// motions before removing the component. Setting enabled to false keeps Update from running
	/// again on the now-null pTutorialMotions.
	/// </summary>
	public void TurnOff()
	{
		enabled = false;
		
		if(pCurrentTutorialPhraseImage) pCurrentTutorialPhraseImage = null;
		if(pCurrentTutorialPhraseElement != null) {
			Destroy(pCurrentTutorialPhraseElement.go);
			pCurrentTutorialPhraseElement = null;
		}
		if(pTutorialPointerImage) pTutorialPointerImage = null;
		if(pTutorialHighlightImage) pTutorialHighlightImage = null;
		
		if(pTutorialPointerElement != null) {
			Destroy(pTutorialPointerElement.go);
			pTutorialPointerElement = null;
		}
		if(pTutorialPointerHighlightElement != null) {
			Destroy(pTutorialPointerHighlightElement.go);
			pTutorialPointerHighlightElement = null;
		}
		
		pTutorialMotions[0] = null;
		pTutorialMotions[1] = null;
		pTutorialMotions[2] = null;
		pTutorialMotions[3] = null;
		pTutorialMotions[4] = null;
		pTutorialMotions[5] = null;
		pTutorialMotions[6] = null;
		
		pTutorialMotions = null;
		
		Destroy(this);
	}
	
	public void Hide()
	{
		bShow = false;
	}
	
	public void Show()
	{
		bShow = true;
	}
	
	/// <summary>
	/// The stage is forced to 0 so that the next call is a real change and builds stage 1's phrase.
	/// </summary>
	public void Start ()
	{
		iCurrentTutorialStage = 0;
		SetCurrentStage(1);
	}
}

/*
 * Replays one recorded move (MoveRecorder.currentMove) as a scripted animation. The tower is reset
 * to cached state 0 and physics is switched off, then the moved brick and the others are tweened
 * between cached tower states and the recorded extract pose. ReplayStart picks a phase sequence
 * from the recorded game phase. Each call to cs advances the current phase through ReplayUpdate,
 * which moves to the next entry of replayPhaseOrder when a phase method returns true. All state is
 * static and shared, so Init must run before ReplayStart, and time is a single tick counter that
 * some phases reset and others leave running.
 */
using UnityEngine;

public class ReplayMove : MonoBehaviour {

	public static GameFlow gameFlow;
	public static ExtractPhase extract;
	public static TowerStateCache towerStateCache;
	public static TowerSetUp towerSetUp;
	public static Approx approx;
	public static BrickSelect brickSelect;
	public static GameTimer gameTimer;
	public static MasterCamera camMaster;
	public static InputMgr inpMgr;

	/// <summary>
	/// Current step of the replay. FINISHED has no handler in ReplayUpdate, so once it is reached
	/// it stays, and cs runs its hand-back block.
	/// </summary>
	public static EReplayPhase phase;
	public static int phaseIndex;
	/// <summary>
	/// Tick counter shared by the phase methods and incremented once per call. ExtractPhase and
	/// TendPhase leave it running into the next phase; the others reset it to 0 when they finish.
	/// </summary>
	public static int time;
	public static Vector3 brickPositionTemp;
	public static Quaternion brickRotationTemp;
	public static EReplayTYPE type;

	
	/// <summary>
	/// Each sequence ends in FINISHED, which keeps NextPhase from indexing past the end, because no
	/// phase method runs once FINISHED is current.
	/// </summary>
	public static EReplayPhase[] fullReplayOrder =  {EReplayPhase.EXTRACT,EReplayPhase.TRANS,EReplayPhase.TWEEN,EReplayPhase.REPLACE,EReplayPhase.FINISHED};
	public static EReplayPhase[] topExtReplayOrder =  {EReplayPhase.TEND,EReplayPhase.FINISHED};
	public static EReplayPhase[] topTransReplayOrder =  {EReplayPhase.TEND,EReplayPhase.FINISHED};
	public static EReplayPhase[] topRepReplayOrder =  {EReplayPhase.EXTRACT,EReplayPhase.TRANS,EReplayPhase.TWEEN,EReplayPhase.REPLACE,EReplayPhase.FINISHED};
	public static EReplayPhase[] gameOverReplayOrder =  {EReplayPhase.EXTRACT,EReplayPhase.TWEEN,EReplayPhase.GAMEOVER,EReplayPhase.FINISHED};
	
	public static EReplayPhase[] replayPhaseOrder;
	
	/// <summary>
	/// Caches the components used by the phase methods, from the GameControlObj object and the main
	/// camera. It must run before any other method here.
	/// </summary>
	public static void Init()
	{
		
		gameFlow	= (GameFlow)GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow));
		extract		= (ExtractPhase)GameObject.Find("GameControlObj").GetComponent(typeof(ExtractPhase));
		
		towerStateCache	= (TowerStateCache)GameObject.Find("GameControlObj").GetComponent(typeof(TowerStateCache));
		towerSetUp	= 	(TowerSetUp)GameObject.Find("GameControlObj").GetComponent(typeof(TowerSetUp));
		brickSelect	= 	(BrickSelect)GameObject.Find("GameControlObj").GetComponent(typeof(BrickSelect));
		approx	= 		(Approx)GameObject.Find("GameControlObj").GetComponent(typeof(Approx));
		gameTimer	= 	(GameTimer)GameObject.Find("GameControlObj").GetComponent(typeof(GameTimer));
		camMaster	= 	(MasterCamera)Camera.main.GetComponent(typeof(MasterCamera));
		inpMgr = (InputMgr)GameObject.Find("GameControlObj").GetComponent(typeof(InputMgr));
		
	}

	
	public static void ReplayStart()
	{
		time = 0;
		// The game timer stays paused for the whole replay and is started again by cs once
		// FINISHED is reached.
		gameTimer.Pause();
		

		approx.SuperApprox_RevertAll();	
		// Puts the bricks back at cached state 0, the start of the move, and freezes physics so
		// that only the code below moves bricks.
		towerStateCache.RestoreTowerStateID(0);
		approx.AllPhysicsOff();		
		
		brickSelect.BrickSelect_SetSelected(towerSetUp.newBricks[MoveRecorder.currentMove.brickID]);
		brickSelect.SetSelectedFace(1);
		brickSelect.BrickSelect_SetCamera2();
		
		phaseIndex = 0;
		type = EReplayTYPE.FULL;
		// Recorded phases other than the four tested keep FULL. The tests compare against distinct
		// values, so at most one of them matches.
		if (MoveRecorder.currentMove.phase == (int)GamePhases.i6_PULLOUT)
			type = EReplayTYPE.TOPEXT;
		if (MoveRecorder.currentMove.phase == (int)GamePhases.i7_TRANS)
			type = EReplayTYPE.TOPTRANS;
		if (MoveRecorder.currentMove.phase == (int)GamePhases.i8_REPLACE)
			type = EReplayTYPE.TOPREP;
		if (MoveRecorder.currentMove.phase == (int)GamePhases.iGYRO_GAMEOVER)
			type = EReplayTYPE.GAMEOVER;

		// Starting at -1 lets the NextPhase call below land on index 0, the first phase of the
		// chosen order.
		phaseIndex = -1;
		if (type == EReplayTYPE.FULL)
			replayPhaseOrder = fullReplayOrder;
		else if (type == EReplayTYPE.TOPEXT)
			replayPhaseOrder = topExtReplayOrder;
		else if (type == EReplayTYPE.TOPTRANS)
			replayPhaseOrder = topTransReplayOrder;
		else if (type == EReplayTYPE.TOPREP)
			replayPhaseOrder = topRepReplayOrder;
		else if (type == EReplayTYPE.GAMEOVER)
			replayPhaseOrder = gameOverReplayOrder;

		ReplayMove.NextPhase();
	}
	
	public static void NextPhase()
	{
		phaseIndex++;
		phase = replayPhaseOrder[phaseIndex];
	}
	
	
	/// <summary>
	/// Moves the brick one sixteenth of the remaining way to the target on each call, so it eases
	/// in without reaching the target exactly. After 16 calls, about 36% of the starting distance
	/// remains.
	/// </summary>
	public static  void BrickAnimate(BrickData brick, Vector3 dest, Quaternion rot)
	{
		brick.obj.transform.position = (brick.obj.transform.position*(1-0.0625f) + dest*(0.0625f));
		brick.obj.transform.rotation = Quaternion.Slerp(brick.obj.transform.rotation, rot, 0.0625f);
	}
	
	
	/// <summary>
	/// Places the brick at the fraction interp between two fixed poses, so the result depends only
	/// on interp and not on where the brick was.
	/// </summary>
	public static  void BrickAnimate(BrickData brick, Vector3 orig, Quaternion origRot, Vector3 dest, Quaternion destRot, float interp)
	{
		brick.obj.transform.position = Vector3.Lerp(orig, dest, interp);
		brick.obj.transform.rotation = Quaternion.Slerp(origRot, destRot, interp);
	}
	
	public static  bool ExtractPhase()
	{
		int brickID;
		brickID = MoveRecorder.currentMove.brickID;
		
		// Ticks 0 to 60 hold the brick still. Ticks 61 to 120 slide it from its state-0 pose to
		// the recorded extract pose; for example, time 90 gives interp 0.5.
		if (time > 60)
		{
			float interp;
			interp = (time- 60)/60f;
			if (interp > 1) interp = 1;
			
			BrickAnimate(
				towerSetUp.newBricks[brickID], 
				towerStateCache.towerMain[0].brickCache[brickID].position, 
				towerStateCache.towerMain[0].brickCache[brickID].rotation, 
				MoveRecorder.currentMove.extractPosition, 
				MoveRecorder.currentMove.extractRotation, 
				interp); 
			
			// Heading of the vector from the extract position to the world origin in the x-z
			// plane, converted from radians to degrees. For example, an extract position at x 0, z
			// -5 gives 0 degrees.
			camMaster.camDestHeading = Mathf.Atan2(-MoveRecorder.currentMove.extractPosition.x , -MoveRecorder.currentMove.extractPosition.z);
			camMaster.camDestHeading = camMaster.camDestHeading *57.2957795f;
		}
		
		time ++;
		
		// Returns true on the call that takes time to 121. Time is not reset here, so TransPhase
		// starts counting from that value.
		return (time > 120);
	}
	
	public static  bool TransPhase()
	{
		int brickID;
		brickID = MoveRecorder.currentMove.brickID;
		time ++;
		
		// Coming from ExtractPhase, time enters at 121, so this returns true on the tenth call,
		// when time reaches 131.
		if (time > 130)
		{
			time = 0;
			towerSetUp.newBricks[brickID].obj.transform.position = towerStateCache.towerMain[1].brickCache[brickID].position;

			float floatingBrickInterpHeight;
			Vector3 temp;

			floatingBrickInterpHeight = towerSetUp.newBricks[brickID].obj.transform.position.y + 2;
			temp = towerSetUp.newBricks[brickID].obj.transform.position;
			temp.y = floatingBrickInterpHeight;
			towerSetUp.newBricks[brickID].obj.transform.position = temp;

			towerSetUp.newBricks[brickID].obj.transform.rotation = towerStateCache.towerMain[1].brickCache[brickID].rotation;
			
			// The brick ends at its cached state-1 x, z and rotation, raised to a y of (height +
			// 2) * 0.58. For example, height 18 puts it at y 11.6.
			floatingBrickInterpHeight = (towerSetUp.height + 2)*0.58f;
			temp = towerSetUp.newBricks[brickID].obj.transform.position;
			temp.y = floatingBrickInterpHeight;
			towerSetUp.newBricks[brickID].obj.transform.position = temp;
			
			return true;
		}
		
		return false;

	}
	
	public static  bool TweenPhase()
	{
		int brickID;
		brickID = MoveRecorder.currentMove.brickID;

		// Negative IDs skip the camera and face update, but the loop below still animates the
		// other bricks.
		if (brickID >= 0)
		{
			brickSelect.SetSelectedFace(extract.EdgeFacingCam(towerSetUp.newBricks[brickID], false));
			brickSelect.BrickSelect_SetCamera3();
		}
		
		// Eases each of bricks 0 to 53, except the moved one, toward its POSTTRANS cache pose.
		for (int i = 0; i < 54; i++)
		{
			
			if (i == MoveRecorder.currentMove.brickID)
			
				continue;
			
			BrickAnimate(
				towerSetUp.newBricks[i],
				towerStateCache.towerMain[(int)TowerCacheStates.POSTTRANS].brickCache[i].position, 
				towerStateCache.towerMain[(int)TowerCacheStates.POSTTRANS].brickCache[i].rotation
				);
		}
		
		time ++;
		// With time starting at 0, this returns true on the 31st call.
		if (time > 30)
		{
			time = 0;
			return true;
		}
		
		return false;
		
	}
	
	public static  bool TendPhase()
	{
		int i;
		float interp;
		
		// Interpolates all 54 bricks, the moved one included, from state 0 to state 1 as time
		// rises from 0. Time is not reset here.
		interp = time/60f;
		if (interp > 1) interp = 1;
		
		for (i = 0; i < 54; i++)
		{
			
			BrickAnimate(
				towerSetUp.newBricks[i],
				towerStateCache.towerMain[0].brickCache[i].position, 
				towerStateCache.towerMain[0].brickCache[i].rotation,
				towerStateCache.towerMain[1].brickCache[i].position, 
				towerStateCache.towerMain[1].brickCache[i].rotation,
				interp);		
		}
		
		
		 
		time ++;
		return (time >= 60); 
	}
	
	
	
	public static  bool ReplacePhase()
	{
		int i;
		int brickID;
		
		for (i = 0; i < 54; i++)
		{
			if (i == MoveRecorder.currentMove.brickID)
				continue;
			BrickAnimate(
				towerSetUp.newBricks[i], 
				towerStateCache.towerMain[(int)TowerCacheStates.POSTTRANS].brickCache[i].position, 
				towerStateCache.towerMain[(int)TowerCacheStates.POSTTRANS].brickCache[i].rotation
				);
		}
		
		brickID = MoveRecorder.currentMove.brickID;
		// The moved brick eases toward its own POSTTRANS pose along with the others.
		BrickAnimate(
			towerSetUp.newBricks[brickID], 
			towerStateCache.towerMain[(int)TowerCacheStates.POSTTRANS].brickCache[brickID].position, 
			towerStateCache.towerMain[(int)TowerCacheStates.POSTTRANS].brickCache[brickID].rotation
			);
		
	
		time ++;
		// After 91 calls from time 0, physics is turned back on and RestoreTowerStateID is called
		// with POSTTRANS, following the easing, which never lands exactly on its targets.
		if (time > 90)
		{
			time = 0;
			approx.AllPhysicsOn();
			towerStateCache.RestoreTowerStateID((int)TowerCacheStates.POSTTRANS);
			return true;
		}
		
		return false;
	}
	
	public static  bool GameOverDroppedPhase()
	{
		int i;
		int brickID;
		
		brickID = MoveRecorder.currentMove.brickID;
		
		// The camera focal point follows the moved brick's state-1 x and z. The heading is the
		// angle in degrees from that position to the origin, computed as in ExtractPhase.
		camMaster.camDestFocalPoint.x = towerStateCache.towerMain[1].brickCache[brickID].position.x;
		camMaster.camDestFocalPoint.z = towerStateCache.towerMain[1].brickCache[brickID].position.z;
		camMaster.camDestHeading = Mathf.Atan2(-towerStateCache.towerMain[1].brickCache[brickID].position.x , -towerStateCache.towerMain[1].brickCache[brickID].position.z);
		camMaster.camDestHeading = camMaster.camDestHeading *57.2957795f;
		
	
		for (i = 0; i < 54; i++)
		{
			if (i == MoveRecorder.currentMove.brickID)
				continue;
			BrickAnimate(
				towerSetUp.newBricks[i], 
				towerStateCache.towerMain[1].brickCache[i].position, 
				towerStateCache.towerMain[1].brickCache[i].rotation
				);
		}

		brickID = MoveRecorder.currentMove.brickID;
		// The moved brick eases toward its state-1 pose lifted in y by (height + 2) * 0.58, the
		// same height TransPhase uses.
		BrickAnimate(
			towerSetUp.newBricks[brickID], 
			towerStateCache.towerMain[1].brickCache[brickID].position+new Vector3(0,(towerSetUp.height + 2)*0.58f,0),
			towerStateCache.towerMain[1].brickCache[brickID].rotation
			);
		
		time ++;
		// Entered from TweenPhase with time at 0, this ends after 91 calls.
		if (time > 90)
		{
			time = 0;
			return true;
		}
		
		return false;
	}
	

	
	public static  bool ReplayUpdate()
	{
		bool nextPhase = false;
		
		// Dispatches one tick to the handler of the current phase. FINISHED and any unlisted phase
		// have no handler, so nextPhase stays false.
		if (phase == EReplayPhase.EXTRACT)
			nextPhase = ReplayMove.ExtractPhase();
		else if (phase == EReplayPhase.TRANS)
			nextPhase = ReplayMove.TransPhase();
		else if (phase == EReplayPhase.TWEEN)
			nextPhase = ReplayMove.TweenPhase();
		else if (phase == EReplayPhase.REPLACE)
			nextPhase = ReplayMove.ReplacePhase();
		else if (phase == EReplayPhase.GAMEOVER)
			nextPhase = ReplayMove.GameOverDroppedPhase();
		else if (phase == EReplayPhase.TEND)
			nextPhase = ReplayMove.TendPhase();
		
		// nextPhase is cleared after advancing, so the return value is false in every case, and
		// callers follow progress through phase.
		if (nextPhase)
		{
			ReplayMove.NextPhase();
			nextPhase = false;
		}
			
		return nextPhase;
	}

	public static void cs()
	{
		// Runs one tick per call, plus a second tick while inpMgr reports a touch, so holding a
		// touch plays the replay at double speed.
		ReplayUpdate();
		if (phase != EReplayPhase.FINISHED)
			if (inpMgr.touchCount > 0)
				ReplayUpdate();
			
		// This block runs on each call made while phase is FINISHED, and hands control back to the
		// game.
		if (phase == EReplayPhase.FINISHED)
		{
			// Reselects the moved brick only for IDs 1 to 53.
			if (MoveRecorder.currentMove.brickID >0)
				if (MoveRecorder.currentMove.brickID<54)
					brickSelect.BrickSelect_SetSelected(towerSetUp.newBricks[MoveRecorder.currentMove.brickID]);
			// Recorded phases 7 and 4 approximate layers 0 to height-2, de-approximate the top
			// layer, and enter iREPLAYSHOULDTOPPLE. Phases 6, 5 and 10 take the next branch, and
			// any other phase starts a new turn.
			if ((MoveRecorder.currentMove.phase == 7 ) || (MoveRecorder.currentMove.phase == 4 ))
			{

				approx.SuperApprox_Layers(0,  towerSetUp.height-2, 6);
				
				towerSetUp.DeApproximateLayer(towerSetUp.height -1);
				gameFlow.SetGamePhase(GamePhases.iREPLAYSHOULDTOPPLE);
			}
			else if ((MoveRecorder.currentMove.phase == 6 ) || (MoveRecorder.currentMove.phase == 5 ) || (MoveRecorder.currentMove.phase == 10))
			{
				if (brickSelect.GetSelectedBrickData() !=null)
				{
					// The selected brick is taken out of its layer only when that layer still
					// holds more than one brick.
					if (towerSetUp.layers[brickSelect.GetSelectedBrickData().row].brickCount > 1)
						towerSetUp.BrickRemoveFromLayer(brickSelect.GetSelectedBrickData()); 
					brickSelect.BS_SetApproxForInteractions();
				}
						
				gameFlow.SetGamePhase(GamePhases.iREPLAYSHOULDTOPPLE);
			}
			else
			{
				brickSelect.BS_SetApproxForInteractions();
				brickSelect.Clear_Selected();
				
				// Without the gyro camera, the view turns 45 degrees from its current destination
				// heading before the next turn.
				if(!ProfileManager.GetUseGyroCamera())
					camMaster.camDestHeading = camMaster.camDestHeading + 45;
				
				camMaster.camDestDistance = 11;
				camMaster.camDestPitch = 20;
				gameFlow.Jenga_TurnStart();	
			
			}
			// Physics and the game timer, stopped in ReplayStart, resume on every branch.
			approx.AllPhysicsOn();
			gameTimer.Start();
		}
	}

}

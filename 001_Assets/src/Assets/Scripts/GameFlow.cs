/*
 * Runs one game of the tower game as a phase state machine. Start caches components from the
 * ApplicationController object, this object and the main camera into static fields that other
 * scripts read, disables the phase scripts and sets every phase field to iIDLE. SetGamePhase does
 * exit work for the current phase, records it as the previous phase, then does entry work for the
 * new one. Update calls the per-frame method of the current phase. The turn methods chain per game
 * mode: Jenga_GameStart calls Jenga_TurnStart, which enters extract directly or behind a message,
 * and Jenga_TurnComplete loops back to Jenga_TurnStart in every mode except online, which ends in
 * iMOVEOK.
 */
using System;
using UnityEngine;

[Serializable]
public class GameFlow : MonoBehaviour
{
	[NonSerialized]
	public static TaskManagerScript taskMgr;

	[NonSerialized]
	public static OnlineMultiplayerManagerScript onlineMgrScript;

	[NonSerialized]
	public static AudioManager audioMgr;

	[NonSerialized]
	public static InputMgr inputMgr;

	[NonSerialized]
	public static MasterCamera camMaster;

	[NonSerialized]
	public static UserCamera camUser;

	[NonSerialized]
	public static GyroCam camGyro;

	[NonSerialized]
	public static ZoomCamera zoomCamera;

	[NonSerialized]
	public static TowerSetUp towerSetUp;

	[NonSerialized]
	public static GameTimer gameTimer;

	[NonSerialized]
	public static Approx approx;

	[NonSerialized]
	public static DragRigidbody dragRigidbody;

	[NonSerialized]
	public static BrickSelect brickSelect;

	[NonSerialized]
	public static TowerStateCache towerStateCache;

	[NonSerialized]
	public static PassNPlay pnpScript;

	[NonSerialized]
	public static ArcadeScript arcadeScript;

	[NonSerialized]
	public static OSDTutorial tutorialOSD;

	[NonSerialized]
	public static Intro intro;

	[NonSerialized]
	public static ExtractPhase extract;

	[NonSerialized]
	public static ReplacePrepare transition;

	[NonSerialized]
	public static Replace replace;

	[NonSerialized]
	public static Topple topple;

	/// <summary>
	/// SetGamePhase sets this just before switching, so entry code and GameOver_Process can tell
	/// where the game came from.
	/// </summary>
	[NonSerialized]
	public static GamePhases gamePreviousPhase;

	[NonSerialized]
	public static GamePhases gamePhase;

	/// <summary>
	/// Read only when leaving iMESSAGE; set by SetGamePhase_Message.
	/// </summary>
	[NonSerialized]
	public static GamePhases gamePhaseNext;

	/// <summary>
	/// Seconds spent in iGAMEOVER; GameOver_Process acts once this passes 4.
	/// </summary>
	public float resetTimer;

	/// <summary>
	/// Captured when pausing or entering camera mode, so resuming restarts the timer only if it was
	/// running before.
	/// </summary>
	public bool timerPrePauseRunning;

	/// <summary>
	/// Arcade state-cache slot, always 0 or 1: Jenga_TurnComplete writes the current slot and then
	/// flips it, and Jenga_Restart restores the flipped slot.
	/// </summary>
	public int stateCacheUsed;

	public GameObject OSDTextPrefab;

	/// <summary>
	/// Real-time seconds spent in iWAITFORSTABLE.
	/// </summary>
	public float stabilityTimer;

	// Called from within Unity when game loads
	public virtual void Start()
	{
		// When no ApplicationController exists, the three manager fields keep their previous
		// values.
		GameObject go = GameObject.Find("ApplicationController");
		if (go)
		{
			taskMgr = (TaskManagerScript)go.GetComponent(typeof(TaskManagerScript));
			onlineMgrScript = (OnlineMultiplayerManagerScript)go.GetComponent(typeof(OnlineMultiplayerManagerScript));
			audioMgr = (AudioManager)go.GetComponent(typeof(AudioManager));
		}
		gameTimer = (GameTimer)GetComponent(typeof(GameTimer));
		towerSetUp = (TowerSetUp)GetComponent(typeof(TowerSetUp));
		towerStateCache = (TowerStateCache)GetComponent(typeof(TowerStateCache));
		pnpScript = (PassNPlay)GetComponent(typeof(PassNPlay));
		approx = (Approx)GetComponent(typeof(Approx));
		brickSelect = (BrickSelect)GetComponent(typeof(BrickSelect));
		dragRigidbody = (DragRigidbody)GetComponent(typeof(DragRigidbody));
		intro = (Intro)GetComponent(typeof(Intro));
		extract = (ExtractPhase)GetComponent(typeof(ExtractPhase));
		transition = (ReplacePrepare)GetComponent(typeof(ReplacePrepare));
		replace = (Replace)GetComponent(typeof(Replace));
		topple = (Topple)GetComponent(typeof(Topple));
		// Topple's gravity target starts at normal gravity; the restart paths in GameOver_Process
		// set it back to the same value.
		topple.gravDest = -9.81f;
		inputMgr = (InputMgr)GetComponent(typeof(InputMgr));
		arcadeScript = (ArcadeScript)GetComponent(typeof(ArcadeScript));
		camMaster = (MasterCamera)Camera.main.GetComponent(typeof(MasterCamera));
		camUser = (UserCamera)Camera.main.GetComponent(typeof(UserCamera));
		camGyro = (GyroCam)Camera.main.GetComponent(typeof(GyroCam));
		camGyro.enabled = false;
		zoomCamera = (ZoomCamera)Camera.main.GetComponent(typeof(ZoomCamera));
		ProfileManager.SetUseGyroCamera(false);
		camGyro.enabled = false;
		MotLibPlugin.MotLib_Stop();
		MoveRecorder.Init();
		// Phase scripts start disabled; entering iEXTRACT re-enables extract, and Jenga_GameStart
		// enables the arcade script.
		intro.enabled = false;
		extract.enabled = false;
		replace.enabled = false;
		topple.enabled = false;
		pnpScript.enabled = false;
		arcadeScript.enabled = false;
		OSDMeshUtils.SetTextPrefab(OSDTextPrefab);
		OSDManager.Init();
		if (taskMgr && taskMgr.GetGameModeClassic() || taskMgr.GetGameModePassNPlay() || taskMgr.GetGameModeOnlineMultiplayer())
		{
			gameObject.AddComponent(typeof(FriendTower));
		}
		camMaster.CamSetMode(ECamModes.GAME);
		gamePhase = GamePhases.iIDLE;
		gamePhaseNext = GamePhases.iIDLE;
		gamePreviousPhase = GamePhases.iIDLE;
		// The timer stays paused until Jenga_GameStart resets and starts it in classic or
		// pass-and-play.
		gameTimer.Pause();
		towerSetUp.sStart();
	}

	public virtual GamePhases GetGamePhase()
	{
		return gamePhase;
	}

	public virtual void SetGamePhase(GamePhases phase)
	{
		// Exit work uses the phase being left, before gamePhase changes.
		if (gamePhase == GamePhases.iINTRO)
		{
		}
		else if (gamePhase == GamePhases.iEXTRACT)
		{
			extract.enabled = false;
		}
		else if (gamePhase == GamePhases.iREPLACE)
		{
			// Going from replace straight to topple skips Replace_End.
			if (phase != GamePhases.iTOPPLE)
			{
				replace.Replace_End();
			}
		}
		else if (gamePhase == GamePhases.iTOPPLE)
		{
			camMaster.CamSetMode(ECamModes.GAME);
		}
		gamePreviousPhase = gamePhase;
		gamePhase = phase;
		if (phase == GamePhases.iDISPLAYGAMERESULT)
		{
			camUser.enabled = false;
			zoomCamera.enabled = false;
			OSDManager.Shutdown();
			OSDManager.AddGameOver();
			StatLog.LogStat(EStatItem.COLLAPSED_TOWER, 0);	// nothing else logs a game's end (StatLog counts games on it); after AddGameOver, which reads the count
		}
		else if (phase == GamePhases.iPAUSED)
		{
			OSDManager.AddPause();
			camUser.enabled = false;
			zoomCamera.enabled = false;
			gameTimer.Pause();
			// With timeScale at 0, Update skips all phase processing until a resume sets it back
			// to 1.
			Time.timeScale = 0;
		}
		else if (phase == GamePhases.iCAMERAMODE)
		{
		}
		else if (phase == GamePhases.iINTRO)
		{
			// An online game being resumed with a saved tower passes true, matching Jenga_Begin,
			// which loads the saved move file in the same case.
			if (taskMgr.GetGameModeOnlineMultiplayer() && onlineMgrScript.GetResumingGame() && onlineMgrScript.GetLoadResumingGameTower())
			{
				intro.Sstart(true);
			}
			else
			{
				intro.Sstart(false);
			}
		}
		else if (phase == GamePhases.iEXTRACT)
		{
			extract.enabled = true;
			extract.Sstart();
		}
		else if (gamePhase == GamePhases.iTRANSITION)
		{
			transition.SetActive();
		}
		else if (phase == GamePhases.iREPLACE)
		{
			replace.Replace_Start();
		}
		else if (phase == GamePhases.iTOPPLE)
		{
			if (taskMgr && taskMgr.GetGameModeOnlineMultiplayer())
			{
				MoveRecorder.SetGamePhase(gamePreviousPhase);
				if (onlineMgrScript.GetSuccessfullyConneted())
				{
					onlineMgrScript.SetGameTowerToppled();
					// The XP shown on topple is the winner's plus the loser's amount.
					OSDManager.classicOSD.SetGameXp(onlineMgrScript.GetEarnedXpForWinner() + onlineMgrScript.GetEarnedXpForLoser());
					MoveRecorder.SetTopple(gamePreviousPhase);
				}
			}
			if (taskMgr.GetGameModeArcade())
			{
				arcadeScript.RemoveTemporaryOSDEffects();
				// With the rewind power-up held, arcade stays enabled so GameOver_Process can
				// rewind instead of ending the game.
				if (!arcadeScript.GetRewindPowerUp())
				{
					arcadeScript.GameEndedFromTowerTopple();
					arcadeScript.enabled = false;
				}
			}
			topple.Sstart();
		}
		else if (phase == GamePhases.iGAMEOVER)
		{
			gameTimer.Pause();
			resetTimer = 0;
			if (taskMgr && taskMgr.GetGameModeArcade() && arcadeScript.GetRewindPowerUp())
			{
				// Starting at 3 leaves just over one second before the 4-second check in
				// GameOver_Process, instead of four.
				resetTimer += 3f;
			}
			// An online topple reached through iTOPPLE was already reported on entering that
			// phase, so it is reported here only when game over came from another phase.
			if (taskMgr && taskMgr.GetGameModeOnlineMultiplayer() && onlineMgrScript.GetSuccessfullyConneted() && gamePreviousPhase != GamePhases.iTOPPLE)
			{
				MoveRecorder.SetGamePhase(phase);
				onlineMgrScript.SetGameTowerToppled();
				MoveRecorder.SetTopple(gamePreviousPhase);
			}
		}
		else if (phase == GamePhases.iWAITFORSTABLE)
		{
			stabilityTimer = 0;
			approx.SuperApprox_RevertAll();
			// After reverting everything, layers 0 to height-2 get SuperApprox_Layers and the top
			// layer is de-approximated; with height 15 that is layers 0–13, then layer 14.
			approx.SuperApprox_Layers(0, towerSetUp.height - 2, 6);
			towerSetUp.DeApproximateLayer(towerSetUp.height - 1);
		}
		else if (gamePhase == GamePhases.iMOVEREPLAY)
		{
			ReplayMove.Init();
			approx.SuperApprox_RevertAll();
			ReplayMove.ReplayStart();
		}
		else if (gamePhase == GamePhases.iMOVEOK)
		{
			MoveRecorder.SetGamePhase(gamePhase);
		}
		else if (gamePhase == GamePhases.iREPLAYSHOULDTOPPLE)
		{
			// Gravity's y is scaled by 2.5 on entry and then by 1.5 every frame in Update while in
			// this phase, so it grows each frame: -9.81, -24.5, -36.8 and so on. Only
			// Jenga_Restart and the restart paths in GameOver_Process set it back to -9.81.
			Vector3 grav = Physics.gravity;
			grav.y = Physics.gravity.y * 2.5f;
			Physics.gravity = grav;
		}
	}

	public virtual void Update()
	{
		// Input is updated every frame, even while timeScale is 0.
		inputMgr.InpMgr_Update();
		// Pause and camera mode set timeScale to 0, so the tower and phase updates below stop.
		if (!(Time.timeScale < 0.1f))
		{
			towerSetUp.sUpdate();
			if (gamePhase == GamePhases.iINTRO)
			{
				intro.Process();
			}
			else if (gamePhase == GamePhases.iGAMEOVER)
			{
				GameOver_Process();
			}
			else if (gamePhase == GamePhases.iEXTRACT)
			{
				extract.Extract();
			}
			else if (gamePhase == GamePhases.iTRANSITION)
			{
				transition.Transition();
			}
			else if (gamePhase == GamePhases.iREPLACE)
			{
				replace.RepUpdate();
			}
			else if (gamePhase == GamePhases.iTOPPLE)
			{
				topple.ProcessTopple(0);
				// Once topple.timer passes 8, the game moves to iGAMEOVER.
				if (topple.timer > 8f)
				{
					SetGamePhase_GameOver();
				}
			}
			else if (gamePhase == GamePhases.iWAITFORSTABLE)
			{
				WaitForStableProcess();
			}
			else if (gamePhase == GamePhases.iCHECKGAMERESULT)
			{
				GameResultProcess();
			}
			else if (gamePhase == GamePhases.iMESSAGE)
			{
				Message_Process();
			}
			else if (gamePhase == GamePhases.iMOVEREPLAY)
			{
				ReplayMove.cs();
			}
			else if (gamePhase == GamePhases.iREPLAYSHOULDTOPPLE)
			{
				Vector3 grav = Physics.gravity;
				grav.y = Physics.gravity.y * 1.5f;
				Physics.gravity = grav;
			}
		}
	}

	public virtual void GameOver_Process()
	{
		// Scaled delta time is used, and the topple simulation keeps running during game over.
		resetTimer += Time.deltaTime;
		topple.ProcessTopple(0);
		if (resetTimer > 4f)
		{
			resetTimer = 0;
			if (taskMgr && taskMgr.GetGameModePassNPlay())
			{
				// When the failed pass-and-play player continues, gravity is restored, the tower
				// is rebuilt from the state stored at turn start, and Jenga_TurnComplete advances
				// to the next player.
				if (pnpScript.PNP_PlayerFail_Continue())
				{
					Vector3 grav = Physics.gravity;
					grav.y = -9.81f;
					Physics.gravity = grav;
					topple.gravDest = -9.81f;
					Jenga_Restart();
					Jenga_TurnComplete();
				}
				else
				{
					SetGamePhase(GamePhases.iCHECKGAMERESULT);
				}
			}
			else if (taskMgr && taskMgr.GetGameModeArcade())
			{
				// A rewind restores the arcade state-cache slot chosen by stateCacheUsed and
				// resumes play in extract, skipping the result screen.
				if (arcadeScript.GetRewindPowerUp())
				{
					Vector3 grav = Physics.gravity;
					grav.y = -9.81f;
					Physics.gravity = grav;
					topple.gravDest = -9.81f;
					Jenga_Restart();
					SetGamePhase_Extract();
					arcadeScript.TriggeredRewindPowerup();
				}
				else
				{
					if (gamePreviousPhase != GamePhases.iTOPPLE)
					{
						arcadeScript.GameEndedFromTowerTopple();	// GroundPlane skips iTOPPLE, where this is done
					}
					arcadeScript.enabled = false;
					SetGamePhase(GamePhases.iCHECKGAMERESULT);
				}
			}
			else if (taskMgr)
			{
				// An online game that isn't completed starts the messenger before the result
				// check.
				if (taskMgr.GetGameModeOnlineMultiplayer() && !onlineMgrScript.userOnlineGames.m_gameCompleted)
				{
					OSDManager.classicOSD.StartMessenger();
				}
				SetGamePhase(GamePhases.iCHECKGAMERESULT);
			}
		}
	}

	public virtual void WaitForStableProcess()
	{
		bool beginning = false;
		// True only on frames before the timer reaches 1, so the state below is stored exactly
		// once, on the frame that crosses 1; for example, 0.98 plus a 0.05 delta gives 1.03 and
		// triggers the store.
		if (stabilityTimer < 1f)
		{
			beginning = true;
		}
		// Real time is used here, not scaled deltaTime.
		stabilityTimer += taskMgr.RealTimerDelta();
		if (beginning && stabilityTimer >= 1f)
		{
			towerStateCache.StoreTowerStateID(1);
		}
		// The turn ends once the tower is steady (isUnstable below 0.4) or after 10 seconds,
		// whichever comes first.
		if (towerSetUp.isUnstable < 0.4f || stabilityTimer > 10f)
		{
			Jenga_TurnComplete();
		}
	}

	public virtual void Message_Process()
	{
		// Waits for touch 0 to be released, then leaves to the phase stored by
		// SetGamePhase_Message.
		bool fireTouched = inputMgr.InpMgr_GetTouchReleased(0);
		if (fireTouched)
		{
			OSDManager.OSD.OSDMessage_Hide();
			OSDManager.OSD.OSDPaper_Hide();
			SetGamePhase(gamePhaseNext);
			gameTimer.Start();
		}
	}

	public virtual void GameResultProcess()
	{
		int score = default(int);
		if (taskMgr.GetGameModeClassic())
		{
			// Classic scores by tower height; arcade scores by the arcade script's player score.
			score = towerSetUp.height;
			taskMgr.SetLastClassicGameScore(score);
			taskMgr.SetLastClassicGameTime(gameTimer.GetFloatMinutes());
		}
		else if (taskMgr.GetGameModeArcade())
		{
			score = arcadeScript.GetPlayerScore();
			taskMgr.SetLastArcadeGameScore(score);
			taskMgr.SetLastArcadeGameTime(gameTimer.GetFloatMinutes());
		}
		if (taskMgr.GetGameModeOnlineMultiplayer())
		{
			// Online play stays in iCHECKGAMERESULT, rechecked every frame, until a game message
			// exists or the game is marked completed.
			if (onlineMgrScript.userOnlineGames.m_currentGameMessage != null || onlineMgrScript.userOnlineGames.m_gameCompleted)
			{
				SetGamePhase(GamePhases.iDISPLAYGAMERESULT);
			}
		}
		else
		{
			SetGamePhase(GamePhases.iDISPLAYGAMERESULT);
		}
	}

	public virtual void Jenga_Begin()
	{
		if (taskMgr.GetGameModeOnlineMultiplayer() && onlineMgrScript.GetResumingGame() && onlineMgrScript.GetLoadResumingGameTower())
		{
			MoveRecorder.LoadMove("data.twr");
		}
		SetGamePhase_Intro();
	}

	public virtual void Jenga_GameStart()
	{
		// Arcade state caching always starts from slot 0.
		stateCacheUsed = 0;
		if (taskMgr && taskMgr.GetGameModePassNPlay())
		{
			pnpScript.PNP_StartGame(taskMgr.GetNumberPlayers());
			gameTimer.Reset();
			gameTimer.Start();
		}
		if (taskMgr && taskMgr.GetGameModeArcade())
		{
			arcadeScript.StartArcade();
			arcadeScript.enabled = true;
		}
		if (taskMgr && taskMgr.GetGameModeClassic())
		{
			gameTimer.Reset();
			gameTimer.Start();
		}
		if (taskMgr.GetGameModeOnlineMultiplayer())
		{
			if (onlineMgrScript.GetResumingGame())
			{
				if (onlineMgrScript.GetLoadResumingGameTower())
				{
					// Resuming an online tower restores the saved running time with the timer
					// paused and replays the recorded moves instead of starting a turn.
					gameTimer.Pause();
					gameTimer.SetFloatTotalSeconds(onlineMgrScript.GetResumedGameRunningTime());
					SetGamePhase(GamePhases.iMOVEREPLAY);
				}
				else
				{
					Jenga_TurnStart();
				}
				onlineMgrScript.SetState(OnlineMgrState.ResumeTowerLoaded);
			}
			else
			{
				Jenga_TurnStart();
			}
		}
		else
		{
			Jenga_TurnStart();
			if (!ProfileManager.GetCompletedTutorial() && !taskMgr.GetGameModePassNPlay())
			{
				// The tutorial component is added to OSDCamera once and reused; Jenga_Shutdown
				// clears it so the next game creates it again.
				if (!tutorialOSD)
				{
					tutorialOSD = (OSDTutorial)GameObject.Find("OSDCamera").AddComponent(typeof(OSDTutorial));
				}
				tutorialOSD.Show();
				tutorialOSD.Start();
			}
		}
		zoomCamera.enabled = true;
	}

	public virtual void Jenga_TurnStart()
	{
		if (taskMgr.GetGameModeClassic())
		{
			OSDManager.ClassicSetBricks(towerSetUp.currentLayer.brickCount);
		}
		if (taskMgr.GetGameModeOnlineMultiplayer())
		{
			OSDManager.ClassicSetBricks(towerSetUp.currentLayer.brickCount);
			MoveRecorder.SetStarted();
			// Slot 0 holds the tower at turn start; WaitForStableProcess stores slot 1 once the
			// tower has settled.
			towerStateCache.StoreTowerStateID(0);
			taskMgr.SetLastOnlineGameTowerHeight(towerSetUp.height);
			SetGamePhase_Extract();
			StatLog.LogStat(EStatItem.STARTED_ONLINE_TURN, 0);
		}
		else if (taskMgr.GetGameModePassNPlay())
		{
			// Pass-and-play keeps this state so GameOver_Process can rebuild the tower when a
			// failed player continues.
			towerStateCache.StoreTowerState();
			OSDManager.OSD.OSDMessage_NextTurn(taskMgr.GetPlayerDisplayName(pnpScript.playerTurn));
			OSDManager.classicOSD.SetPNPName(taskMgr.GetPlayerDisplayName(pnpScript.playerTurn));
			SetGamePhase_Message(GamePhases.iEXTRACT);
		}
		else
		{
			SetGamePhase_Extract();
		}
	}

	public virtual void Jenga_BrickReplaced()
	{
		if (taskMgr && (taskMgr.GetGameModeOnlineMultiplayer() || taskMgr.GetGameModePassNPlay()))
		{
			if (taskMgr.GetGameModeOnlineMultiplayer())
			{
				OSDManager.classicOSD.SetGameXp(onlineMgrScript.GetEarnedXpForWinner() + onlineMgrScript.GetEarnedXpForLoser() + onlineMgrScript.GetEarnedXpForSuccessfulMove());
			}
			// isUnstable is set after entering the phase, so WaitForStableProcess can't pass its
			// below-0.4 test until the value has fallen from 4.6.
			SetGamePhase(GamePhases.iWAITFORSTABLE);
			towerSetUp.isUnstable = 4.6f;
			MoveRecorder.SetReplaced();
		}
		else
		{
			Jenga_TurnComplete();
		}
		StatLog.LogStat(EStatItem.PLACED_BLOCK, 0);
	}

	public virtual void Jenga_TurnComplete()
	{
		towerSetUp.accumCOGclear();
		TowerSetUp.acclayer = towerSetUp.height;
		if (taskMgr && taskMgr.GetGameModeOnlineMultiplayer())
		{
			MoveRecorder.SetReplaced();
			taskMgr.SetLastOnlineGameTowerHeight(towerSetUp.height);
			taskMgr.SetLastOnlineGameTime(gameTimer.GetFloatMinutes());
			onlineMgrScript.SetState(OnlineMgrState.Process);
			OSDManager.classicOSD.StartMessenger();
			SetGamePhase(GamePhases.iMOVEOK);
		}
		else if (taskMgr && taskMgr.GetGameModePassNPlay())
		{
			pnpScript.PNP_NextTurn();
			Jenga_TurnStart();
		}
		else if (taskMgr && taskMgr.GetGameModeArcade())
		{
			towerStateCache.StoreTowerStateID(stateCacheUsed);
			// Double buffering: writing slot 0 flips stateCacheUsed to 1, so a rewind restores
			// slot 1, which holds the previous turn's state.
			stateCacheUsed = 1 - stateCacheUsed;
			// At height 18 with one brick on the current layer, both slots hold the current state,
			// so a rewind returns to this turn.
			if (towerSetUp.height == 18 && towerSetUp.currentLayer.brickCount == 1)
			{
				towerStateCache.StoreTowerStateID(stateCacheUsed);
			}
			Jenga_TurnStart();
		}
		else
		{
			Jenga_TurnStart();
		}
	}

	public virtual void Jenga_GameComplete()
	{
	}

	public virtual void Jenga_Shutdown()
	{
		// Phase goes back to iIDLE, and the tutorial is dropped so a later game rebuilds it.
		GyroStop();
		OSDManager.Shutdown();
		gamePhase = GamePhases.iIDLE;
		towerSetUp.CleanUp();
		Environment.Unload();
		if (tutorialOSD)
		{
			tutorialOSD.TurnOff();
			tutorialOSD = null;
		}
	}

	public virtual void ResumeFromGameOver()
	{
		if (OSDManager.gameOverOSD.enabled)
		{
			OSDManager.gameOverOSD.Hide();
			Time.timeScale = 1f;
			// The OSD is set up again because entering iDISPLAYGAMERESULT shut it down.
			OSDManager.Init();
			if (timerPrePauseRunning)
			{
				gameTimer.Start();
			}
		}
	}

	public virtual void ResumeFromPaused()
	{
		if (OSDManager.pauseOSD.enabled)
		{
			OSDManager.pauseOSD.Hide();
			zoomCamera.enabled = true;
			Time.timeScale = 1f;
			if (timerPrePauseRunning)
			{
				gameTimer.Start();
			}
		}
	}

	public virtual void StartPause()
	{
		if (OSDManager.pauseOSD.enabled)
		{
			return;
		}
		// Pause requests are ignored during topple and game over; gamePhase itself is not changed
		// here.
		if (gamePhase == GamePhases.iTOPPLE || gamePhase == GamePhases.iGAMEOVER)
		{
			return;
		}
		if (taskMgr.GetGameModeClassic())
		{
		}
		else if (taskMgr.GetGameModeArcade())
		{
			arcadeScript.RemoveTemporaryOSDEffects();
		}
		OSDManager.pauseOSD.Show();
		camUser.enabled = false;
		zoomCamera.enabled = false;
		// The running flag is read before Pause, which would clear it.
		timerPrePauseRunning = gameTimer.IsRunning();
		gameTimer.Pause();
		Time.timeScale = 0;
	}

	public virtual bool IsPaused()
	{
		return OSDManager.pauseOSD.enabled;
	}

	public virtual bool IsInTutorial()
	{
		return tutorialOSD != null && tutorialOSD.enabled;
	}

	public virtual void ResumeFromCameraMode()
	{
		if (OSDManager.cameraOSD.enabled)
		{
			OSDManager.cameraOSD.Hide();
			Time.timeScale = 1f;
			if (timerPrePauseRunning)
			{
				gameTimer.Start();
			}
		}
	}

	public virtual void StartCameraMode()
	{
		if (OSDManager.cameraOSD.enabled)
		{
			return;
		}
		// Unlike pause, camera mode leaves the zoom camera enabled.
		OSDManager.cameraOSD.Show();
		camUser.enabled = false;
		timerPrePauseRunning = gameTimer.IsRunning();
		gameTimer.Pause();
		Time.timeScale = 0;
	}

	public virtual bool IsInCameraMode()
	{
		return OSDManager.cameraOSD.enabled;
	}

	public virtual void GyroStart()
	{
		// Full motion at 60 starts only when the plugin reports support; the gyro camera begins
		// either way.
		if (MotLibPlugin.MotLib_IsFullMotionSupported() != 0)
		{
			MotLibPlugin.MotLib_StartFullMotion(60);
		}
		camGyro.Begin();
		camGyro.enabled = true;
	}

	public virtual void GyroStop()
	{
		camGyro.enabled = false;
		MotLibPlugin.MotLib_Stop();
		// Stopping the gyro during extract sets the camera's target pitch to 20.
		if (gamePhase == GamePhases.iEXTRACT)
		{
			camMaster.camDestPitch = 20;
		}
	}

	public virtual void Jenga_Restart()
	{
		// Gravity is rebuilt one component at a time to (0, -9.81, 0), undoing any topple or
		// replay scaling.
		Vector3 grav = Physics.gravity;
		grav.x = 0;
		Physics.gravity = grav;
		grav = Physics.gravity;
		grav.y = -9.81f;
		Physics.gravity = grav;
		grav = Physics.gravity;
		grav.z = 0;
		Physics.gravity = grav;
		Environment.Shadow_Reset();
		brickSelect.Clear_Selected();
		approx.SuperApprox_RevertAll();
		approx.Approx_RevertAll();
		towerSetUp.ClearReplaceBlock();
		if (taskMgr.GetGameModeArcade())
		{
			towerStateCache.RestoreTowerStateID(stateCacheUsed);
			// The arcade extracted count is reset to the brick count of the layer at index height
			// in the restored tower.
			arcadeScript.currentCountExtracted = towerSetUp.layers[towerSetUp.height].brickCount;
		}
		else
		{
			towerStateCache.RestoreTowerState();
		}
		towerSetUp.ResetBricks();
		approx.SuperApprox_LayersForce(0, towerSetUp.height, towerSetUp.height);
		towerSetUp.accumCOGclear();
		TowerSetUp.acclayer = towerSetUp.height;
		camMaster.camDestFocalPoint.x = 0;
		// The camera's target focus tracks tower height; for example, height 18 gives 18 × 0.58 −
		// 2 = 8.44.
		camMaster.camDestFocalPoint.y = towerSetUp.height * 0.58f - 2f;
		camMaster.camDestFocalPoint.z = 0;
		camMaster.CamSetMode(ECamModes.GAME);
		brickSelect.Clear_Selected();
	}

	public virtual void SetGamePhase_Intro()
	{
		SetGamePhase(GamePhases.iINTRO);
	}

	public virtual void SetGamePhase_Extract()
	{
		SetGamePhase(GamePhases.iEXTRACT);
	}

	public virtual void SetGamePhase_Replace()
	{
		SetGamePhase(GamePhases.iREPLACE);
	}

	public virtual void SetGamePhase_Message(GamePhases nextPhase)
	{
		// The next phase must be stored before entering iMESSAGE, because Message_Process switches
		// to it.
		gamePhaseNext = nextPhase;
		SetGamePhase(GamePhases.iMESSAGE);
	}

	public virtual void SetGamePhase_Topple()
	{
		SetGamePhase(GamePhases.iTOPPLE);
	}

	public virtual void SetGamePhase_GameOver()
	{
		SetGamePhase(GamePhases.iGAMEOVER);
	}

	public virtual void Main()
	{
	}
}

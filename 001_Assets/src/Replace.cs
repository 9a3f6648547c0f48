/*
 * Runs the phases of putting a pulled brick back onto the top of the tower. Awake caches sibling
 * components and main-camera scripts in static fields. Replace_SetBrick sets brickReplace, which
 * Replace_Start then needs to place and orient the brick against the current top layer. After
 * that, RepUpdate is called repeatedly and forwards through Replace2 to the handler for
 * replaceMode. The handlers switch between floating, touch interaction, dragging, camera moves and
 * falling, and store the previous phase in replaceModeLast. Floating and Overhead call
 * CheckBrickPlaced, which hands the brick to the tower once it and its layer rest level.
 */
using System;
using UnityEngine;

[Serializable]
public class Replace : MonoBehaviour
{
	/// <summary>
	/// Awake fills this field and gameFlow from the same GameFlow component. Like every static
	/// here, the Awake that runs last sets the values all instances see.
	/// </summary>
	[NonSerialized]
	public static GameFlow gameFlow2;

	[NonSerialized]
	public static TaskManagerScript taskMgr;

	[NonSerialized]
	public static GameFlow gameFlow;

	[NonSerialized]
	public static TowerSetUp towerSetUp;

	[NonSerialized]
	public static BrickSelect brickSelect;

	[NonSerialized]
	public static DragRigidbody dragRigidbody;

	[NonSerialized]
	public static MasterCamera camMaster;

	[NonSerialized]
	public static ExtractPhase extract;

	[NonSerialized]
	public static UserCamera userCamera;

	[NonSerialized]
	public static ZoomCamera zoomCamera;

	[NonSerialized]
	public static Approx approx;

	[NonSerialized]
	public static InputMgr inputMgr;

	[NonSerialized]
	public static ArcadeScript arcadeScript;

	[NonSerialized]
	public static AudioManager audioMgrScript;

	[NonSerialized]
	public static OnlineMultiplayerManagerScript onlineMgrScript;

	/// <summary>
	/// Selects the handler Replace2 runs. replaceModeLast holds the phase before the latest change,
	/// and CamPanning checks it for INIT.
	/// </summary>
	public eReplacePhase replaceMode;

	public eReplacePhase replaceModeLast;

	/// <summary>
	/// Its yaw, plus 0 or 90 degrees, sets defaultQuaternion in Replace_Start.
	/// </summary>
	public BrickData brickGuide;

	public BrickData brickReplace;

	/// <summary>
	/// A rotation that carries only yaw, built in Replace_Start. Dragging eases toward it and
	/// Replace_SetBrick applies it.
	/// </summary>
	public Quaternion defaultQuaternion;

	/// <summary>
	/// While true, every drag plane chosen here is XZ, and CamUser and the gyro path use the
	/// overhead thresholds.
	/// </summary>
	public bool interactOverhead;

	[NonSerialized]
	public static int messtimer;

	/// <summary>
	/// The ApplicationController lookup is optional. Without it, taskMgr, onlineMgrScript and
	/// audioMgrScript keep their earlier static values. CheckBrickPlaced tests taskMgr before use,
	/// so without it the non-arcade path is taken. The other components are read from this
	/// GameObject and from Camera.main.
	/// </summary>
	public virtual void Awake()
	{
		GameObject gameObject = null;
		gameObject = GameObject.Find("ApplicationController");
		if (gameObject)
		{
			taskMgr = (TaskManagerScript)gameObject.GetComponent(typeof(TaskManagerScript));
			onlineMgrScript = (OnlineMultiplayerManagerScript)gameObject.GetComponent(typeof(OnlineMultiplayerManagerScript));
			audioMgrScript = (AudioManager)gameObject.GetComponent(typeof(AudioManager));
		}
		gameFlow2 = (GameFlow)GetComponent(typeof(GameFlow));
		gameFlow = (GameFlow)GetComponent(typeof(GameFlow));
		towerSetUp = (TowerSetUp)GetComponent(typeof(TowerSetUp));
		arcadeScript = (ArcadeScript)GetComponent(typeof(ArcadeScript));
		brickSelect = (BrickSelect)GetComponent(typeof(BrickSelect));
		approx = (Approx)GetComponent(typeof(Approx));
		inputMgr = (InputMgr)GetComponent(typeof(InputMgr));
		dragRigidbody = (DragRigidbody)GetComponent(typeof(DragRigidbody));
		extract = (ExtractPhase)GetComponent(typeof(ExtractPhase));
		camMaster = (MasterCamera)Camera.main.GetComponent(typeof(MasterCamera));
		userCamera = (UserCamera)Camera.main.GetComponent(typeof(UserCamera));
		zoomCamera = (ZoomCamera)Camera.main.GetComponent(typeof(ZoomCamera));
	}

	/// <summary>
	/// Returns true only when all of these hold: the brick is level with the top full layer and
	/// pivot-supported by it; every brick already in the layer being built passes the same two
	/// tests; the brick has no BrickReplaceScript; and DragRigidbody holds nothing. On success the
	/// brick joins the tower.
	/// </summary>
	public virtual bool CheckBrickPlaced()
	{
		BrickReplaceScript brickReplaceScript = null;
		brickReplaceScript = (BrickReplaceScript)brickReplace.obj.GetComponent(typeof(BrickReplaceScript));
		Quaternion quaternion = default(Quaternion);
		quaternion = Quaternion.FromToRotation(brickReplace.obj.transform.localToWorldMatrix.GetColumn(0), brickGuide.obj.transform.localToWorldMatrix.GetColumn(2));
		float angle = default(float);
		Vector3 axis = default(Vector3);
		quaternion.ToAngleAxis(out angle, out axis);
		// The reference is brick 0 of layer height-1. So height must be at least 1, and
		// layers[height], read below, must exist.
		Transform transform = towerSetUp.layers[towerSetUp.height - 1].bricks[0].obj.transform;
		float num = towerSetUp.UpVec_Diff(transform.localToWorldMatrix.GetColumn(1), brickReplace.obj.transform.transform.localToWorldMatrix.GetColumn(1));
		int num2;
		// An UpVec_Diff magnitude above 0.05235988 counts as tilted and rejects the brick.
		if (!(Mathf.Abs(num) <= 0.05235988f))
		{
			num2 = 0;
		}
		else if (!towerSetUp._CheckPivotBrick(brickReplace, towerSetUp.layers[towerSetUp.height - 1]))
		{
			num2 = 0;
		}
		else
		{
			bool layerSettled = true;
			// With an empty current layer the loop does not run and layerSettled stays true.
			// Otherwise a single tilted or unsupported brick blocks placement.
			for (int num3 = 0; num3 < towerSetUp.layers[towerSetUp.height].brickCount; num3++)
			{
				num = towerSetUp.UpVec_Diff(transform.localToWorldMatrix.GetColumn(1), towerSetUp.layers[towerSetUp.height].bricks[num3].obj.transform.transform.localToWorldMatrix.GetColumn(1));
				if (!(Mathf.Abs(num) <= 0.05235988f))
				{
					layerSettled = false;
					break;
				}
				if (!towerSetUp._CheckPivotBrick(towerSetUp.layers[towerSetUp.height].bricks[num3], towerSetUp.layers[towerSetUp.height - 1]))
				{
					layerSettled = false;
					break;
				}
			}
			if (!layerSettled)
			{
				num2 = 0;
			}
			else if (!brickReplaceScript && DragRigidbody.brick == null)
			{
				brickReplace.obj.rigidbody.useGravity = true;
				brickReplace.obj.rigidbody.drag = 0.6f;
				towerSetUp.BrickAddToCurrentLayer(brickReplace);
				if (taskMgr && taskMgr.GetGameModeArcade())
				{
					arcadeScript.SetBlockSuccessfullyPlacedOnTop();
					// A brick count of zero right after adding is what this code treats as a
					// finished layer. Arcade mode reports it to the arcade script, and other modes
					// log GOT_LAYER.
					if (towerSetUp.currentLayer.brickCount == 0)
					{
						arcadeScript.SetNewLayerCompleted();
					}
				}
				else if (towerSetUp.currentLayer.brickCount == 0)
				{
					StatLog.LogStat(EStatItem.GOT_LAYER, 0);
				}
				gameFlow2.Jenga_BrickReplaced();
				num2 = 1;
			}
			else
			{
				num2 = 0;
			}
		}
		return num2 != 0;
	}

	public virtual void Waiting()
	{
	}

	public virtual void Floating()
	{
		// Row 2's z from the device rotation switches overhead mode with a gap between thresholds.
		// Above 0.92 it enters overhead; below 0.2 it leaves. For example, 0.5 keeps whichever
		// state is current. Both switches return at once, so placement is not checked in that
		// call.
		if (ProfileManager.GetUseGyroCamera())
		{
			Matrix4x4 rotation = MotLibPlugin.MotLib_GetRotation(0);
			if (!interactOverhead)
			{
				if (!(rotation.GetRow(2).z <= 0.92f))
				{
					interactOverhead = true;
					replaceModeLast = replaceMode;
					replaceMode = eReplacePhase.CAMPANNING;
					camMaster.camFocalPoint.y = 0f;
					camMaster.camDestPitch = 90f;
					camMaster.camDestDistance = 7f;
					camMaster.camDestFocalPoint.y = towerSetUp.height * 0.6f + 2f;
					userCamera.enabled = false;
					return;
				}
			}
			else if (!(rotation.GetRow(2).z >= 0.2f))
			{
				interactOverhead = false;
				camMaster.camDestDistance = 10f;
				camMaster.camDestFocalPoint.y = towerSetUp.height * 0.6f;
				extract.EdgeFacingCam(brickSelect.brickSelected, false);
				brickSelect.BrickSelect_SetCamera3();
				return;
			}
		}
		if (CheckBrickPlaced())
		{
			return;
		}
		if (!interactOverhead && replaceMode != eReplacePhase.BLOCKFALL)
		{
			brickSelect.BrickSelect_SetCamera3();
		}
		RaycastHit raycastHit = default(RaycastHit);
		// A fresh single press that hits the brick via CheckForCurrentBrick2 moves to INTERACT. A
		// single touch that has moved more than 12 instead hands the view to the user cameras: 12
		// exactly does not switch, 12.1 does.
		if (inputMgr.InpMgr_GetTouchCount() == 1 && inputMgr.InpMgr_GetTouchPressed(0))
		{
			raycastHit = brickSelect.CheckForCurrentBrick2(new Vector3(3f, 1.74f, 2.2f));
			if (raycastHit.collider)
			{
				replaceModeLast = replaceMode;
				replaceMode = eReplacePhase.INTERACT;
			}
		}
		else if (inputMgr.InpMgr_GetTouchCount() == 1 && !(inputMgr.InpMgr_GetTouchMove(0).magnitude <= 12f))
		{
			userCamera.enabled = true;
			zoomCamera.enabled = true;
			replaceModeLast = replaceMode;
			replaceMode = eReplacePhase.CAMUSER;
		}
	}

	/// <summary>
	/// The drag plane is XZ when overhead; otherwise bit 0 of brickFaceSelected picks XY (set) or
	/// YZ (clear). Dragging and CamPanning repeat the same choice.
	/// </summary>
	public virtual void Interact()
	{
		extract.EdgeFacingCam(brickSelect.brickSelected, false);
		if (interactOverhead)
		{
			dragRigidbody.SetPlane(DragPlanes.XZ);
		}
		else if ((brickSelect.brickFaceSelected & 1) != 0)
		{
			dragRigidbody.SetPlane(DragPlanes.XY);
		}
		else
		{
			dragRigidbody.SetPlane(DragPlanes.YZ);
		}
		if (inputMgr.InpMgr_GetTouchCount() == 1 && !(inputMgr.InpMgr_GetTouchMove(0).magnitude <= 12f))
		{
			dragRigidbody.RBUpdateNew();
			replaceModeLast = replaceMode;
			replaceMode = eReplacePhase.DRAGGING;
		}
		else if (inputMgr.InpMgr_GetTouchCount() == 0)
		{
			brickReplace.obj.rigidbody.useGravity = true;
			replaceModeLast = replaceMode;
			replaceMode = eReplacePhase.BLOCKFALL;
		}
	}

	public virtual void Dragging()
	{
		extract.EdgeFacingCam(brickSelect.brickSelected, false);
		if (interactOverhead)
		{
			dragRigidbody.SetPlane(DragPlanes.XZ);
		}
		else if ((brickSelect.brickFaceSelected & 1) != 0)
		{
			dragRigidbody.SetPlane(DragPlanes.XY);
		}
		else
		{
			dragRigidbody.SetPlane(DragPlanes.YZ);
		}
		// While the held brick rises faster than 0.2, each call moves its rotation one eighth of
		// the way toward defaultQuaternion.
		if (DragRigidbody.brick != null && !(DragRigidbody.brick.obj.rigidbody.velocity.y <= 0.2f))
		{
			DragRigidbody.brick.obj.rigidbody.rotation = Quaternion.Slerp(DragRigidbody.brick.obj.rigidbody.rotation, defaultQuaternion, 0.125f);
		}
		// On release the brick floats without gravity unless it is already falling faster than 1.
		// At y velocity -1.5, gravity is restored and the phase is FLOATING; at -0.5 it hangs and
		// the phase is CAMPANNING. In side view the phase becomes CAMPANNING either way.
		if (DragRigidbody.brick == null)
		{
			brickReplace.obj.rigidbody.useGravity = false;
			if (!(brickReplace.obj.rigidbody.velocity.y >= -1f))
			{
				brickReplace.obj.rigidbody.useGravity = true;
				replaceModeLast = replaceMode;
				replaceMode = eReplacePhase.FLOATING;
			}
			else
			{
				replaceModeLast = replaceMode;
				replaceMode = eReplacePhase.CAMPANNING;
			}
			if (!interactOverhead)
			{
				replaceMode = eReplacePhase.CAMPANNING;
			}
		}
	}

	public virtual void CamPanning()
	{
		// Waits, call after call, until the camera reaches its target. Only the first arrival
		// after Replace_Start, marked by INIT, reworks approximation: layers 0 to height-2 are
		// approximated and the top full layer is de-approximated. It then aligns the drag frame
		// with the selected brick and floats.
		if (camMaster.Cam_IsAtTarget())
		{
			if (replaceModeLast == eReplacePhase.INIT)
			{
				approx.SuperApprox_RevertAll();
				approx.SuperApprox_Layers(0, towerSetUp.height - 2, 6);
				towerSetUp.DeApproximateLayer(towerSetUp.height - 1);
			}
			dragRigidbody.SetOrientation(brickSelect.brickSelected.obj.transform.localToWorldMatrix);
			if (interactOverhead)
			{
				dragRigidbody.SetPlane(DragPlanes.XZ);
			}
			else if ((brickSelect.brickFaceSelected & 1) != 0)
			{
				dragRigidbody.SetPlane(DragPlanes.XY);
			}
			else
			{
				dragRigidbody.SetPlane(DragPlanes.YZ);
			}
			dragRigidbody.ClearConstraint();
			replaceModeLast = replaceMode;
			replaceMode = eReplacePhase.FLOATING;
		}
	}

	public virtual void CamUser()
	{
		// In side view, raising the focal point above height*0.6+2 switches to overhead. At height
		// 18 that is above 12.8. Overhead drops back below height*0.6, which is 10.8, so values in
		// between change nothing.
		if (!interactOverhead)
		{
			if (inputMgr.InpMgr_GetTouchCount() == 0)
			{
				extract.EdgeFacingCam(brickSelect.brickSelected, false);
				brickSelect.BrickSelect_SetCamera3();
				replaceModeLast = replaceMode;
				replaceMode = eReplacePhase.CAMPANNING;
				userCamera.enabled = false;
			}
			if (!(camMaster.camFocalPoint.y <= towerSetUp.height * 0.6f + 2f))
			{
				interactOverhead = true;
				replaceModeLast = replaceMode;
				replaceMode = eReplacePhase.CAMPANNING;
				camMaster.camFocalPoint.y = 0f;
				camMaster.camDestPitch = 90f;
				camMaster.camDestDistance = 7f;
				userCamera.enabled = false;
			}
		}
		else if (!(camMaster.camFocalPoint.y >= towerSetUp.height * 0.6f))
		{
			interactOverhead = false;
			camMaster.camDestDistance = 10f;
			extract.EdgeFacingCam(brickSelect.brickSelected, false);
			brickSelect.BrickSelect_SetCamera3();
		}
		else
		{
			replaceMode = eReplacePhase.FLOATING;
		}
	}

	public virtual void Overhead()
	{
		// Works like Floating, but with a smaller probe size for CheckForCurrentBrick2. A moving
		// single touch turns on the user cameras without changing replaceMode, and skips the
		// placement check.
		if (inputMgr.InpMgr_GetTouchCount() == 1 && inputMgr.InpMgr_GetTouchPressed(0))
		{
			RaycastHit raycastHit = default(RaycastHit);
			raycastHit = brickSelect.CheckForCurrentBrick2(new Vector3(3f, 1.624f, 1.8f));
			if (raycastHit.collider)
			{
				replaceModeLast = replaceMode;
				replaceMode = eReplacePhase.INTERACT;
				return;
			}
		}
		else if (inputMgr.InpMgr_GetTouchCount() == 1 && !(inputMgr.InpMgr_GetTouchMove(0).magnitude <= 12f))
		{
			userCamera.enabled = true;
			zoomCamera.enabled = true;
			replaceModeLast = replaceMode;
			return;
		}
		CheckBrickPlaced();
	}

	public virtual void BlockFall()
	{
		Floating();
	}

	public virtual void Replace2()
	{
		// A brick more than 6 from the origin in x or z ends the drag and is placed again by
		// Replace_Start. That sets CAMPANNING, so the switch below pans in the same call.
		if (Mathf.Abs(brickReplace.obj.transform.position.x) > 6f || !(Mathf.Abs(brickReplace.obj.transform.position.z) <= 6f))
		{
			dragRigidbody.Terminate();
			Replace_Start();
		}
		// Phases without a case, such as INIT, do nothing here.
		switch (replaceMode)
		{
		case eReplacePhase.FLOATING:
			Floating();
			break;
		case eReplacePhase.INTERACT:
			Interact();
			break;
		case eReplacePhase.DRAGGING:
			Dragging();
			break;
		case eReplacePhase.CAMPANNING:
			CamPanning();
			break;
		case eReplacePhase.CAMUSER:
			CamUser();
			break;
		case eReplacePhase.BLOCKFALL:
			BlockFall();
			break;
		case eReplacePhase.OVERHEAD:
			Overhead();
			break;
		}
	}

	/// <summary>
	/// Freezes the brick and sets it above the tower at height*0.6+2.5. It uses the
	/// defaultQuaternion from the last Replace_Start. MovePosition takes effect on the next physics
	/// step.
	/// </summary>
	public virtual void Replace_SetBrick(BrickData brick)
	{
		brick.obj.rigidbody.useGravity = false;
		brick.obj.rigidbody.velocity = new Vector3(0f, 0f, 0f);
		brick.obj.rigidbody.angularVelocity = new Vector3(0f, 0f, 0f);
		brick.obj.rigidbody.rotation = defaultQuaternion;
		brick.obj.transform.rotation = brick.obj.rigidbody.rotation;
		brick.obj.rigidbody.MovePosition(new Vector3(0f, towerSetUp.height * 0.6f + 2.5f, 0f));
		brick.obj.AddComponent(typeof(BrickReplaceScript));
		brickReplace = brick;
	}

	/// <summary>
	/// Places brickReplace based on how many bricks the current layer holds. Counts above 2 keep
	/// the previous brickGuide and add no yaw offset.
	/// </summary>
	public virtual void Replace_Start()
	{
		RaycastHit hitInfo = default(RaycastHit);
		bool flag = default(bool);
		Vector3 vector = default(Vector3);
		int mask = 256;
		BrickData brickData = null;
		if (!ProfileManager.GetUseGyroCamera())
		{
			RepCam();
		}
		camMaster.camDestPosition.y = towerSetUp.height * 0.6f - 2f;
		camMaster.camDestFocalPoint = new Vector3(0f, towerSetUp.height * 0.6f - 4f, 0f);
		camMaster.camDestDistance = 10f;
		brickData = towerSetUp.Tower_GetNearestAveragePosition(towerSetUp.layers[towerSetUp.height - 1]);
		// The offset is 2.5 along brickData's own up axis. If that lands below brickData, the
		// brick is upside down, so the offset is flipped to keep brickReplace above it.
		brickReplace.obj.transform.position = brickData.obj.transform.TransformPoint(new Vector3(0f, 2.5f, 0f));
		if (!(brickReplace.obj.transform.position.y >= brickData.obj.transform.position.y))
		{
			brickReplace.obj.transform.position = brickData.obj.transform.TransformPoint(new Vector3(0f, -2.5f, 0f));
		}
		float num = default(float);
		Vector3 position;
		if (towerSetUp.currentLayer.brickCount == 0)
		{
			brickGuide = brickData;
			// With an empty layer the new brick is turned 90 degrees from the top full layer's
			// brick.
			num = 90f;
		}
		else if (towerSetUp.currentLayer.brickCount == 1)
		{
			brickGuide = towerSetUp.currentLayer.bricks[0];
			num = 0f;
			position = brickReplace.obj.transform.position;
			position.x = brickGuide.obj.transform.position.x;
			brickReplace.obj.transform.position = position;
			position = brickReplace.obj.transform.position;
			position.z = brickGuide.obj.transform.position.z;
			brickReplace.obj.transform.position = position;
			// Shifts the brick 1.1 along the guide's local z axis in world space. A downward ray
			// of length 5, cast from 0.5 below the brick, checks whether anything lies under it.
			// If nothing is hit, the brick moves to the mirrored side.
			brickReplace.obj.transform.position = brickReplace.obj.transform.position + (Vector3)(brickGuide.obj.transform.localToWorldMatrix.GetColumn(2) * 1.1f);
			vector = brickReplace.obj.transform.position;
			vector.y -= 0.5f;
			// The touch colliders are enabled only around the raycast and are ended right after.
			brickSelect.UpdateTouchColliders();
			flag = Physics.Raycast(vector, new Vector3(0f, -1f, 0f), out hitInfo, 5f, mask);
			if (!flag)
			{
				position = brickReplace.obj.transform.position;
				position.x = brickGuide.obj.transform.position.x;
				brickReplace.obj.transform.position = position;
				position = brickReplace.obj.transform.position;
				position.z = brickGuide.obj.transform.position.z;
				brickReplace.obj.transform.position = position;
				brickReplace.obj.transform.position = brickReplace.obj.transform.position - (Vector3)(brickGuide.obj.transform.localToWorldMatrix.GetColumn(2) * 1.1f);
			}
			brickSelect.EndTouchColliders();
		}
		else if (towerSetUp.currentLayer.brickCount == 2)
		{
			brickGuide = towerSetUp.Tower_GetNearestAveragePositionOnLayer(towerSetUp.currentLayer, towerSetUp.layers[towerSetUp.height - 1]);
			position = brickReplace.obj.transform.position;
			position.x = brickGuide.obj.transform.position.x;
			brickReplace.obj.transform.position = position;
			position = brickReplace.obj.transform.position;
			position.z = brickGuide.obj.transform.position.z;
			brickReplace.obj.transform.position = position;
			num = 0f;
			// With two bricks, the minus-z side is tried first. If the ray hits a brick whose row
			// equals height, that spot is taken, and the brick moves to the plus-z side.
			brickReplace.obj.transform.position = brickReplace.obj.transform.position - (Vector3)(brickGuide.obj.transform.localToWorldMatrix.GetColumn(2) * 1.1f);
			vector = brickReplace.obj.transform.position;
			vector.y -= 0.5f;
			brickSelect.UpdateTouchColliders();
			flag = Physics.Raycast(vector, new Vector3(0f, -1f, 0f), out hitInfo, 5f, mask);
			if (flag)
			{
				TouchColliderScript touchColliderScript = (TouchColliderScript)hitInfo.collider.gameObject.GetComponent(typeof(TouchColliderScript));
				if (touchColliderScript.brick.row == towerSetUp.height)
				{
					position = brickReplace.obj.transform.position;
					position.x = brickGuide.obj.transform.position.x;
					brickReplace.obj.transform.position = position;
					position = brickReplace.obj.transform.position;
					position.z = brickGuide.obj.transform.position.z;
					brickReplace.obj.transform.position = position;
					brickReplace.obj.transform.position = brickReplace.obj.transform.position + (Vector3)(brickGuide.obj.transform.localToWorldMatrix.GetColumn(2) * 1.1f);
				}
			}
			brickSelect.EndTouchColliders();
		}
		// Only the guide's yaw is kept. For example, a guide yaw of 30 with an empty layer gives
		// 120.
		Vector3 vector2 = default(Vector3);
		vector2 = brickGuide.obj.transform.eulerAngles;
		vector2.x = 0f;
		vector2.z = 0f;
		vector2.y += num;
		defaultQuaternion = Quaternion.Euler(vector2);
		brickReplace.obj.transform.rotation = defaultQuaternion;
		brickReplace.obj.rigidbody.rotation = defaultQuaternion;
		// The rigidbody is matched to the transform pose set above, and its motion is cleared.
		brickReplace.obj.rigidbody.position = brickReplace.obj.transform.position;
		brickReplace.obj.rigidbody.useGravity = false;
		brickReplace.obj.rigidbody.velocity = new Vector3(0f, 0f, 0f);
		brickReplace.obj.rigidbody.angularVelocity = new Vector3(0f, 0f, 0f);
		dragRigidbody.SetCentreOfMassOnly(true);
		dragRigidbody.SetPlane(DragPlanes.YZ);
		dragRigidbody.ClearConstraint();
		if (!ProfileManager.GetUseGyroCamera())
		{
			extract.EdgeFacingCam(brickSelect.brickSelected, true);
			brickSelect.BrickSelect_SetCamera3();
			userCamera.enabled = false;
		}
		// The INIT marker makes CamPanning's first arrival rework approximation.
		replaceMode = eReplacePhase.CAMPANNING;
		replaceModeLast = eReplacePhase.INIT;
		interactOverhead = false;
	}

	/// <summary>
	/// Turns the camera heading 45 degrees unless the gyro camera is on, clears the selection and
	/// approximates layers 0 through height.
	/// </summary>
	public virtual void Replace_End()
	{
		camMaster.camDestFocalPoint.x = 0f;
		camMaster.camDestFocalPoint.z = 0f;
		if (!ProfileManager.GetUseGyroCamera())
		{
			camMaster.camDestHeading += 45f;
		}
		camMaster.camDestDistance = 11f;
		camMaster.camDestPitch = 20f;
		brickSelect.Clear_Selected();
		approx.SuperApprox_RevertAll();
		approx.SuperApprox_Layers(0, towerSetUp.height, towerSetUp.height);
	}

	/// <summary>
	/// Odd heights test headings 90 and 270; even heights test 0 and 180. The heading with the
	/// smaller Cam_AngDiff magnitude wins, and a tie picks the second. For example, differences of
	/// 40 and 140 pick 90.
	/// </summary>
	public virtual void RepCam()
	{
		float num = default(float);
		float num2 = default(float);
		if ((towerSetUp.height & 1) != 0)
		{
			num = 90f;
			num2 = 270f;
		}
		else
		{
			num = 0f;
			num2 = 180f;
		}
		if (!(Mathf.Abs(camMaster.Cam_AngDiff(num)) >= Mathf.Abs(camMaster.Cam_AngDiff(num2))))
		{
			camMaster.camDestHeading = num;
		}
		else
		{
			camMaster.camDestHeading = num2;
		}
	}

	/// <summary>
	/// The per-call entry point for the replace phases.
	/// </summary>
	public virtual void RepUpdate()
	{
		Replace2();
	}

	public virtual void Main()
	{
	}
}

/*
 * Moves the orbit camera from touch input read through InputMgr. Awake gathers components and the
 * screen scale, then each frame Update chooses one of three paths by touch count. Two touches,
 * with no brick being dragged, pinch-zoom the MasterCamera distance within 5 to 15. One touch
 * drags the focal height and, unless the gyro camera is on, the heading. With no touches after a
 * touch, a released finger's last delta is applied and this component disables itself.
 */
using UnityEngine;

[System.Serializable]
public class UserCamera : MonoBehaviour
{
	public BrickSelect bs;
	public MasterCamera camMaster;
	public DragRigidbody rd;
	public InputMgr inputMgr;
	public GyroCam camGyro;

	[System.NonSerialized]
	public static TaskManagerScript taskMgr = null;
	/// <summary>
	/// Multiplies every screen-space touch delta, so drag and pinch amounts are scaled by the
	/// resolution factor.
	/// </summary>
	public Vector2 moveScale;

	public float distance = 10.0f;
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;
	public int yMinLimit = -20;
	public int yMaxLimit = 80;
	public Vector3 prevTouch = new Vector3 ();
	public float pinchDist = 0.0f;
	public bool pinch = false;
	/// <summary>
	/// Holds the previous frame's first touch index, so the zero-touch path can still query the
	/// finger that was just lifted.
	/// </summary>
	public int lastTouch1 = 0;
	public int touch1;
	public int touch2;

	//---------

	public virtual void Awake ()
	{
		GameObject appController = null;

		appController = GameObject.Find ("ApplicationController");
		taskMgr = null;
		if (appController)
			taskMgr = (TaskManagerScript)appController.GetComponent (typeof(TaskManagerScript));

		// GameControlObj must exist; if Find returns null, the GetComponent call throws.
		bs = (BrickSelect)GameObject.Find ("GameControlObj").GetComponent (typeof(BrickSelect));
		rd = (DragRigidbody)GameObject.Find ("GameControlObj").GetComponent (typeof(DragRigidbody));
		inputMgr = (InputMgr)GameObject.Find ("GameControlObj").GetComponent (typeof(InputMgr));

		camMaster = (MasterCamera)GetComponent (typeof(MasterCamera));
		camGyro = (GyroCam)GetComponent (typeof(GyroCam));
		
			
		if (taskMgr)
			moveScale = TaskManagerScript.resolutionScale;
		else
			moveScale = new Vector2 (1, 1);

		pinch = false;
	}

	//--------

	public virtual void Update ()
	{
		Vector3 pinchDelta = new Vector3 ();
		int touchCount = 0;
		float lookX = 0.0f;
		float lookY = 0.0f;
		touchCount = inputMgr.InpMgr_GetTouchCount ();
		// check against previous stored touch
		lastTouch1 = touch1;
		// find first
		touch1 = inputMgr.InpMgr_GetNextUsed (-1);
		// find 2nd (after first)
		touch2 = inputMgr.InpMgr_GetNextUsed (touch1);
		
		// check that both touches are valid
		// otherwise COULD BE END OF PINCH
		if (touchCount < 2 || touch2 == -1)
			pinch = false;
		
		// PINCHING (must be more than DRAGGING)
		if (touchCount == 2 && touch2 > -1 && DragRigidbody.brick == null) {
			// The first pinch frame only records the finger separation and does not zoom.
			if (!pinch) {
				// begin pinch
				pinch = true;

				// get distance apart at beginning
				pinchDelta = inputMgr.InpMgr_GetTouchPos (touch2) - inputMgr.InpMgr_GetTouchPos (touch1);
				pinchDelta.x *= moveScale.x;
				pinchDelta.y *= moveScale.y;
				pinchDist = pinchDelta.magnitude;

				StatLog.LogStat (EStatItem.PINCHED_TO_ZOOM, 0);
			} else {
				// maintain pinch
				// get new delta
				pinchDelta = inputMgr.InpMgr_GetTouchPos (touch2) - inputMgr.InpMgr_GetTouchPos (touch1);
				pinchDelta.x *= moveScale.x;
				pinchDelta.y *= moveScale.y;

				// pinch in
				camMaster.camDestDistance += (pinchDist - pinchDelta.magnitude) / 20.0f;
				
				if (camMaster.camDestDistance < 5.0f)
					camMaster.camDestDistance = 5.0f;
				
				if (camMaster.camDestDistance > 15.0f)
					camMaster.camDestDistance = 15.0f;
				
				// Copying the destination into the current distance makes the zoom take effect at
				// once.
				camMaster.camDistance = camMaster.camDestDistance;
				// Rebaselining means each frame applies only that frame's change in separation.
				pinchDist = pinchDelta.magnitude;
			}
		} else { // NOT PINCHING (moved after to allow start pinch and end on same check)
			if (touchCount == 1) { // DRAGGING (not 0 or >2)
				lookX = 0;
				lookY = 0;
				touch1 = inputMgr.InpMgr_GetNextUsed (-1);
				// A delta of (10, 4) with unit scale gives 6 degrees of heading and -0.1 of focal
				// height.
				lookX = inputMgr.InpMgr_GetTouchDelta (touch1).x * 0.6f;
				lookY = inputMgr.InpMgr_GetTouchDelta (touch1).y * -0.025f;

				lookX *= moveScale.x;
				lookY *= moveScale.y;

				camMaster.camFocalPoint.y += lookY;
				camMaster.camDestFocalPoint.y += lookY;
				
				// While the gyro camera is enabled, heading is left to it and only height is
				// dragged.
				if (!camGyro.enabled) {
					camMaster.camHeading += lookX;
					camMaster.camDestHeading += lookX;
				}
			} else {
				if (touchCount == 0 && lastTouch1 != -1) {
					// stop camera mvt
					if (inputMgr.InpMgr_GetTouchReleased (lastTouch1)) {
						// Only destination values get the final delta, while current values are
						// untouched.
						lookX = inputMgr.InpMgr_GetTouchDelta (lastTouch1).x * 0.6f;
						lookY = inputMgr.InpMgr_GetTouchDelta (lastTouch1).y * -0.025f;
						camMaster.camDestHeading += lookX;
						camMaster.camDestFocalPoint.y += lookY;					
					}
					
					// Update stops running until this component is enabled again.
					enabled = false;
				}
			}
		}
	}

	//--

	public virtual void CancelPinchZoom ()
	{
		// Forces the next two-finger frame to take a new baseline instead of zooming from a stale
		// separation.
		pinch = false;
	}
}

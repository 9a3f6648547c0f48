/*
 * Drives the MasterCamera from keyboard and mouse wheel by nudging its destination distance, focal
 * height and heading each frame. Distance changes are clamped to 5 to 15, the same range the touch
 * pinch uses.
 */
using UnityEngine;

[System.Serializable]
public class ZoomCamera : MonoBehaviour
{
	public MasterCamera camMaster;
	public InputMgr inputMgr;
	public GyroCam camGyro;

	[System.NonSerialized]
	public static TaskManagerScript taskMgr = null;

	//---------

	public virtual void Awake ()
	{
		GameObject appController = null;

		appController = GameObject.Find ("ApplicationController");
		taskMgr = null;
		if (appController)
			taskMgr = (TaskManagerScript)appController.GetComponent (typeof(TaskManagerScript));

		inputMgr = (InputMgr)GameObject.Find ("GameControlObj").GetComponent (typeof(InputMgr));

		camMaster = (MasterCamera)GetComponent (typeof(MasterCamera));
		camGyro = (GyroCam)GetComponent (typeof(GyroCam));
	}

	// ---------

	public virtual void Update ()
	{
		// Minus zooms out by 0.1 per frame and equals or plus zooms in, with no scaling by frame
		// time.
		if (Input.GetKey ("-") || Input.GetKey ("[-]")) {
			camMaster.camDestDistance += 0.1f;

			if (camMaster.camDestDistance < 5.0f)
				camMaster.camDestDistance = 5.0f;

			if (camMaster.camDestDistance > 15.0f)
				camMaster.camDestDistance = 15.0f;

		} 
		else if (Input.GetKey ("=") || Input.GetKey ("[+]")) {
			camMaster.camDestDistance -= 0.1f;
			
			if (camMaster.camDestDistance < 5.0f)
				camMaster.camDestDistance = 5.0f;
			
			if (camMaster.camDestDistance > 15.0f)
				camMaster.camDestDistance = 15.0f;
		} 

		if (Input.GetKey ("up"))
			camMaster.camDestFocalPoint.y += 0.1f;
		if (Input.GetKey ("down"))
			camMaster.camDestFocalPoint.y -= 0.1f;

		if (Input.GetKey ("left")) {
			// Both current and destination heading change, so keyboard rotation is immediate.
			camMaster.camHeading += 0.75f;
			camMaster.camDestHeading += 0.75f;
		} else if (Input.GetKey ("right")) {
			camMaster.camHeading -= 0.75f;
			camMaster.camDestHeading -= 0.75f;
		}

		if (Input.GetAxis ("Mouse ScrollWheel") != 0) {
			
			// A wheel value of 0.1 moves the destination 0.5 closer, then the clamp applies.
			camMaster.camDestDistance -= Input.GetAxis ("Mouse ScrollWheel") * 5.0f;
			
			if (camMaster.camDestDistance < 5.0f)
				camMaster.camDestDistance = 5.0f;
			
			if (camMaster.camDestDistance > 15.0f)
				camMaster.camDestDistance = 15.0f;
		}
	}
}

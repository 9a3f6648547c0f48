/*
 * Lets the player drag a selected brick by touch: the brick is joined by a SpringJoint to a
 * kinematic "Rigidbody dragger", and that dragger is moved across a plane each frame. RBUpdateNew
 * is the entry point. Once a touch is down and BrickSelect has a selection, it stores the brick in
 * the shared static field, calls BeginDrag to set up the joint and anchor, builds the drag plane
 * and starts the DragObjectNew coroutine. The coroutine runs while any touch remains, then
 * restores the brick's drag values and calls EndDrag, which releases the body and clears the
 * brick.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DragRigidbody : MonoBehaviour
{
	/// <summary>
	/// Spring and damper strengths applied at BeginDrag only. Each frame the coroutine replaces the
	/// spring value with one built from the static spring field.
	/// </summary>
	public float spring2 = 7.0f;
	public float damper2 = 2.7f;
	public float angularDrag = 5.0f;
	public float distance = 0.2f;
	public bool attachToCenterOfMass = true;

	[System.NonSerialized]
	public static float spring = 7.0f;
	[System.NonSerialized]
	public static float damper = 2.7f;
	[System.NonSerialized]
	public static float drag = 2.0f;

	private SpringJoint springJoint;

	[System.NonSerialized]
	public static TaskManagerScript taskMgr = null;
	[System.NonSerialized]
	public static AudioManager audioMgr = null;
	[System.NonSerialized]
	public static GameFlow gameFlow;
	[System.NonSerialized]
	public static TowerSetUp towerSetUp;
	[System.NonSerialized]
	public static BrickSelect brkSelect;
	[System.NonSerialized]
	public static InputMgr inputMgr;
	[System.NonSerialized]
	public static BrickData brick = null;

	public Matrix4x4 dragOrientation = new Matrix4x4 ();
	/// <summary>
	/// Bit mask of locked axes: bit 0 is x, bit 1 is y, bit 2 is z. For example, AddConstraint(1)
	/// sets the mask to 2, which locks y.
	/// </summary>
	public int dragConstrain = 0;
	public DragPlanes dragPlane;
	public bool drag_Terminate = false;
	public Color col;
	public Mesh mesh;
	public Vector3[] newVertices;
	public Vector2[] newUV;
	public int[] newTriangles;

	bool allow = false;
	public Plane colplane = new Plane ();
	public float oldDrag = 0;
	public float oldAngularDrag = 0;

	[System.NonSerialized]
	public static Vector3 pointOnPlanePrev;
	[System.NonSerialized]
	public static Vector3 pointOnPlane;
	[System.NonSerialized]
	public static float t = 0;
	[System.NonSerialized]
	public static float v = 0;

	public Material matArrows;

	//---------

	public virtual void create_mesh ()
	{
		// A single triangle lying flat in the XZ plane, drawn repeatedly as the arrow marker.
		mesh = new Mesh ();
		
		newVertices = new Vector3[3];
		newTriangles = new int[3];
		
		newVertices [0] = new Vector3 (-0.2f, 0.0f, -0.2f);
		newVertices [1] = new Vector3 (0.0f, 0.0f, 0.2f);
		newVertices [2] = new Vector3 (0.3f, 0.0f, -0.2f);
		
		newTriangles [0] = 0;
		newTriangles [1] = 1;
		newTriangles [2] = 2;
		
		mesh.vertices = newVertices;
		mesh.triangles = newTriangles;
	}
	
	//--------
	
	public virtual void Awake ()
	{
		GameObject appController = null;		
		appController = GameObject.Find ("ApplicationController");
		if (appController) {
			taskMgr = (TaskManagerScript)appController.GetComponent (typeof(TaskManagerScript));
			audioMgr = (AudioManager)appController.GetComponent (typeof(AudioManager));
		}
		
		create_mesh ();

		towerSetUp = (TowerSetUp)GetComponent (typeof(TowerSetUp));
		gameFlow = (GameFlow)GetComponent (typeof(GameFlow));
		brkSelect = (BrickSelect)GetComponent (typeof(BrickSelect));
		inputMgr = (InputMgr)GetComponent (typeof(InputMgr));

		enabled = false;
		
		// Clears the static brick, because RBUpdateNew refuses to start a drag while it is
		// non-null.
		if (brick != null)
			brick = null;
		
		dragPlane = DragPlanes.XY;
		dragConstrain = 0;
	}

	//--------
	
	public virtual void SetOrientation (Matrix4x4 orient)
	{
		dragOrientation = orient;
	}

	//--------
	
	public virtual void SetPlane (DragPlanes plane)
	{
		dragPlane = plane;
	}

	//--------
	
	public virtual void ClearConstraint ()
	{
		dragConstrain = 0;
	}

	//--------
	
	public virtual void AddConstraint (int axis)
	{
		dragConstrain |= (1 << axis);
	}

	//--------
	
	public virtual void SetCentreOfMassOnly (bool val)
	{
		attachToCenterOfMass = val;
	}

	//--------
	
	public virtual void Terminate ()
	{
		// set flag to false after end of mouse down mouse up
		drag_Terminate = true;
	}
	
	//--------
	
	public virtual void RBUpdateNew ()
	{
		if (!inputMgr.InpMgr_GetTouch (0)) 
			return;
		
		if (brkSelect.GetSelectedBrickData () == null) 
			return;
		
		// destroys old bug where we could select the brick we have
		// just showed with the brick hint
		if (brick != null) 
			return;
		
		brick = brkSelect.brickSelected;

		BeginDrag ();
		
		drag_Terminate = false;
		
		
		// The plane normal is a column of the orientation matrix: XY uses column 2, so the plane
		// spans columns 0 and 1. The plane passes through the grab point.
		if (dragPlane == DragPlanes.XY)
			colplane = new Plane ((Vector3)dragOrientation.GetColumn (2), brkSelect.brickSelectWorldPosition);
		else if (dragPlane == DragPlanes.XZ)
			colplane = new Plane ((Vector3)dragOrientation.GetColumn (1), brkSelect.brickSelectWorldPosition);
		else if (dragPlane == DragPlanes.YZ)
			colplane = new Plane ((Vector3)dragOrientation.GetColumn (0), brkSelect.brickSelectWorldPosition);
		
		StartCoroutine ("DragObjectNew");
	}

	//--------

	public virtual void BeginDrag ()
	{
		// Saves the corner colour so EndDrag can restore it.
		col = towerSetUp.selectedCornerObj.renderer.material.GetColor ("_Color");
		towerSetUp.selectedCornerObj.renderer.material.SetColor ("_Color", Color.white);
		
		// The dragger is created once and reused. It is kinematic, so it moves only when its
		// position is set.
		if (!springJoint) {
			Rigidbody body = null;
			GameObject go = new GameObject ("Rigidbody dragger");
			body = (Rigidbody)go.AddComponent ("Rigidbody");
			springJoint = (SpringJoint)go.AddComponent ("SpringJoint");
			body.isKinematic = true;
		}
		
		// Snaps the grab point onto the brick's bounds, then stores it in brick-local space so
		// later frames can follow it as the brick moves.
		brkSelect.brickSelectWorldPosition = brick.obj.collider.ClosestPointOnBounds (brkSelect.brickSelectWorldPosition);
		brkSelect.brickSelectPosition = brick.obj.transform.InverseTransformPoint (brkSelect.brickSelectWorldPosition);
		
		
		
		springJoint.transform.position = brkSelect.brickSelectWorldPosition;
		// resets to drag from the centre of mass on each new drag built from last
		if (attachToCenterOfMass) {
			springJoint.anchor = brick.obj.rigidbody.transform.position - brkSelect.brickSelectWorldPosition;
		} else {
			Vector3 anchor;
			
			anchor = brick.obj.transform.InverseTransformPoint (brkSelect.brickSelectWorldPosition);
			// A local x beyond ±0.8 is reset to 0, so (1.2, 0.1, 0) becomes (0, 0.1, 0).
			if (anchor.x > 0.8f || anchor.x < -0.8f)
				anchor.x = 0;
			anchor = brick.obj.transform.TransformPoint (anchor);
			springJoint.anchor = brick.obj.rigidbody.transform.position - anchor;
		}
		
		pointOnPlane = pointOnPlanePrev = brkSelect.brickSelectWorldPosition;
		
		springJoint.spring = spring2;
		springJoint.damper = damper2;
		springJoint.maxDistance = distance;
		springJoint.connectedBody = brick.obj.rigidbody;
	}

	//--------
	
	public virtual void EndDrag ()
	{
		towerSetUp.selectedCornerObj.renderer.material.SetColor ("_Color", col);
		// refuses to let go
		if (springJoint.connectedBody) {
			if (brick != null)
				springJoint.connectedBody.useGravity = true;
			brick = null;
			springJoint.connectedBody = null;
		}
	}

	//--------

	public virtual IEnumerator DragObjectNew ()
	{
		float distance;
		
		// make the object so it doesnt keep rotating
		float oldDrag = springJoint.connectedBody.drag;
		float oldAngularDrag = springJoint.connectedBody.angularDrag;
		
		bool rayResult;
		
		springJoint.connectedBody.drag = drag;
		springJoint.connectedBody.angularDrag = angularDrag;
		springJoint.connectedBody.useGravity = false;
		
		
		// The loop ends when no touch remains or when Terminate has set drag_Terminate.
		while (inputMgr.InpMgr_GetTouchCount () != 0) {
			Vector3 newPoint = new Vector3 ();
			Ray ray;
			
			if (drag_Terminate) {
				break;
			}
			
			if (dragPlane == DragPlanes.XY)
				colplane = new Plane ((Vector3)dragOrientation.GetColumn (2), brkSelect.brickSelectWorldPosition);
			else if (dragPlane == DragPlanes.XZ)
				colplane = new Plane ((Vector3)dragOrientation.GetColumn (1), brkSelect.brickSelectWorldPosition);
			else if (dragPlane == DragPlanes.YZ)
				colplane = new Plane ((Vector3)dragOrientation.GetColumn (0), brkSelect.brickSelectWorldPosition);
			
			pointOnPlanePrev = pointOnPlane;
			
			ray = Camera.main.ScreenPointToRay (inputMgr.InpMgr_GetTouchPos (0));
			// If the ray misses the plane, the previous target point is kept.
			if (colplane.Raycast (ray, out distance))
				newPoint = ray.GetPoint (distance);
			else
				newPoint = pointOnPlanePrev;
			
			// constraints do not work for ground placement
			// constrain x, y, z
			int cx = 0;
			int cy = 1;
			int cz = 2;
			
			// Each locked axis takes the grab point's coordinate.
			if ((dragConstrain & (1 << cx)) != 0)
				newPoint.x = brkSelect.brickSelectWorldPosition.x;
			if ((dragConstrain & (1 << cy)) != 0)
				newPoint.y = brkSelect.brickSelectWorldPosition.y;
			if ((dragConstrain & (1 << cz)) != 0)
				newPoint.z = brkSelect.brickSelectWorldPosition.z;
			
			pointOnPlane = newPoint;
			
			
			// NO RAYCAST THROUGH OTHER bricks
			RaycastHit hit;
			Vector3 dir;
			float mag;
			
			dir = newPoint - brick.obj.transform.position;
			mag = dir.magnitude;
			dir.Normalize ();
			
			// Casts from the brick's centre toward the target point, ignoring hits on the brick
			// itself. When something else blocks and y is locked, the dragger is not moved.
			rayResult = Physics.Raycast (brick.obj.transform.position, dir, out hit, mag);
			
			if (rayResult) {
				if (hit.rigidbody == brick.obj.rigidbody)
					rayResult = false;
			}
			
			Vector3 delta = pointOnPlane - pointOnPlanePrev;
			
			// spin object
			if ((dragConstrain & (1 << cy)) != 0) {
				float error;
				// With load 3 the result is 60, and with load 1 it is 30. The torque grows with
				// the squared movement this frame and gets a random sign.
				error = 60 - (3 - brick.load) * 15;
				if (UnityEngine.Random.Range (0.0f, 1.0f) > 0.5f)
					brick.obj.rigidbody.AddRelativeTorque (delta.sqrMagnitude * error, 0, 0);
				else
					brick.obj.rigidbody.AddRelativeTorque (delta.sqrMagnitude * -error, 0, 0);
			} else {
				// constrain on y axis only!
				if ((towerSetUp.height - 2) * 0.58f > newPoint.y)
					newPoint.y = (towerSetUp.height - 2) * 0.58f;
			}
			
			// For example, spring 7, a frame movement of 0.2 and load 2 give 7 + 3 + 0.5 = 10.5.
			float springStrength = spring + delta.magnitude * 15.0f;
			
			springStrength += (3.0f - brick.load) * 0.5f;
			
			springJoint.spring = springStrength;
			
			if (!rayResult || (dragConstrain & (1 << cy)) == 0)
				springJoint.transform.position = newPoint;
			
			float length;
			float ang;
			Quaternion quat;
			Vector3 diff;
			
			// Arrows run from the grab point on the brick toward the dragger.
			diff = brick.obj.transform.TransformPoint (brkSelect.brickSelectPosition) - springJoint.transform.position;
			
			length = diff.magnitude;
			diff.Normalize ();
			
			float arrowSpeed = length * 0.1f;
			// t grows by the square of a tenth of the length and wraps after 0.6, so the arrows,
			// spaced 0.6 apart, appear to slide.
			t += arrowSpeed * arrowSpeed;
			
			// Converts radians to degrees for a heading about the y axis.
			ang = Mathf.Atan2 (-diff.x, -diff.z) * 57.29578f;
			
			quat = Quaternion.Euler (0, ang, 0);
			
			if (t > 0.6f)
				t = 0;
			
			// For a length of 3, ii runs from 0 to 4, which draws five arrows.
			for (int ii = 0; ii < (length / 0.6f); ii++) {
				Vector3 pos;
				
				pos = brick.obj.transform.TransformPoint (brkSelect.brickSelectPosition);
				pos -= (diff * (ii * 0.6f));
				pos -= (diff * t);
				
				Graphics.DrawMesh (mesh, pos, quat, matArrows, 0);
			}
			
			yield return null;
		}
		// Resets the termination flag so the next drag is not cut short at once.
		drag_Terminate = false;
		allow = false;
		
		springJoint.connectedBody.drag = oldDrag;
		springJoint.connectedBody.angularDrag = oldAngularDrag;
		
		// The sound is stopped only if an AudioManager was found in Awake.
		if (audioMgr != null)
			AudioManager.StopSoundEffect (2);
		EndDrag ();
	}
}

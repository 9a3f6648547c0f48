/*
 * Moves the selected brick from where it was picked toward the nearest of four fixed side
 * positions, then lifts and turns it onto the tower top and hands it to Replace. Awake caches
 * sibling components and main-camera components in static fields and fills the positions.
 * SetActive must run first to pick the brick, nearest position and target rotation and to reset
 * timer; Transition is then called once per step until it switches the game phase.
 */
using UnityEngine;

[System.Serializable]
public class ReplacePrepare : MonoBehaviour
{
	[System.NonSerialized]
	public static GameFlow gameFlow;
	[System.NonSerialized]
	public static TowerSetUp towerSetUp;
	[System.NonSerialized]
	public static BrickSelect brickSelect;
	[System.NonSerialized]
	public static DragRigidbody dragRigidbody;
	[System.NonSerialized]
	public static MasterCamera camMaster;
	[System.NonSerialized]
	public static UserCamera userCamera;
	[System.NonSerialized]
	public static Approx approx;
	[System.NonSerialized]
	public static InputMgr inputMgr;
	[System.NonSerialized]
	public static Replace replace;
	
	public Vector3[] spots;
	public BrickData brick;
	public int nearest;
	public int timer;
	public Quaternion quat;
		
	public ReplacePrepare()
	{
		spots = new Vector3[4];
	}

	public void Awake()
	{
		gameFlow = (GameFlow) GetComponent( typeof(GameFlow) );
		towerSetUp = (TowerSetUp) GetComponent( typeof(TowerSetUp) );
		approx = (Approx) GetComponent( typeof(Approx) );
		brickSelect = (BrickSelect) GetComponent( typeof(BrickSelect) );
		inputMgr = (InputMgr) GetComponent( typeof(InputMgr) );
		dragRigidbody = (DragRigidbody) GetComponent( typeof(DragRigidbody) );
		replace = (Replace) GetComponent( typeof(Replace) );
		camMaster = (MasterCamera) Camera.main.GetComponent( typeof(MasterCamera) );
		userCamera = (UserCamera) Camera.main.GetComponent( typeof(UserCamera) );

		spots[0] = new Vector3( -5, 0, 0 );
		spots[1] = new Vector3( 0, 0, 5 );
		spots[2] = new Vector3( 5, 0, 0 );
		spots[3] = new Vector3( 0, 0, -5 );
	}
	
	public void SetActive()
	{
		int i;
		float d;
		Vector3 sub;
		
		// Starts large so the first squared distance under it is taken; squared distances keep the
		// order and skip a square root.
		d = 10000;
		brick = brickSelect.GetSelectedBrickData();
		
		for ( i = 0; i < 4; i++ )
		{
			float mag;
			
			// Matching the spot's height to the brick's makes only horizontal distance count.
			spots[i].y = brick.obj.transform.position.y;
			
			sub = spots[i] - brick.obj.transform.position;
			mag = sub.sqrMagnitude;
			
			if ( mag < d )
			{
				d = mag;
				nearest = i;
			}
		}

		// Gravity and leftover motion are removed so physics does not fight the position set by
		// hand in Transition.
		brick.obj.rigidbody.useGravity = false;
        brick.obj.rigidbody.velocity = Vector3.zero;
        brick.obj.rigidbody.angularVelocity = Vector3.zero;
        quat = Quaternion.identity;
        
        MoveRecorder.SetExtracted( brick );
 
        // on even tower heights the brick is turned 90deg for placement
        if ( (towerSetUp.height & 0x01 ) == 0 )
        	quat = Quaternion.identity * Quaternion.Euler( 0, 90, 0 );
        
		timer = 0;
	}

	public void Transition()
	{
		float val;
		Vector3 vec;

		// Each call closes one eighth of the remaining gap, e.g. x 8 toward spot x 0 becomes 7.
		val = ( brick.obj.transform.position.x * 7 + spots[nearest].x ) / 8;
		vec = brick.obj.transform.position;
		vec.x = val;
		brick.obj.transform.position = vec;

		val = ( brick.obj.transform.position.z * 7 + spots[nearest].z ) / 8;
		vec = brick.obj.transform.position;
		vec.z = val;
		brick.obj.transform.position = vec;

	    // Keeps the physics body at the position just written to the transform.
	    brick.obj.rigidbody.position = brick.obj.transform.position;
		
	    timer++;
	    // From step 11 the height eases toward height × 0.6, and the Slerp factor (timer−10)/10
	    // reaches 1 at step 20, fully applying quat.
	    if ( timer > 10 )
	    {
			val = ( brick.obj.transform.position.y * 7 + towerSetUp.height * 0.6f ) / 8;
			vec = brick.obj.transform.position;
			vec.y = val;
			brick.obj.transform.position = vec;
			
		    brick.obj.rigidbody.rotation = 
		        Quaternion.Slerp( brick.obj.rigidbody.rotation, quat, ( timer - 10) / 10.0f );
	    }

		// On step 26 the brick passes to Replace and the phase advances.
		if ( timer > 25 )
		{
			replace.Replace_SetBrick( brick );

			gameFlow.SetGamePhase_Replace();
		}
	}	
}

/*
 * Runs the camera and gravity side of a tower collapse. The setters record the fall direction, the
 * layer and the gravity boost. Sstart then takes the camera away from the player, aims it back
 * along the fall and can push gravity sideways. ProcessTopple, called each frame afterwards, eases
 * gravity and the camera toward their end state. Sstart must run before the first ProcessTopple,
 * because ToppleCam fills the camDirection and spinDelay that ProcessTopple reads.
 */
using UnityEngine;
public class Topple : MonoBehaviour
{
    private DragRigidbody dragRigidbody;
    private MasterCamera camMaster;
    private UserCamera userCamera;
    private ZoomCamera zoomCamera;
    private GameTimer gameTimer;
    private TowerSetUp towerSetUp;
    private TaskManagerScript taskMgrScript;
    private AudioManager audioMgr;
    /// <summary>
    /// spinDelay counts down from this value; 1 - spinDelay/spinStartDelay gives camera progress
    /// from 0 to 1 over that many seconds.
    /// </summary>
    public float spinStartDelay = 2f;
    public float spinDelay = 0;
    public float gravDest;
    public Vector3 fallDirection;
    public int pivotPoint;
    public float pivotY = 0;
    public bool gravityBoost = false;
    public float heading = 0;
    public float camDirection = 0;
    public float timer = 0;
    public float toppleStartDistance = 5;
    public float toppleEndDistance = 0;

    public void Awake()
    {
        dragRigidbody = gameObject.GetComponent<DragRigidbody>();
        towerSetUp = gameObject.GetComponent<TowerSetUp>();
        camMaster = Camera.main.GetComponent<MasterCamera>();
        userCamera = Camera.main.GetComponent<UserCamera>();
        zoomCamera = Camera.main.GetComponent<ZoomCamera>();
        gameTimer = GameObject.Find("GameControlObj").GetComponent<GameTimer>();
        taskMgrScript = GameObject.Find("ApplicationController").GetComponent<TaskManagerScript>();
        audioMgr = GameObject.Find("ApplicationController").GetComponent<AudioManager>();
        fallDirection = Vector3.zero;
        pivotPoint = -1;
    }

    public void ToppleCam(float dir)
    {
        var camAngMax = 0f;
        // The camera heads to the side opposite the fall: a dir of 90 gives 270, and a dir of -90
        // gives 90.
        camMaster.camDestHeading = Mathf.Repeat(dir + 180, 360);
        spinDelay = spinStartDelay;
        // A tower height of 18 gives 18.9, which is capped to 13.8; ProcessTopple later raises it
        // to at least 10.
        toppleEndDistance = Mathf.Min(towerSetUp.height * 1.05f, 13.8f);
        camAngMax = 0.6f;
        if (camMaster.Cam_AngDiff(camMaster.camDestHeading) <= 0) camDirection = camAngMax; else camDirection = -camAngMax;
    }

    public void Sstart()
    {
        gravDest = -180;
        userCamera.enabled = false;
        zoomCamera.enabled = false;
        camMaster.camDestFocalPoint.x = fallDirection.x * 5;
        camMaster.camDestFocalPoint.z = fallDirection.z * 5;
        // y is cleared before the boost is applied, so the boost pushes gravity only horizontally.
        fallDirection.y = 0;
        dragRigidbody.Terminate();
        // The default pivotPoint of -1 gives 0.5; a layer of 4 gives 3.
        pivotY = pivotPoint * 0.5f + 1;
        camMaster.camDestPosition.y = pivotY;
        camMaster.camDestFocalPoint.y = pivotY;
        camMaster.camDestDistance = toppleStartDistance;
        heading = Mathf.Atan2(fallDirection.x, fallDirection.z);
        // Atan2 returns radians, which are converted to degrees for ToppleCam.
        ToppleCam(heading * 180 / 3.141f);
        if(gravityBoost) Physics.gravity += fallDirection * 52f;
        timer = 0;
    }

    public void ProcessTopple(int stage)
    {
        // Stage 1 holds both the timer and the spin countdown, which freezes camera progress.
        if (stage != 1) timer += Time.deltaTime;
        // Gravity y moves an eighth of the way to gravDest on each call; from -9.81, the first
        // call gives about -31.1. x and z shrink by 2% per call, which fades the boost.
        var g = (gravDest + Physics.gravity.y * 7f) / 8;
        var v = Physics.gravity;
        v.y = g;
        Physics.gravity = v;
        g = Physics.gravity.x * 0.98f;
        v = Physics.gravity;
        v.x = g;
        Physics.gravity = v;
        g = Physics.gravity.z * 0.98f;
        v = Physics.gravity;
        v.z = g;
        Physics.gravity = v;
        Environment.Shadow_Fade();
        if (stage != 1) spinDelay = Mathf.Max(spinDelay - Time.deltaTime, 0);
        toppleEndDistance = Mathf.Max(toppleEndDistance, 10);
        toppleStartDistance = Mathf.Max(toppleStartDistance, 10);
        // The heading is added per call rather than per second, ramping from 0 up to camDirection
        // as progress reaches 1.
        camMaster.camDestHeading += camDirection * Mathf.Lerp(0, 1, 1 - (spinDelay / spinStartDelay));
        camMaster.camDestDistance = Mathf.Lerp(toppleStartDistance, toppleEndDistance, 1 - (spinDelay / spinStartDelay));
        camMaster.camDestFocalPoint.y = Mathf.Lerp(pivotY, 0.6f, 1 - (spinDelay / spinStartDelay));
        camMaster.camDestPosition.y = Mathf.Lerp(pivotY, pivotY * 2, 1 - (spinDelay / spinStartDelay));
    }

    public void SetDirection(Vector3 dir) => fallDirection = dir.normalized;
    public void SetLayer(int height) => pivotPoint = height;
    public void SetGravityBoost(bool flag) => gravityBoost = flag;
}

/*
 * Tracks which tower brick the player has selected and which side of it was touched, and steers
 * the shared MasterCamera toward that brick. Touch rays hit either per-brick touch colliders
 * (BrickUnder) or a pivot box placed on the selected brick (CheckForCurrentBrick,
 * CheckForCurrentBrick2). These calls store the hit point, and SetBrickSelected converts it to
 * brick-local space to pick a face. The manager references are static fields filled in Awake, so
 * every instance shares them. Selecting adds a BrickSelectedScript and a coloured corner marker to
 * the brick, and Clear_Selected removes both and restores the neighbouring layers' load colours.
 */
using UnityEngine;

[System.Serializable]
public class BrickSelect
    : MonoBehaviour {
    /// <summary>
    /// These references are static, so the values set by the most recent Awake are shared by every
    /// BrickSelect and can be read without an instance.
    /// </summary>
    [System.NonSerialized]
    public static TaskManagerScript taskMgr = null;
    [System.NonSerialized]
    public static AudioManager audioMgr = null;
    [System.NonSerialized]
    public static TowerSetUp towerSetUp = null;
    [System.NonSerialized]
    public static MasterCamera camMaster = null;
    [System.NonSerialized]
    public static GameFlow gameFlow = null;
    [System.NonSerialized]
    public static Replace replace = null;
    [System.NonSerialized]
    public static Approx approx = null;
    [System.NonSerialized]
    public static InputMgr inputMgr = null;
    [System.NonSerialized]
    public static ArcadeScript arcadeScript = null;
    /// <summary>
    /// Indexed by BrickData.load when colouring the corner marker, so load values must stay within
    /// 0 to 3. Entry 0 is white and higher loads are increasingly saturated red.
    /// </summary>
    [System.NonSerialized]
    public static Color[] tightnessColors =
        new Color[] {
            new Color(1f, 1f, 1f), new Color(1f, 0.45f, 0.45f),
            new Color(1f, 0.3f, 0.3f), new Color(1f, 0f, 0f),
        };

    /// <summary>
    /// Holds -10 whenever nothing is selected. The getters below test this value rather than
    /// brickSelected.
    /// </summary>
    public int brickSelectedID;
    public BrickData brickSelected;
    /// <summary>
    /// Hit point in the selected brick's local space; GetSelectedFaceFromPos reads its x and z.
    /// </summary>
    public Vector3 brickSelectPosition;
    /// <summary>
    /// Fixed when a brick is selected. brickFaceTouched, below, is updated by every
    /// CheckForCurrentBrick2 ray without changing this value.
    /// </summary>
    public int brickFaceSelected;
    public int brickFaceTouched;
    /// <summary>
    /// World hit point from the latest raycast. SetBrickSelected depends on it already belonging to
    /// the brick being selected.
    /// </summary>
    public Vector3 brickSelectWorldPosition;
    public float brickSelectDistance;
    public Color col;
    public GameObject TouchCollider;
    /// <summary>
    /// One touch collider per brick, indexed the same way as towerSetUp.newBricks.
    /// </summary>
    public GameObject[] brickTouchCollider;

    public virtual void Awake() {
        GameObject app = null;
        // The task and audio managers come from the ApplicationController object and keep their
        // previous values if that object is absent. The rest must sit on this GameObject or on the
        // main camera.
        app = GameObject.Find("ApplicationController");
        if (((bool)app)) {
            taskMgr = (app.GetComponent(typeof(TaskManagerScript)) as TaskManagerScript);
            audioMgr = (app.GetComponent(typeof(AudioManager)) as AudioManager);
        }

        gameFlow = (this.gameObject.GetComponent(typeof(GameFlow)) as GameFlow);
        arcadeScript = ((this.GetComponent(typeof(ArcadeScript))) as ArcadeScript);
        inputMgr = (this.gameObject.GetComponent(typeof(InputMgr)) as InputMgr);
        towerSetUp = (this.gameObject.GetComponent(typeof(TowerSetUp)) as TowerSetUp);
        approx = (this.gameObject.GetComponent(typeof(Approx)) as Approx);
        replace = (this.gameObject.GetComponent(typeof(Replace)) as Replace);
        camMaster = ((Camera.main.GetComponent(typeof(MasterCamera))) as MasterCamera);
        brickSelectedID = -10;
        // The component is disabled at once, so Start, and the Clear_Selected it calls, runs only
        // after something enables it.
        this.enabled = false;
    }

    /// <summary>
    /// Clones the TouchCollider prefab 54 times, once per entry of towerSetUp.newBricks, so Awake
    /// must have found towerSetUp and newBricks must already hold at least 54 bricks. Each clone is
    /// named TC0 to TC53, given its index and brick, and sized to one brick. It stays inactive
    /// until UpdateTouchColliders.
    /// </summary>
    public virtual void CreateTouchColliders() {
        int i = 0;
        brickTouchCollider = new GameObject[54];
        for (i = 0; (i < 54); i++) {
            BoxCollider col = null;
            TouchColliderScript tc = null;
            brickTouchCollider[i] = (GameObject)(GameObject.Instantiate(TouchCollider, Vector3.zero, Quaternion.identity));
            brickTouchCollider[i].name =
                System.String.Concat("TC", i);
            tc = (brickTouchCollider[i].GetComponent(typeof(TouchColliderScript)) as TouchColliderScript);
            tc.id = i;
            tc.brick = towerSetUp.newBricks[i];
            col = (brickTouchCollider[i].GetComponent(typeof(BoxCollider)) as BoxCollider);
            col.center = new Vector3(0, 0, 0);
            col.size = new Vector3(towerSetUp.brickLength, towerSetUp.brickHeight, towerSetUp.brickSize);
            brickTouchCollider[i].active = false;
        }
    }

    /// <summary>
    /// Activates every touch collider and snaps it to its brick's current position and rotation.
    /// Call this after CreateTouchColliders and again after bricks move, because the clones are not
    /// parented to the bricks.
    /// </summary>
    public virtual void UpdateTouchColliders() {
        int i = 0;
        for (i = 0; (i < 54); i++) {
            brickTouchCollider[i].active = true;
            brickTouchCollider[i].transform.position = towerSetUp.newBricks[i].obj.transform.position;
            brickTouchCollider[i].transform.rotation = towerSetUp.newBricks[i].obj.transform.rotation;
        }
    }

    /// <summary>
    /// Deactivates every touch collider. They stay allocated for the next UpdateTouchColliders.
    /// </summary>
    public virtual void EndTouchColliders() {
        int i = 0;
        for (i = 0; (i < 54); i++) {
            brickTouchCollider[i].active = false;
        }
    }

    public virtual void Start() {
        Clear_Selected();
    }
    /// <summary>
    /// Does nothing while the ID is -10, so calls after the first do nothing. Otherwise it re-runs
    /// Layer_VisualiseLoad on the layers below, at and above the brick's row, which
    /// BS_SetApproxForInteractions recolours with its Specific variants. It then removes the
    /// BrickSelectedScript and resets the selection.
    /// </summary>
    public virtual void Clear_Selected() {
        if (brickSelectedID != -10) {
            if (((bool)brickSelected.obj)) {
                if (brickSelected.row > 0) {
                    towerSetUp.Layer_VisualiseLoad(towerSetUp.layers[(brickSelected.row - 1)]);
                }
                if (brickSelected.row > -1) {
                    towerSetUp.Layer_VisualiseLoad(towerSetUp.layers[brickSelected.row]);
                    towerSetUp.Layer_VisualiseLoad(towerSetUp.layers[(brickSelected.row + 1)]);
                }
                BrickSelectedScript selectedBScript = null;
                selectedBScript = (brickSelected.obj.GetComponent(typeof(BrickSelectedScript)) as BrickSelectedScript);
                if (((bool)selectedBScript)) {
                    UnityEngine.Object.Destroy(selectedBScript);
                }
            }
            brickSelected = null;
            brickSelectedID = -10;
            // The marker is hidden and unparented even when the brick object no longer exists,
            // because SetBrickSelected parented it to the brick.
            towerSetUp.selectedCornerObj.active = false;
            towerSetUp.selectedCornerObj.transform.parent = null;
        }
    }

    public virtual int GetSelectedBrickDataID() {
        return brickSelectedID;
    }

    public virtual BrickData GetSelectedBrickData() {
        // The ID is tested rather than the reference, so null comes back whenever the ID is -10.
        if (brickSelectedID == -10) {
            return null;
        }
        else {
            return brickSelected;
        }
    }

    public virtual int BrickSelect_GetFaceSelected() {
        // Returns 0 when nothing is selected. 0 is also the face given to a hit beyond +1.3 on
        // local x.
        if (brickSelectedID == -10) {
            return 0;
        }
        else {
            return brickFaceSelected;
        }
    }

    /// <summary>
    /// Aims the camera at the selected brick: the focal point is the brick's centre, the camera
    /// height is level with it and the pitch is 20 degrees. camDestHeading is not changed.
    /// </summary>
    public virtual void BrickSelect_SetCamera() {
        float aTar = 0;
        float s = 0;
        Transform t = null;
        Vector3 tx = new Vector3();
        t = brickSelected.obj.transform;
        tx = t.InverseTransformPoint(new Vector3(0, t.position.y, 0));
        s = t.rotation.eulerAngles.y;
        float d1 = 0;
        float d2 = 0;
        camMaster.camDestPitch = 20;
        camMaster.camDestPosition.y = t.position.y;
        camMaster.camDestFocalPoint = t.position;
    }

    /// <summary>
    /// Works like BrickSelect_SetCamera but also picks a heading from the selected face and s, the
    /// brick's world yaw. tx is the point on the world Y axis at the brick's height, in brick-local
    /// space. The sign of tx.z chooses between the two offsets for faces 0 and 2. Example: s = 90,
    /// face 0 and tx.z &lt; 0 give aTar = -30, which MasterCamera.Update wraps to 330.
    /// </summary>
    public virtual void BrickSelect_SetCamera2() {
        float aTar = 0;
        float s = 0;
        Transform t = null;
        Vector3 tx = new Vector3();
        t = brickSelected.obj.transform;
        tx = t.InverseTransformPoint(new Vector3(0, t.position.y, 0));
        s = t.rotation.eulerAngles.y;
        float d1 = 0;
        float d2 = 0;
        camMaster.camDestPitch = 20;
        if ((brickFaceSelected == 0)) {
            if (tx.z < 0) {
                aTar = (s - 120);
            }
            else {
                aTar = (s - 60);
            }
        }
        else {
            if ((brickFaceSelected == 2)) {
                if (tx.z > 0) {
                    aTar = (s + 60);
                }
                else {
                    aTar = (s + 120);
                }
            }
            else {
                // Face 3 and any other face each have two candidate headings, and Cam_AngDiff
                // keeps the one that needs the smaller turn. Example: with camHeading 100 and s
                // 90, 135 (difference 35) beats 45 (difference -55).
                if ((brickFaceSelected == 3)) {
                    d1 = camMaster.Cam_AngDiff((s + 45));
                    d2 = camMaster.Cam_AngDiff((s - 45));
                    if ((Mathf.Abs(d1) < Mathf.Abs(d2))) {
                        aTar = (s + 45);
                    }
                    else {
                        aTar = (s - 45);
                    }
                }
                else {
                    d1 = camMaster.Cam_AngDiff((s + 235));
                    d2 = camMaster.Cam_AngDiff((s - 235));
                    if ((Mathf.Abs(d1) < Mathf.Abs(d2))) {
                        aTar = (s + 235);
                    }
                    else {
                        aTar = (s - 235);
                    }
                }
            }
        }
        camMaster.camDestHeading = aTar;
        camMaster.camDestPosition.y = t.position.y;
        camMaster.camDestFocalPoint = t.position;
    }

    /// <summary>
    /// s is the heading of the brick's local X axis, taken from column 0 of its local-to-world
    /// matrix with Atan2 and converted to degrees. The target is s offset by -90, +90, 0 or -180
    /// for face 0, face 2, face 3 and any other face. Example: a brick whose X axis points along
    /// world +X gives s = 0, so face 2 yields 90.
    /// </summary>
    public virtual void BrickSelect_SetCamera3() {
        float aTar = 0;
        float s = 0;
        Transform t = null;
        float d1 = 0;
        float d2 = 0;
        t = brickSelected.obj.transform;
        Vector3 f = new Vector3();
        f = ((Vector3)(t.localToWorldMatrix.GetColumn(0)));
        s = Mathf.Atan2(-f.z, f.x) * 57.29578f;
        camMaster.camDestPitch = 30;
        if ((brickFaceSelected == 0)) {
            aTar = (s - 90);
        }
        else {
            if ((brickFaceSelected == 2)) {
                aTar = (s + 90);
            }
            else {
                if ((brickFaceSelected == 3)) {
                    aTar = s;
                }
                else {
                    aTar = (s - 180);
                }
            }
        }
        // With the gyro camera setting on, only pitch, height and focal point change here, and
        // camDestHeading keeps its current value.
        if (!ProfileManager.GetUseGyroCamera()) {
            camMaster.camDestHeading = aTar;
        }
        // Camera height and focal point sit 4 units below the brick. MasterCamera clamps the focal
        // height to at least 1.
        camMaster.camDestPosition.y = (t.position.y - 4);
        camMaster.camDestFocalPoint = t.position;
        camMaster.camDestFocalPoint.y = (camMaster.camDestFocalPoint.y - 4);
    }

    public virtual void SetSelectedFace(int face) {
        brickFaceSelected = face;
    }

    /// <summary>
    /// Classifies brickSelectPosition: x above +1.3 is face 0 and x below -1.3 is face 2. Otherwise
    /// z &gt; 0 gives face 1 and anything else gives face 3. Example: (2, 0, 0.3) gives 0 and (0.5,
    /// 0, -0.2) gives 3. The 3-long pivot box in CheckForCurrentBrick spans x from -1.5 to 1.5.
    /// </summary>
    public virtual int GetSelectedFaceFromPos() {
        int i = 0;
        if ((brickSelectPosition.x > 1.3f)) {
            i = 0;
        }
        else {
            if ((brickSelectPosition.x < -1.3f)) {
                i = 2;
            }
            else {
                if ((brickSelectPosition.z > 0)) {
                    i = 1;
                }
                else {
                    i = 3;
                }
            }
        }
        return i;
    }

    /// <summary>
    /// Records a hit on a brick without touching the selected face or the corner marker. The local
    /// position is stored here so that a later GetSelectedFaceFromPos uses this hit. Arcade block
    /// parameters are updated only when the task manager exists and reports arcade mode.
    /// </summary>
    public virtual void SetSelection(BrickData brick, RaycastHit hit) {
        this.brickSelected = brick;
        this.brickSelectedID = brick.id;
        this.brickSelectWorldPosition = hit.point;
        this.brickSelectPosition = brick.obj.transform.InverseTransformPoint(hit.point);
        this.brickSelectDistance = hit.distance;
        AudioManager audioMgr = (Camera.main.GetComponent(typeof(AudioManager)) as AudioManager);
        if ((((bool)taskMgr)) && (taskMgr.GetGameModeArcade())) {
            arcadeScript.SetSelectedBlockParameters(brickSelected);
        }
    }

    public virtual void BrickSelect_SetSelected(BrickData brick) {
        // Clears the selection, then stores brick and its ID before SetBrickSelected. Since
        // brickSelected is then non-null, SetBrickSelected clears once more before selecting
        // again. A null brick ends with nothing selected. The final 0.01 scale replaces the 0.012
        // set by SetBrickSelected.
        this.Clear_Selected();
        this.brickSelected = brick;
        if (brick != null) {
            this.brickSelectedID = brick.id;
            MoveRecorder.SetBrick(this.brickSelectedID);
        }
        this.SetBrickSelected(brick);
        towerSetUp.selectedCornerObj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    /// <summary>
    /// Relies on the stored brickSelectWorldPosition, so the raycast that found this brick must run
    /// first; the face is derived from that point. The corner marker takes the brick's pose, is
    /// parented so it moves with the brick and is coloured by load. The added BrickSelectedScript
    /// is what Clear_Selected later destroys.
    /// </summary>
    public virtual void SetBrickSelected(BrickData brick) {
        if ((this.brickSelected != null)) {
            this.Clear_Selected();
        }
        if (brick == null) {
            return;
        }
        this.DebugRigidBody(brick);
        this.brickSelected = brick;
        this.brickSelectedID = brickSelected.id;
        this.brickSelectPosition = brickSelected.obj.transform.InverseTransformPoint(brickSelectWorldPosition);
        MoveRecorder.SetBrick(this.brickSelectedID);
        this.SetSelectedFace(this.GetSelectedFaceFromPos());
        towerSetUp.selectedCornerObj.active = true;
        towerSetUp.selectedCornerObj.transform.position = brick.obj.transform.position;
        towerSetUp.selectedCornerObj.transform.rotation = brick.obj.transform.rotation;
        towerSetUp.selectedCornerObj.transform.parent = brick.obj.transform;
        towerSetUp.selectedCornerObj.transform.localScale = new Vector3(0.012f, 0.012f, 0.012f);
        towerSetUp.selectedCornerObj.renderer.material.SetColor("_Color", tightnessColors[brickSelected.load]);
        brickSelected.obj.AddComponent(typeof(BrickSelectedScript));
    }

    public virtual void Highlight(BrickData brick) {
    }

    public virtual void HighlightOff() {
    }

    /// <summary>
    /// Casts from the screen position of touch 0, not from pos, against layer 8 only and up to 100
    /// units. On a hit it stores the world point and distance for SetBrickSelected and returns the
    /// brick held by the hit object's TouchColliderScript; otherwise it returns null.
    /// </summary>
    public virtual BrickData BrickUnder(Vector3 pos) {
        BrickData res = null;
        RaycastHit hit = new RaycastHit();
        int layer = (1<<8);
        if (Physics.Raycast(Camera.main.ScreenPointToRay(inputMgr.InpMgr_GetTouchPos(0)), out hit, 100, layer)) {
            TouchColliderScript tsc = null;
            tsc = (hit.collider.gameObject.GetComponent(typeof(TouchColliderScript)) as TouchColliderScript);
            brickSelectWorldPosition = hit.point;
            this.brickSelectDistance = hit.distance;
            res = tsc.brick;
        }
        else {
            res = null;
        }
        return res;
    }

    /// <summary>
    /// Reverts all super-approximation, then de-approximates the selected row, the row above and,
    /// if one exists, the row below. The row below also gets Layer_VisualiseLoadSpecific with 1.
    /// For a load-0 brick, neighbouring rows within bounds get the Specific2 pass with 0. Last,
    /// approximation is forced on rows far from the brick: for row 5 in a tower of height 18 the
    /// two calls receive (8, 17, 10) and (0, 2, 17).
    /// </summary>
    public virtual void BS_SetApproxForInteractions() {
        approx.SuperApprox_RevertAll();
        towerSetUp.DeApproximateLayer(brickSelected.row);
        towerSetUp.DeApproximateLayer((brickSelected.row + 1));
        if (((brickSelected.row - 1)) >= 0) {
            towerSetUp.DeApproximateLayer((brickSelected.row - 1));
            towerSetUp.Layer_VisualiseLoadSpecific(towerSetUp.layers[(brickSelected.row - 1)], 1);
        }
        if (brickSelected.load == 0) {
            if (brickSelected.row < (towerSetUp.height - 2)) {
                towerSetUp.Layer_VisualiseLoadSpecific2(towerSetUp.layers[(brickSelected.row + 1)], 0);
            }
            if ((brickSelected.row > 0)) {
                towerSetUp.Layer_VisualiseLoadSpecific2(towerSetUp.layers[(brickSelected.row - 1)], 0);
            }
        }
        approx.SuperApprox_LayersForce((brickSelected.row + 3), (towerSetUp.height - 1), 10);
        approx.SuperApprox_LayersForce(0, Mathf.Max((brickSelected.row - 3), 0), (towerSetUp.height - 1));
    }

    /// <summary>
    /// Requires a selection. It puts this object on the brick's pose, resizes the tower's pivot box
    /// to size and raycasts touch 0 against that collider alone, up to 100 units. The hit is stored
    /// in world and local form, and its face goes into brickFaceTouched. On a miss, the default
    /// hit, with a zero point and zero distance, is stored and returned.
    /// </summary>
    public virtual RaycastHit CheckForCurrentBrick2(Vector3 size) {
        int selectedFace = 0;
        RaycastHit hit = new RaycastHit();
        bool hitPivot = false;
        Ray r = new Ray();
        Camera mainCamera = FindCamera();
        BoxCollider pivotCollider = null;
        pivotCollider = towerSetUp.pivotCollider;
        this.transform.position = brickSelected.obj.transform.position;
        this.transform.rotation = brickSelected.obj.transform.rotation;
        pivotCollider.center = Vector3.zero;
        pivotCollider.size = size;
        Vector3 vector = inputMgr.InpMgr_GetTouchPos(0);
        hitPivot = pivotCollider.Raycast(mainCamera.ScreenPointToRay(vector), out hit, 100f);
        brickSelectWorldPosition = hit.point;
        brickSelectPosition = brickSelected.obj.transform.InverseTransformPoint(hit.point);
        this.brickSelectDistance = hit.distance;
        selectedFace = GetSelectedFaceFromPos();
        brickFaceTouched = selectedFace;
        return hit;
    }

    /// <summary>
    /// Sets things up like CheckForCurrentBrick2 but with a fixed 3 by 0.5 by 1 box. A box hit
    /// passes through SetSelection and returns early only on the frame touch 0 is pressed and a
    /// brick is selected.
    /// </summary>
    public virtual void CheckForCurrentBrick() {
        Vector3 vector = new Vector3();
        int selectedFace = 0;
        RaycastHit hit = new RaycastHit();
        bool hitPivot = false;
        bool mod = false;
        Ray r = new Ray();
        Camera mainCamera = FindCamera();
        BoxCollider pivotCollider = null;
        bool dragOn = false;
        pivotCollider = towerSetUp.pivotCollider;
        this.transform.position = brickSelected.obj.transform.position;
        this.transform.rotation = brickSelected.obj.transform.rotation;
        pivotCollider.center = Vector3.zero;
        pivotCollider.size = new Vector3(3, 0.5f, 1);
        if (inputMgr.InpMgr_GetTouchPressed(0)) {
            mod = false;
            vector = inputMgr.InpMgr_GetTouchPos(0);
            dragOn = false;
            if ((((object)GetSelectedBrickData()) != null)) {
                hitPivot = pivotCollider.Raycast(mainCamera.ScreenPointToRay(vector), out hit, 100);
                if (hitPivot) {
                    dragOn = true;
                    if (dragOn) {
                        this.SetSelection(this.brickSelected, hit);
                        return;
                    }
                }
            }
        }
        if ((inputMgr.InpMgr_GetTouchCount())==1) {
            Vector3 v1 = new Vector3();
            v1 = (inputMgr.InpMgr_GetTouchPos(0) - vector);
            if ((v1.magnitude > 12)) {
                mod = true;
            }
        }
    }

    /// <summary>
    /// Prefers a camera on this GameObject, through the legacy camera property, and otherwise uses
    /// Camera.main.
    /// </summary>
    public virtual Camera FindCamera() {
        if (!(this.camera)) {
            return Camera.main;
        }
        else {
            return this.camera;
        }
    }

    public virtual void DebugRigidBody(BrickData brick) {
    }

    public virtual void Main() {
    }

}

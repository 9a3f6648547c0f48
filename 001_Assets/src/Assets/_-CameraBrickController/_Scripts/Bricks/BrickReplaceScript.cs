/*
 * Watches a brick that is being put back on the tower and decides when the move is over. Awake
 * caches the shared controllers in static fields and looks up this brick's data. Update ends the
 * drag and raises the shared resetFlag when the brick leaves a height band set by the tower
 * height. Once no brick is dragged, it calls Replace_Start. Collision callbacks end the drag when
 * the brick sinks below the top row, and remove this component once the brick rests level on row
 * height-1. Every hit also plays a sound scaled by impact speed.
 */
using UnityEngine;

[System.Serializable]
public class BrickReplaceScript
    : MonoBehaviour {
    [System.NonSerialized]
    public static GameFlow gameFlow = null;
    [System.NonSerialized]
    public static TowerSetUp towerSetUp = null;
    [System.NonSerialized]
    public static BrickSelect brickSelect = null;
    [System.NonSerialized]
    public static DragRigidbody dragger = null;
    [System.NonSerialized]
    public static Replace replace = null;
    [System.NonSerialized]
    public static GameObject ground = null;

    public BrickData brick;
    /// <summary>
    /// Static, so one flag is shared by every instance, and each Awake clears it again.
    /// </summary>
    [System.NonSerialized]
    public static bool resetFlag = false;

    public virtual void Awake() {
        gameFlow = ((GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow))) as GameFlow);
        towerSetUp = ((GameObject.Find("GameControlObj").GetComponent(typeof(TowerSetUp))) as TowerSetUp);
        brickSelect = ((GameObject.Find("GameControlObj").GetComponent(typeof(BrickSelect))) as BrickSelect);
        dragger = ((GameObject.Find("GameControlObj").GetComponent(typeof(DragRigidbody))) as DragRigidbody);
        replace = ((GameObject.Find("GameControlObj").GetComponent(typeof(Replace))) as Replace);
        ground = GameObject.Find("GroundPlane");
        this.brick = towerSetUp.BrickGetFromObj(this.gameObject);
        resetFlag = false;
    }

    public virtual void Update() {
        if (brickSelect.GetSelectedBrickData() == null) {
            return;
        }
        // Replace_Start waits until no brick is dragged, so a flag raised during a drag only takes
        // effect after Terminate has released it.
        if (resetFlag && (DragRigidbody.brick == null)) {
            resetFlag = false;
            replace.Replace_Start();
        }
        else {
            // The band is set by tower height: with height 10, the lower bound is (10-3)*0.58 =
            // 4.06 and the upper bound is 10*0.58+5 = 10.8. Falling below it only counts while a
            // brick is dragged, but rising above it always raises the flag.
            if (this.gameObject.rigidbody.position.y < (((towerSetUp.height - 3)) * 0.58f)) {
                if (DragRigidbody.brick != null) {
                    resetFlag = true;
                    dragger.Terminate();
                }
            }
            else {
                if (this.gameObject.rigidbody.position.y > ((towerSetUp.height * 0.58f) + 5)) {
                    resetFlag = true;
                    if (DragRigidbody.brick != null) {
                        dragger.Terminate();
                    }
                }
            }
        }
    }

    public virtual void OnCollisionStay(Collision collisionInfo) {
        BrickData hitBrick = null;
        int hitBrickRow = 0;
        hitBrick = towerSetUp.BrickGetFromObj(collisionInfo.gameObject);
        if (hitBrick != null) {
            hitBrickRow = hitBrick.row;
        }
        // A hit on an object that is not a brick falls back to row 0, so p is the first brick of
        // row 0 or of the row that was hit.
        Transform p = towerSetUp.layers[hitBrickRow].bricks[0].obj.transform;
        if (DragRigidbody.brick != null) {
            // Only a hit on row index height counts here, and only when this brick is more than
            // half a brick height below that row's first brick.
            if (hitBrickRow == towerSetUp.height) {
                if (this.gameObject.transform.position.y < (p.position.y - (towerSetUp.brickHeight * 0.5f))) {
                    dragger.Terminate();
                }
            }
        }
        else {
            if (hitBrickRow == (towerSetUp.height - 1)) {
                if (this.gameObject.transform.position.y > p.position.y) {
                    float a = towerSetUp.UpVec_Diff(p.localToWorldMatrix.GetColumn(1), this.gameObject.transform.localToWorldMatrix.GetColumn(1));
                    if (Mathf.Abs(a) < 0.05235988f) {
                        // Destroying this component, not its GameObject, leaves the brick in place
                        // but stops these checks for it.
                        if (towerSetUp._CheckPivotBrick(brick, towerSetUp.layers[(towerSetUp.height - 1)])) {
                            UnityEngine.Object.Destroy(this);
                        }
                    }
                }
            }
        }
    }

    public virtual void OnCollisionEnter(Collision collisionInfo) {
        if (DragRigidbody.brick != null) {
            BrickData hitBrick = null;
            int hitBrickRow = 0;
            hitBrick = towerSetUp.BrickGetFromObj(collisionInfo.gameObject);
            if (hitBrick != null) {
                hitBrickRow = hitBrick.row;
            }
            Transform p = towerSetUp.layers[hitBrickRow].bricks[0].obj.transform;
            if (hitBrickRow == towerSetUp.height) {
                if (this.gameObject.transform.position.y < (p.position.y - (towerSetUp.brickHeight * 0.5f))) {
                    dragger.Terminate();
                }
            }
        }
        // The impact volume runs from 0 to 0.65 and comes from the relative collision speed, using
        // the 0.5 and 5 limits.
        float v = Controls.Interpclamp(0f, 0.65f, collisionInfo.relativeVelocity.magnitude, 0.5f, 5f);
        AudioManager.Play(AudioTag.SOUNDFX, 17, UnityEngine.Random.Range(0.8f, 1.2f), v, false);
        AudioManager.Volume(AudioTag.SOUNDFX, 17, v);
    }

    public virtual void Main() {
    }

}

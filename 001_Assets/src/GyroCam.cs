/*
 * Turns device rotation from MotLibPlugin into camera targets on the MasterCamera on the same
 * object. Begin records the current heading as an offset. Each Update that has sensor data then
 * derives a heading from the rotation matrix, adds the offset and, during the extract phase, also
 * sets the pitch.
 */
using UnityEngine;

[System.Serializable]
public class GyroCam
    : MonoBehaviour {
    public BrickSelect bs;
    public MasterCamera camMaster;
    public GameFlow gameFlow;
    public float camHeadingOffset;

    /// <summary>
    /// Expects a GameControlObj carrying BrickSelect and GameFlow, and a MasterCamera on this
    /// object.
    /// </summary>
    public virtual void Awake() {
        bs = ((GameObject.Find("GameControlObj").GetComponent(typeof(BrickSelect))) as BrickSelect);
        gameFlow = ((GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow))) as GameFlow);
        camMaster = ((this.GetComponent(typeof(MasterCamera))) as MasterCamera);
    }

    public virtual void Begin() {
        camHeadingOffset = camMaster.camHeading;
    }

    public virtual void Update() {
        Matrix4x4 m;
        Vector3 v;
        float r2d;
        // Frames without sensor data leave the camera targets unchanged.
        if ((MotLibPlugin.MotLib_DataAvailable())==0) {
            return;
        }
        m = MotLibPlugin.MotLib_GetRotation(0);
        r2d = (180 / Mathf.PI);
        // Whichever of rows 1 and 2 has the larger y picks the formula. Row 1 is flattened onto
        // the x-y plane, with the sign of row 2's z choosing the y sign, or else onto the x-z
        // plane. Example: v = (0, 1) with row 2 z > 0 gives 0 degrees, so the heading equals the
        // offset.
        if ((Mathf.Abs(m.GetRow(1).y) > Mathf.Abs(m.GetRow(2).y))) {
            v = ((Vector3)(m.GetRow(1)));
            v.z = 0;
            v.Normalize();
            if ((m.GetRow(2).z > 0)) {
                camMaster.camDestHeading = Mathf.Atan2(-(v.x), v.y)*r2d;
            }
            else {
                camMaster.camDestHeading = Mathf.Atan2(-(v.x), -(v.y))*r2d;
            }
        }
        else {
            v = ((Vector3)(m.GetRow(1)));
            v.y = 0;
            v.Normalize();
            camMaster.camDestHeading = Mathf.Atan2(-(v.x), -(v.z))*r2d;
        }
        camMaster.camDestHeading = (camMaster.camDestHeading + camHeadingOffset);
        if ((camMaster.camDestHeading >= 360)) {
            camMaster.camDestHeading = (camMaster.camDestHeading - 360);
        }
        else {
            if ((camMaster.camDestHeading < 0)) {
                camMaster.camDestHeading = (camMaster.camDestHeading + 360);
            }
        }
        if ((gameFlow.GetGamePhase() == GamePhases.iEXTRACT)) {
            if (bs.GetSelectedBrickData()!=null) {
                camMaster.camDestPitch = 20;
            }
            else {
                // Pitch is the arcsine of row 2's z in degrees, capped at 45. For example, z 0.5
                // gives 30, and z 0.9 gives about 64, which is capped to 45.
                camMaster.camDestPitch = Mathf.Asin(m.GetRow(2).z)*r2d;
                if ((camMaster.camDestPitch > 45)) {
                    camMaster.camDestPitch = 45;
                }
            }
        }
    }

    public virtual void Main() {
    }

}

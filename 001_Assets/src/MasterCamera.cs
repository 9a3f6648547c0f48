/*
 * Eases the camera toward destination values (the camDest fields) that other scripts write, moving
 * each current value a fixed fraction every frame. It then places the transform either orbiting
 * the focal point (GAME) or looking at it from camPosition (LOOKAT). Cam_AngDiff returns the
 * signed shortest turn to a heading, and other scripts also use it to choose headings.
 */
using UnityEngine;

[System.Serializable]
public class MasterCamera
    : MonoBehaviour {
    public Vector3 camPosition;
    public Vector3 camDestPosition;
    public float camHeading;
    public float camDestHeading;
    public float camPitch;
    public float camDestPitch;
    public float camDistance;
    public float camDestDistance;
    public Vector3 camFocalPoint;
    public Vector3 camDestFocalPoint;
    public ECamModes camMode;

    public virtual void CamSetMode(ECamModes mode) {
        camMode = mode;
    }

    public virtual void Update() {
        // Each frame, a value becomes (7 × current + destination) / 8. This is per frame, not per
        // second; for example, distance 15 moving toward 10 becomes 14.375. Heading instead moves
        // 10% of the shortest angle.
        int smoothAmount = 7;
        int equate = (smoothAmount + 1);
        float smooth = 0.1f;
        // Focal heights are kept between 1 and 30.
        if ((camFocalPoint.y > 30)) {
            camFocalPoint.y = 30;
        }
        if ((camDestFocalPoint.y > 30)) {
            camDestFocalPoint.y = 30;
        }
        camDistance = (((((camDistance * smoothAmount) + camDestDistance))) * ((1f / equate)));
        if ((camDestFocalPoint.y < 1)) {
            camDestFocalPoint.y = 1;
        }
        if ((camFocalPoint.y < 1)) {
            camFocalPoint.y = 1;
        }
        camPosition = (((((camPosition * smoothAmount) + camDestPosition))) * ((1f / equate)));
        camFocalPoint = (((((camFocalPoint * smoothAmount) + camDestFocalPoint))) * ((1f / equate)));
        if ((camDestHeading > 360)) {
            camDestHeading = (camDestHeading - 360);
        }
        if ((camDestHeading < 0)) {
            camDestHeading = (camDestHeading + 360);
        }
        camHeading = (camHeading + ((Cam_AngDiff(camDestHeading)) * smooth));
        if ((camHeading > 360)) {
            camHeading = (camHeading - 360);
        }
        if ((camHeading < 0)) {
            camHeading = (camHeading + 360);
        }
        // Destination pitch is never allowed below 19 degrees.
        if ((camDestPitch < 19)) {
            camDestPitch = 19;
        }
        camPitch = (((((camPitch * smoothAmount) + camDestPitch))) * ((1f / equate)));
        if ((camMode == ECamModes.GAME)) {
            // Orbit: the camera sits camDistance back along its rotated -Z axis from the focal
            // point.
            Quaternion rot = Quaternion.Euler(camPitch, camHeading, 0);
            Vector3 pos = ((rot * new Vector3(0, 0, -camDistance)) + camFocalPoint);
            this.transform.rotation = rot;
            this.transform.position = pos;
        }
        else {
            if ((camMode == ECamModes.LOOKAT)) {
                // Turns toward the focal point, scaled by Time.deltaTime times 6, and sits at
                // camPosition.
                Quaternion rot = Quaternion.LookRotation((camFocalPoint - this.transform.position));
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rot, (Time.deltaTime*6));
                this.transform.position = camPosition;
            }
        }
    }

    /// <summary>
    /// Derives heading and distance from camPosition to camFocalPoint and writes them to both
    /// current and destination values, so the switch to GAME mode has no smoothing swing. Pitch is
    /// not changed.
    /// </summary>
    public virtual void Cam_LookToGame() {
        Vector3 v = (camFocalPoint - camPosition);
        camDestHeading = Mathf.Atan2(v.x, v.z);
        camDestHeading = (camDestHeading*57.29382f);
        camDestDistance = v.magnitude;
        camDistance = camDestDistance;
        camHeading = camDestHeading;
    }

    /// <summary>
    /// Snaps every value except pitch to its destination.
    /// </summary>
    public virtual void Cam_WarpToTarget() {
        camDistance = camDestDistance;
        camHeading = camDestHeading;
        camFocalPoint = camDestFocalPoint;
        camPosition = camDestPosition;
    }

    /// <summary>
    /// The tolerances are 10 degrees of heading, 0.5 of distance, 2 degrees of pitch and 1 unit of
    /// height.
    /// </summary>
    public virtual bool Cam_IsAtTarget() {
        if ((Mathf.Abs(Cam_AngDiff(camDestHeading)) > 10)) {
            return false;
        }
        if ((Mathf.Abs((camDestDistance - camDistance)) > 0.5f)) {
            return false;
        }
        if ((Mathf.Abs((camDestPitch - camPitch)) > 2)) {
            return false;
        }
        if ((Mathf.Abs((camDestPosition.y - camPosition.y)) > 1)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Signed shortest turn from camHeading to aTo, in the range -180 to 180. Each wrap adds or
    /// subtracts 360 only once, so inputs should lie within one turn. Example: camHeading 350 and
    /// aTo 10 give 10 + 180 - 350 = -160, wrapped to 200, minus 180 = 20.
    /// </summary>
    public virtual float Cam_AngDiff(float aTo) {
        float result = 0;
        if ((aTo > 360)) {
            aTo = (aTo - 360);
        }
        if ((aTo < 0)) {
            aTo = (aTo + 360);
        }
        result = ((((aTo + 180) - camHeading)));
        if ((result > 360)) {
            result = (result - 360);
        }
        if ((result < 0)) {
            result = (result + 360);
        }
        result = (result - 180);
        return result;
    }

    /// <summary>
    /// The camera starts 15 units out and eases in to 10. Update lifts the pitch of 10 to 19.
    /// </summary>
    public virtual void Start() {
        camDestDistance = 10;
        camDistance = 15;
        camPitch = camDestPitch = 10;
    }

    public virtual void Main() {
    }

}

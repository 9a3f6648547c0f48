/*
 * Plays a continuous sound for the selected brick whose loudness follows its speed and how many
 * non-ground contacts it has. FixedUpdate zeroes collisionCountA, and OnCollisionStay counts
 * contacts after that physics step. LateUpdate then smooths that count together with the rigidbody
 * speed to set the volume of sound effect 2. The sound stops once the volume falls low enough.
 */
using UnityEngine;

[System.Serializable]
public class BrickSelectedScript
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
    public static GameObject ground = null;
    [System.NonSerialized]
    public static Replace replace = null;
    [System.NonSerialized]
    public static AudioManager audioMgr = null;

    public int collisionCountA;
    public int collisionCount2;
    public int updated;
    public float contactVolumeScale;
    public float previousFrameVolume;
    public Vector3 previous;
    public float delta;

    public virtual void Awake() {
        gameFlow = ((GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow))) as GameFlow);
        towerSetUp = ((GameObject.Find("GameControlObj").GetComponent(typeof(TowerSetUp))) as TowerSetUp);
        brickSelect = ((GameObject.Find("GameControlObj").GetComponent(typeof(BrickSelect))) as BrickSelect);
        dragger = ((GameObject.Find("GameControlObj").GetComponent(typeof(DragRigidbody))) as DragRigidbody);
        replace = ((GameObject.Find("GameControlObj").GetComponent(typeof(Replace))) as Replace);
        ground = GameObject.Find("GroundPlane");
        audioMgr = ((GameObject.Find("ApplicationController").GetComponent(typeof(AudioManager))) as AudioManager);
        updated = 0;
        collisionCount2 = 10;
        collisionCountA = 10;
        previousFrameVolume = 0;
    }

    public virtual void Start() {
        previous = this.transform.position;
        delta = 0;
    }

    public virtual void FixedUpdate() {
        collisionCountA = 0;
    }

    public virtual void Update() {
        this.updated++;
        Vector3 tempPos = this.transform.position;
        // delta is the distance moved since the last Update, and previous holds the position for
        // the next frame.
        delta = Vector3.Magnitude((tempPos - previous));
        previous = tempPos;
    }

    public virtual void OnCollisionStay(Collision collisionInfo) {
        if (collisionInfo.gameObject != ground) {
            collisionCountA++;
        }
    }

    public virtual void LateUpdate() {
        collisionCount2 = collisionCountA;
        // This is a running average with weight 1/8: if the old value is 0 and there are 8
        // contacts, it becomes (0*7+8)*0.125 = 1.
        contactVolumeScale = (((((contactVolumeScale * 7) + collisionCount2)) * 0.125f)) * 1;
        float v = 0;
        v = (((this.rigidbody.velocity.magnitude) * 0.015f)) * 1;
        // For example, a speed of 10 and a contact scale of 4 give 10*0.015*4/6 = 0.1. After the
        // cap of 1 and the 0.8 factor, that becomes 0.08.
        v = (((v * contactVolumeScale)) * 0.16666667f);
        if (v > 1f) {
            v = 1;
        }
        v = v * 0.8f;
        // Each frame the volume moves 30% of the way toward the target, so it fades instead of
        // jumping. Once it is 0.01 or less, the sound is stopped.
        previousFrameVolume = Mathf.Lerp(previousFrameVolume, v, 0.3f);
        if (previousFrameVolume > 0.01f) {
            AudioManager.Play(AudioTag.SOUNDFX, 2, 1f, previousFrameVolume, false);
            AudioManager.Volume(AudioTag.SOUNDFX, 2, previousFrameVolume);
        }
        else {
            AudioManager.StopSoundEffect(2);
        }
    }

    public virtual void Main() {
    }

}

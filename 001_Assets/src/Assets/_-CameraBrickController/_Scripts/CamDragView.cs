/*
 * Disables this component as soon as it awakes.
 */
using UnityEngine;

[System.Serializable]
public class CamDragView
    : MonoBehaviour {
    public virtual void Awake() {
        this.enabled = false;
    }

    public virtual void Main() {
    }

}

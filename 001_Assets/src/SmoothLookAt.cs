/*
 * Empty component; its only method, Main, does nothing.
 */
using UnityEngine;

[System.Serializable]
public class SmoothLookAt
    : MonoBehaviour {
    public virtual void Main() {
    }

}

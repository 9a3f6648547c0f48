/*
 * Empty component; its only method, Main, does nothing.
 */
using UnityEngine;

[System.Serializable]
public class SmoothFollow
    : MonoBehaviour {
    public virtual void Main() {
    }

}

/*
 * Holds pointer input state for the UI (press, touch and release flags, position and movement
 * delta), which Reset clears.
 */
using UnityEngine;

[System.Serializable]
public class UIInputData {
    public bool m_pressed;
    public bool m_touching;
    public bool m_released;
    public Vector3 m_position;
    public Vector3 m_pointerDelta;
    public UIInputData() {}
    public virtual void Reset() {
        // Only x and y change here; the z values of position and delta are kept.
        m_position.x = -10000;
        m_position.y = -10000;
        m_released = false;
        m_pressed = false;
        m_touching = false;
        m_pointerDelta.x = 0;
        m_pointerDelta.y = 0;
    }
}

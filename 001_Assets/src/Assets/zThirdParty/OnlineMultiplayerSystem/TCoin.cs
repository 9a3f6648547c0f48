/*
 * Serializable data holder with an in-use flag, position, velocity and an animation frame, and no
 * behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class TCoin {
	public bool used;
	public Vector3 pos;
	public Vector3 vel;
	public float frame;	// Animation frame.

	public TCoin()
	{
	}
}

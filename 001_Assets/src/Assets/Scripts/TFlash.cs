/*
 * Holds a centre, colour, layer index and scale for one flash.
 */
using UnityEngine;
[System.Serializable]
public class TFlash {
	
	public Vector3 center;
	public Color col;
	public int layer;
	public float scale;
}

/*
 * Holds two serializable Vector2 texture coordinates, uvBL and uvTR, as one record.
 */
using System;
using UnityEngine; 

[System.Serializable]
public class OSD_Elements  {

	
 public Vector2 uvBL;
 public Vector2 uvTR;
	
}

/*
 * Groups a Mesh, its Material, and vertex and UV arrays in one serializable record.
 */
using System;
using UnityEngine; 
using Object = UnityEngine.Object;

[System.Serializable]
public class OSD_Mesh  {

	
	 public Mesh mesh ;
	 public Material material;
	
	 public Vector3[] verts;
	 public Vector2[] uvs;

	
}

/*
 * Pairs a GameObject with a GUITexture reference in one serializable record.
 */
using System;
using UnityEngine; 
[System.Serializable]
public class OSD_ImageElement  {

	
 public GameObject go;
 public GUITexture guiTexture;
	
}

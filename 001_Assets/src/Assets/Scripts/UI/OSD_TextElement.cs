/*
 * Pairs a GameObject with a GUIText reference in one serializable record.
 */
using System;
using UnityEngine; 

[System.Serializable]
public class OSD_TextElement  {

	
 public GameObject go;
 public GUIText guiText;
	
}

/*
 * Builds and draws a full-screen background quad for the front-end camera. Init must run first. It
 * caches the task manager and camera, tints a material, and builds two quads: a base quad sized to
 * the screen type and a larger overlay quad. SetBG picks one static material that every instance
 * shares. LateUpdate draws the base quad with that material each frame and eases a tilt-driven
 * overlay offset toward the device acceleration.
 */
using UnityEngine;
using System;

/*! \brief Scene background
	*/
[Serializable]
public class Background : MonoBehaviour {
	public static Material destAlphaMaterial;	///< Material used for alpha blending in fe
	public static Material bgMaterial;			///< Background material

	public static Mesh meshBase;				///< Background tile mesh
	public static Mesh meshSpec;				///< Overlay spec mesh

	public static Vector3 specPosition;			///< Position of overlay effect
	/// <summary>
	/// Starts at eBGTYPES, so the first SetBG call with any other type loads a material.
	/// </summary>
	public EBACKGROUND backgroundType = EBACKGROUND.eBGTYPES;
	public static TaskManagerScript taskMgrScript;
	public static Camera FECam;

	/// <summary>
	/// Smoothed overlay offset, carried from frame to frame by LateUpdate.
	/// </summary>
	public static Vector3 temp;

	// Get background manager, load background textures
	public virtual void Init() {
		taskMgrScript = (TaskManagerScript)GameObject.Find("ApplicationController").GetComponent(typeof(TaskManagerScript));
		destAlphaMaterial = TextureUtil.LoadMaterial("woodbg");
                // Color is a value type, so each channel is changed on a copy and written back.
                // The material ends with r, g and b at 0.25 and its alpha unchanged.
                var color = destAlphaMaterial.color;
                var tempFloat = .25f;
                color.r = tempFloat;
                destAlphaMaterial.color = color;
                tempFloat = .25f;
                color = destAlphaMaterial.color;
                color.g = tempFloat;
                destAlphaMaterial.color = color;
                tempFloat = .25f;
                color = destAlphaMaterial.color;
                color.b = tempFloat;
                destAlphaMaterial.color = color;
                
		FECam = (Camera)GameObject.Find("FECam").GetComponent(typeof(Camera));
		meshBase = new Mesh();
		meshSpec = new Mesh();
		Vector3[] vertices = new Vector3[4];
		Vector2[] uv = new Vector2[4];
		int[] triangles = new int[6];
		
		// Create background mesh
		if(taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD) {
			// Every quad is 480 units tall. Its half-width is 185 for iPad or HD, 135 for iPhone
			// 5, and 160 otherwise.
			vertices[0] = new Vector3(-185, 240, 5f);
			vertices[1] = new Vector3(185, 240, 5f);
			vertices[2] = new Vector3(-185, -240, 5f);
			vertices[3] = new Vector3(185, -240, 5f);
		} else if(taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_IPHONE_5) {
			vertices[0] = new Vector3(-135, 240, 5f);
			vertices[1] = new Vector3(135, 240, 5f);
			vertices[2] = new Vector3(-135, -240, 5f);
			vertices[3] = new Vector3(135, -240, 5f);
		} else if(SysInfoLibPlugin.SI_AppIsHD() == 1) {
			vertices[0] = new Vector3(-185, 240, 5f);
			vertices[1] = new Vector3(185, 240, 5f);
			vertices[2] = new Vector3(-185, -240, 5f);
			vertices[3] = new Vector3(185, -240, 5f);
		} else {
			vertices[0] = new Vector3(-160, 240, 5f);
			vertices[1] = new Vector3(160, 240, 5f);
			vertices[2] = new Vector3(-160, -240, 5f);
			vertices[3] = new Vector3(160, -240, 5f);
		}
	
		uv[0] = new Vector2(0, 1);
		uv[1] = new Vector2(1, 1);
		uv[2] = new Vector2(0, 0);
		uv[3] = new Vector2(1, 0);
	
		// Two triangles, 0-1-2 and 2-1-3, share the 1-2 diagonal to cover the quad.
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		triangles[3] = 2;
		triangles[4] = 1;
		triangles[5] = 3;
		
		// Vertices are assigned before triangles so the indices refer to existing vertices.
		meshBase.vertices = vertices;
		meshBase.uv = uv;
		meshBase.triangles = triangles;
		
		// Create overlay effect mesh
		vertices[0] = new Vector3(-100*3, 100*3, 4);
		// The overlay is 600 by 600 at depth 4, in front of the base at depth 5, and reuses the
		// same UVs and triangles.
		vertices[1] = new Vector3(100*3, 100*3, 4);
		vertices[2] = new Vector3(-100*3, -100*3, 4);
		vertices[3] = new Vector3(100*3, -100*3, 4);
		
		meshSpec.vertices = vertices;
		meshSpec.uv = uv;
		meshSpec.triangles = triangles;
		
		vertices = null;
		uv = null;
		triangles = null;
		specPosition = new Vector3(0, 0, 0);
	}

	//Change background
	/*
	 * param:
	 * 	EBACKGROUND type: New background type
	 */
	public virtual void SetBG(EBACKGROUND type) {
		// A repeated call with the current type skips the reload.
		if(backgroundType == type) {
			return;
		}
		
		bgMaterial = null;
		if(type == EBACKGROUND.eTITLE) {
			if(SysInfoLibPlugin.SI_AppIsDemo()) {
				bgMaterial = TextureUtil.LoadMaterial("woodbg_NoOnline");
			} else {
				bgMaterial = TextureUtil.LoadMaterial("woodbg");
			}
		} else {
			bgMaterial = TextureUtil.LoadMaterial("woodbgEmpty");
		}
		backgroundType = type;
	}

	// Draw background
	public virtual void LateUpdate() {
		Matrix4x4 temp2 = new Matrix4x4();
		Graphics.DrawMesh(meshBase, Matrix4x4.identity, bgMaterial, 0, FECam);
		// The acceleration axes are swapped and negated to map device tilt onto screen x and y.
		specPosition.x = -Input.acceleration.y;
		specPosition.y = -Input.acceleration.x;
		// Moves a sixth of the remaining distance each frame. With a target of 300 and temp.x at
		// 0, temp.x becomes 50, then about 91.7.
		temp.x += ((specPosition.x * 300) - temp.x)/6f;
		temp.y += ((specPosition.y * 300) - temp.y)/6f;
		temp.z = 0;
		temp2.SetTRS(temp, Quaternion.identity, Vector3.one);
	}

	public virtual void Main() {
	}
}

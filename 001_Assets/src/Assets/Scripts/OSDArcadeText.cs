using UnityEngine;

[System.Serializable]
public class OSDArcadeText : MonoBehaviour
{
	
	public TaskManagerScript taskMgrScript;
	
	
	int OSDLayer = 9;
	Camera OSDCam;

	OSD_Elements[] eles;
	Vector2[] eleDims;
	Material material;
	OSD_Mesh mesh;
	
	Material materialRewind;
	Material materialUsed;

	float time;
	
	public virtual void Init_SourceElements()
	{
		// Atlas rectangles in pixels: elements 0 to 5 are full-width 85-pixel bands stacked down
		// the message texture, and element 6 is a 256 by 256 square drawn with the rewind
		// material.
		eles = OSDMeshUtils.CreateElements (7);
		
		eles[0].uvBL = new Vector2( 0, 427);
		eles[0].uvTR = new Vector2(512, 512);

		eles[1].uvBL = new Vector2( 0, 342);
		eles[1].uvTR = new Vector2(512, 427);
		
		eles[2].uvBL = new Vector2( 0, 257);
		eles[2].uvTR = new Vector2(512, 342);
		
		eles[3].uvBL = new Vector2( 0, 172);
		eles[3].uvTR = new Vector2(512, 257);
		
		eles[4].uvBL = new Vector2( 0,  87);
		eles[4].uvTR = new Vector2(512, 172);
		
		eles[5].uvBL = new Vector2( 0,   2);
		eles[5].uvTR = new Vector2(512,  87);
		
		eles[6].uvBL = new Vector2(256,     0);
		eles[6].uvTR = new Vector2(512,   256);


		material = TextureUtil.LoadMaterial("OSD_Messages");
		materialRewind = TextureUtil.LoadMaterial("Boosts");
		
		eleDims = new Vector2[7];
		for(int i=0; i<7; i++)
		{
			// Half extents: element 0 gives 256 by 42.5.
			eleDims[i].x = (eles[i].uvTR.x - eles[i].uvBL.x)*0.5f;
			eleDims[i].y = (eles[i].uvTR.y - eles[i].uvBL.y)*0.5f;
		}
		
		// One quad, refilled by each OSD_MessageSet call.
		mesh = OSDMeshUtils.CreateMesh (1, material);
		
		time = 0;
	}
	
	public virtual void Awake () {
		Init_SourceElements();
	}
	
	/// <summary>
	/// Index 6 picks the rewind art on a 200 by 200 square, while any other index uses a 320 by 53
	/// banner; resetting time restarts the animation.
	/// </summary>
	public virtual void OSD_MessageSet(int ele)
	{
		OSDMeshUtils.SetQuad (mesh, 0, eles[ele]);
		if (ele != 6) {
			OSDMeshUtils.SetQuadPosSize (mesh, 0, new Vector3 (160, 240, 4), new Vector3 (320, 53, 0));
			materialUsed = material;
		} else {
			OSDMeshUtils.SetQuadPosSize (mesh, 0, new Vector3 (160, 240, 4), new Vector3 (200, 200, 0));
			materialUsed = materialRewind;
		}
		OSDMeshUtils.SubmitMesh (mesh);
		time = 0;
	}

	public virtual void OSD_MessageProcess () {
		Matrix4x4 worldTX = new Matrix4x4();

		// Time advances at double speed, so the message draws for about one second: scale rises
		// from 0 to 1.5 near time 1.12 and ends near 0.5, while the quad bobs up to 8 units
		// vertically.
		if(time < 2.0f) {
			time += Time.deltaTime * 2.0f;
			float scale = 1.0f;
			scale = Mathf.Sin (time * 1.4f) * 1.5f;
			worldTX.SetTRS(new Vector3(0, Mathf.Sin (time * 10) * 8, 0.0f), 
			               Quaternion.identity, 
			               new Vector3(scale, scale, 1));

			Graphics.DrawMesh(mesh.mesh, worldTX, materialUsed, OSDLayer, OSDCam, 0);
		}
	}
	
	public virtual void Main () {}
}

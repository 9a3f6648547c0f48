using UnityEngine;

[System.Serializable]
public class FriendTower : MonoBehaviour
{
	// Component references
	public TowerSetUp	towerSetUp;
	public InputMgr inputMgr;
	
	public MasterCamera camMaster;
	
	public TaskManagerScript taskMgrScript;

	public OSDElements OSDEle;
	// Mesh, texture & material	
	Mesh mesh;
	Vector3[] verts;
	Vector2[] uvs;
	public Material material;
	Matrix4x4 matrix;
	
	// Class private variables
	int height;
	float heightMod, heightArrow;
	OSD_TextElement friendTowerOSDText;
		
	// Camera position prior to activation
	Vector3 camOldFocal;
	Vector3 camOldDestPos;
	float camOldDestPitch;
	float camOldDestDist;
	string nameFriend;
	/// <summary>
	/// A quad for the ruler bar and a triangle for the arrow; indices must stay below the 7
	/// vertices.
	/// </summary>
	public int[] triangles = new int[]{ 0,1,2, 0,2,3, 4,5,6 };
		

	public virtual void BuildMesh()
	{
	
	height = 24;
	heightMod = 0;
	
	// Create and pack vertex and UV arrays
	mesh = new Mesh();	
	verts = new Vector3[7];	
	uvs = new Vector2[7];
	verts[0] = new Vector3(-1, 0, 0);
	verts[1] = new Vector3(-1, 0.58f*height, 0);
	verts[2] = new Vector3(0, 0.58f*height, 0);
	verts[3] = new Vector3(0, 0, 0);
	// The arrow vertices stay collapsed until Update places them.
	verts[4] = new Vector3(0, 0, 0);
	verts[5] = new Vector3(0, 0, 0);
	verts[6] = new Vector3(0, 0, 0);	
	uvs[0] = new Vector2(0.1f, 0);
	// V grows by a quarter per height unit, so the texture repeats along the bar.
	uvs[1] = new Vector2(0.1f, height*0.25f);
	uvs[2] = new Vector2(1.0f, height*0.25f);
	uvs[3] = new Vector2(1.0f, 0);
	uvs[4] = new Vector2(0, 0.99f);
	uvs[5] = new Vector2(0, 1);
	uvs[6] = new Vector2(1, 1);
	mesh.vertices = verts;
	mesh.uv = uvs;
	mesh.triangles = triangles;

	material = TextureUtil.LoadMaterial("Ruler");
	}
	
	// Initialize the scene on startup
    	public virtual void Awake()
	{
	GameObject g = null; 
	
	g = GameObject.Find("ApplicationController");
	taskMgrScript = (TaskManagerScript)g.GetComponent(typeof(TaskManagerScript));	
	
	towerSetUp = (TowerSetUp)gameObject.GetComponent(typeof(TowerSetUp));
	inputMgr = (InputMgr)gameObject.GetComponent(typeof(InputMgr));
	camMaster = (MasterCamera)Camera.main.GetComponent(typeof(MasterCamera));
	
	OSDEle = (OSDElements)GameObject.Find("OSDCamera").GetComponent(typeof(OSDElements)); 
		
	BuildMesh();
	
	// Create the text for an OSD friend score value
	friendTowerOSDText = OSDMeshUtils.CreateText("FRIENDSCORE", 9);
	OSDEle.OSD_TextApplyFont(friendTowerOSDText);
	friendTowerOSDText.go.transform.position = OSDMeshUtils.FontCoord(new Vector3(190, 220, 6));

	// Make text visible
	friendTowerOSDText.go.active = true;
	
	// Default to off
	Hide();
	}
	
	
	// Update the scene on a frame update
	public virtual void Update()
	{
	Vector3 pos;
	int valInt;

		// Update the height modifier to follow the tower height dynamically
		heightMod = (heightMod * 7 + height) * 0.125f;
		// The arrow eases more slowly, one sixteenth per frame, toward the live tower height.
		heightArrow = (heightArrow * 15 + towerSetUp.height) * 0.0625f;
		// heightMod approaches from below and never quite reaches height, so the 0.2 offset lets
		// the label show the target, e.g. 23.85 shows 24.
		valInt = (int)(heightMod+0.2f);

		// Update the properties of the name OSD
		friendTowerOSDText.go.active = true;

		verts[0] = new Vector3(-1, 0, 0);
		verts[1] = new Vector3(-1, 0.58f*heightMod, 0);
		verts[2] = new Vector3(0, 0.58f*heightMod, 0);
		verts[3] = new Vector3(0, 0, 0);
		
		uvs[0] = new Vector2(0.1f, 0);
		uvs[1] = new Vector2(0.1f, heightMod*0.25f);
		uvs[2] = new Vector2(1.0f, heightMod*0.25f);
		uvs[3] = new Vector2(1.0f, 0);
		
		verts[4] = new Vector3(0, heightArrow*0.58f, 0);
		verts[5] = new Vector3(0.5f, heightArrow*0.58f+0.25f, 0);
		verts[6] = new Vector3(0.5f, heightArrow*0.58f-0.25f, 0);

		mesh.vertices = verts;
		mesh.uv = uvs;
		// The vertices move every frame, so the bounds must follow or the mesh may be culled with
		// stale extents.
		mesh.RecalculateBounds();
		
		// Yawing with the camera keeps the flat ruler turned toward the viewer.
		matrix = Matrix4x4.TRS(new Vector3(-2.7f,0,2.7f), Quaternion.Euler(0, 
		Camera.mainCamera.transform.rotation.eulerAngles.y, 0), Vector3.one);
		
		pos = new Vector3(-2.7f,heightMod*0.58f,2.7f);

		pos = Camera.main.WorldToScreenPoint(pos);
		friendTowerOSDText.go.transform.position = OSDMeshUtils.FontCoord(
		new Vector3(pos.x*TaskManagerScript.resolutionScale.x,
		pos.y* TaskManagerScript.resolutionScale.y, 6));
		friendTowerOSDText.guiText.text = nameFriend + " " + valInt;
		Graphics.DrawMesh(mesh, matrix, material, 0);
				
		// Conditional to turn ruler off if the screen is touch dragged or released
	
        	if(inputMgr.InpMgr_GetTouchMove(0).magnitude > 20) { Hide(); }
		
		else
		{ if(inputMgr.InpMgr_GetTouchReleased(0) == true) { Hide(); } }      
	}

	
	// Output
	public virtual void Show(int val, string name)
	{
	heightMod = 0;
	heightArrow = 0;
	height = val;
	enabled = true;
	
	// Save camera position parameters
	camOldFocal = camMaster.camDestFocalPoint;
	camOldDestPos = camMaster.camDestPosition;
	camOldDestPitch = camMaster.camDestPitch;
	camOldDestDist = camMaster.camDestDistance;
	
	// Move the camera to a new near-by position, look at the top
	camMaster.camDestFocalPoint.x = 0;
	camMaster.camDestFocalPoint.z = 0;
	camMaster.camDestPosition.y = (height-4)*0.58f;
	camMaster.camDestFocalPoint.y = (height-4)*0.58f;

	camMaster.camDestDistance = 14.0f;
	camMaster.camDestPitch = 30;
	camMaster.camDestHeading = 225;
		
	// Draw name of friend atop ruler
	nameFriend = name;
	friendTowerOSDText.guiText.anchor = TextAnchor.LowerRight;
	}
	
	
	// Output:
	// Restore camera position and turn ruler off
	public virtual void Hide()
	{
	camMaster.camDestFocalPoint = camOldFocal;
	camMaster.camDestPosition = camOldDestPos;
	camMaster.camDestPitch = camOldDestPitch;
	camMaster.camDestDistance = camOldDestDist;
	friendTowerOSDText.go.active = false;
	enabled = false;
	}
}

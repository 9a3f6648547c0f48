using UnityEngine;
[System.Serializable]
public class OSDMeshUtils : MonoBehaviour {

[System.NonSerialized]
public static GameObject guiTextPrefab;

[System.NonSerialized]
public static float orthoWidth = 160f;

[System.NonSerialized]
public static float orthoScale = 1f;
	
// Creates an array of OSD_Element structures based on how many the caller is asking for
public static OSD_Elements[] CreateElements( int count )
{
	OSD_Elements[] elements = new OSD_Elements[count];
	for( int i = 0; i < count; i++ )
		elements[i] = new OSD_Elements();
	return elements;
}

// Creates a mesh, filling in the verts, uvs and triangle index arrays in the mesh structure
// IN: # of quads, material that the mesh will use
// OUT: a mesh structure containing the new empty mesh
public static OSD_Mesh CreateMesh( int quadCount, Material mat )
{
	int i;
	Mesh m = null;
	OSD_Mesh test = new OSD_Mesh();

	int[] triangles = new int[quadCount * 6];

	test.mesh = new Mesh();
	m = test.mesh;
	test.verts = new Vector3[quadCount * 4];
	test.uvs = new Vector2[quadCount * 4];
	test.material = mat;
	m.vertices = test.verts;
	m.uv = test.uvs;
	
	for( i = 0; i < quadCount; i++ )
	{
		triangles[(i * 6) + 0] = (i * 4) + 0;
		triangles[(i * 6) + 1] = (i * 4) + 1;
		triangles[(i * 6) + 2] = (i * 4) + 2;
		triangles[(i * 6) + 3] = (i * 4) + 2;
		triangles[(i * 6) + 4] = (i * 4) + 1;
		triangles[(i * 6) + 5] = (i * 4) + 3;
	}
	m.triangles = triangles;
	return test;
}
		
// Fill in the uvs for the specified quad from the element's pixel based coords
// mesh = mesh to change suing SetQuad, quadID is the instance of the quad to change (0 based)
public static void SetQuad( OSD_Mesh mesh, int quadID, OSD_Elements ele )
{
	int i;
	float texWidth, texHeight;

	i = quadID * 4;

	if( mesh.material != null && mesh.material.mainTexture != null )
	{
		texWidth = 1.0f / mesh.material.mainTexture.width;
		texHeight = 1.0f / mesh.material.mainTexture.height;
	}
	else
	{
		texWidth = 1.0f;
		texHeight = 1.0f;
	}
	
	mesh.uvs[i + 0].x = ele.uvBL.x * texWidth;
	mesh.uvs[i + 0].y = ele.uvTR.y * texHeight;
	
	mesh.uvs[i + 1].x = ele.uvTR.x * texWidth;
	mesh.uvs[i + 1].y = ele.uvTR.y * texHeight;
	
	mesh.uvs[i + 2].x = ele.uvBL.x * texWidth;
	mesh.uvs[i + 2].y = ele.uvBL.y * texHeight;
	
	mesh.uvs[i + 3].x = ele.uvTR.x * texWidth;
	mesh.uvs[i + 3].y = ele.uvBL.y * texHeight;

	mesh.mesh.uv = mesh.uvs;
}

// OSD element rect
// This function takes an OSD_Elements structure and maps its pixel based uv coords to the uv mapping (0,0)-(1,1)
public static Rect ELEGetRect(Material material, OSD_Elements ele)
{
	float texWidth, texHeight;
	
	if( material != null && material.mainTexture != null )
	{
		texWidth = 1.0f / material.mainTexture.width;
		texHeight = 1.0f / material.mainTexture.height;
	}
	else
	{
		texWidth = 1.0f;
		texHeight = 1.0f;
	}
	
	return new Rect(ele.uvBL.x * texWidth, ele.uvBL.y * texHeight, (ele.uvTR.x - ele.uvBL.x) * texWidth, (ele.uvTR.y - ele.uvBL.y) * texHeight);
}


// Fill in the default uvs (0,0)-(1,1) for the specified quad
// mesh = mesh to change suing SetQuad, quadID is the instance of the quad to change (0 based)
public static void SetQuad( OSD_Mesh mesh, int quadID )
{
	int i = quadID * 4;

	mesh.uvs[i+0].x = 0;
	mesh.uvs[i+0].y = 1.0f;
	mesh.uvs[i+1].x = 1.0f;
	mesh.uvs[i+1].y = 1.0f;
	mesh.uvs[i+2].x = 0;
	mesh.uvs[i+2].y = 0;
	mesh.uvs[i+3].x = 1.0f;
	mesh.uvs[i+3].y = 0;

	mesh.mesh.uv = mesh.uvs;
}

// Set up the specified quad to the specified position and size in szorthographic units
// mesh = mesh to work with, quadID = mesh quad to change, posBL = Bottom left position, vSize = quad size
public static void SetQuadRectLeft( OSD_Mesh mesh, int quadID, Vector3 posBL, Vector3 vSize)
{
	int vertID = quadID * 4;
	float z = posBL.z;
	
	// setup verts to be oriented to the top left of the screen
	mesh.verts[vertID+0].x = posBL.x - orthoWidth;
	mesh.verts[vertID+0].y = posBL.y + vSize.y - 240;
	mesh.verts[vertID+0].z = z;
	
	vertID++;
	mesh.verts[vertID+0].x = posBL.x - orthoWidth + vSize.x;
	mesh.verts[vertID+0].y = posBL.y + vSize.y - 240;
	mesh.verts[vertID+0].z = z;
	
	vertID++;
	mesh.verts[vertID+0].x = posBL.x - orthoWidth;
	mesh.verts[vertID+0].y = posBL.y - 240;
	mesh.verts[vertID+0].z = z;
	
	vertID++;
	mesh.verts[vertID+0].x = posBL.x - orthoWidth + vSize.x;
	mesh.verts[vertID+0].y = posBL.y - 240;
	mesh.verts[vertID+0].z = z;
}

public static void SetQuadRectRight( OSD_Mesh mesh, int quadID, Vector3 posBL, Vector3 vSize)
{
	int vertID = quadID * 4;
	float z = posBL.z;
	
	mesh.verts[vertID+0].x = ((posBL.x + vSize.x) * orthoScale) - orthoWidth - vSize.x;
	mesh.verts[vertID+0].y = posBL.y + vSize.y - 240;
	mesh.verts[vertID+0].z = z;
	
	vertID++;
	mesh.verts[vertID+0].x = (posBL.x + vSize.x) * orthoScale - orthoWidth;
	mesh.verts[vertID+0].y = posBL.y + vSize.y - 240;
	mesh.verts[vertID+0].z = z;
	
	vertID++;
	mesh.verts[vertID+0].x = (posBL.x - 160 + vSize.x) * orthoScale - vSize.x;
	mesh.verts[vertID+0].y = posBL.y - 240;
	mesh.verts[vertID+0].z = z;
	
	vertID++;
	mesh.verts[vertID+0].x = (posBL.x - 160 + vSize.x) * orthoScale;
	mesh.verts[vertID+0].y = posBL.y - 240;
	mesh.verts[vertID+0].z = z;
}

// Change the quad size and position
// mesh = the mesh, quadID = instance to chnage, pPos = X,Y position to place the center of the quad, vSize = quad X,Y size
public static void SetQuadPosSize( OSD_Mesh mesh, int quadID, Vector3 pPos, Vector3 vSize )
{
	int i = quadID * 4;
	float z = pPos.z;

	// set center of quad to X,Y
	// then use size to indent the appropriate number of units
	vSize *= 0.5f;
	pPos.x = (pPos.x * orthoScale) - orthoWidth;

	mesh.verts[i+0].x = pPos.x - vSize.x;
	mesh.verts[i+0].y = pPos.y + vSize.y - 240;
	mesh.verts[i+0].z = z;
		
	i++;	
	mesh.verts[i+0].x = pPos.x + vSize.x;
	mesh.verts[i+0].y = pPos.y + vSize.y - 240;
	mesh.verts[i+0].z = z;
	
	i++;
	mesh.verts[i+0].x = pPos.x - vSize.x;
	mesh.verts[i+0].y = pPos.y - vSize.y - 240;
	mesh.verts[i+0].z = z;
	
	i++;
	mesh.verts[i+0].x = pPos.x + vSize.x;
	mesh.verts[i+0].y = pPos.y - vSize.y - 240;
	mesh.verts[i+0].z = z;

}
	
// Change the quad position by specifying each vertex, so quad isn't restricted to square
// mesh = the mesh, quadID = instance to change, pPosT* = X,Y position to place the center of the quad
// where TL = top left, TR = top right, BL = bottom left, BR = bottom right
public static void SetQuadVertices( OSD_Mesh mesh, int quadID, Vector3 pPosTL, Vector3 pPosTR, Vector3 pPosBL, Vector3 pPosBR )
{
	int i = quadID * 4;
	
	// Top left
	mesh.verts[i+0].x = pPosTL.x-orthoWidth;
	mesh.verts[i+0].y = pPosTL.y - 240;
	mesh.verts[i+0].z = pPosTL.z;
	
	i++;
	// Top right
	mesh.verts[i+0].x = pPosTR.x-orthoWidth;
	mesh.verts[i+0].y = pPosTR.y - 240;
	mesh.verts[i+0].z = pPosTR.z;
	
	i++;
	// Bottom left
	mesh.verts[i+0].x = pPosBL.x-orthoWidth;
	mesh.verts[i+0].y = pPosBL.y - 240;
	mesh.verts[i+0].z = pPosBL.z;
	
	i++;
	// Bottom right
	mesh.verts[i+0].x = pPosBR.x-orthoWidth;
	mesh.verts[i+0].y = pPosBR.y - 240;
	mesh.verts[i+0].z = pPosBR.z;
}

// Check if the 2d position if inside a quad
public static int PointInQuad( OSD_Mesh mesh, Vector3 pPos )
{
	int i = 0;
	int id = -1;
	
	pPos.x = pPos.x * orthoScale;
	pPos.x = pPos.x - orthoWidth;
	pPos.y = pPos.y - 240;
		
	for( i = 0; i < mesh.mesh.vertexCount; i+= 4 )
	{
		if( mesh.verts[i+0].x < pPos.x && mesh.verts[i+1].x > pPos.x && mesh.verts[i+0].y > pPos.y && mesh.verts[i+2].y < pPos.y )
			id = i/4;
	}
	return id;
}

// Flip the specified quad's vertices on X so the image has a mirror effect
public static void QuadFlipX( OSD_Mesh mesh, int quadID )
{
	int i = quadID * 4;
	float temp;
	
	temp = mesh.verts[i + 0].x;
	mesh.verts[i + 0].x = mesh.verts[i + 1].x;
	mesh.verts[i + 1].x = temp;

	temp = mesh.verts[i + 2].x;
	mesh.verts[i + 2].x = mesh.verts[i + 3].x;
	mesh.verts[i + 3].x = temp;
}

// Takes the verticesd and uvs and applies it to the mesh
public static void SubmitMesh( OSD_Mesh mesh )
{
	mesh.mesh.vertices = mesh.verts;
	mesh.mesh.RecalculateBounds();
}

// OSD font coord
// This function takes an OSD Text preview coordinate (using the font prefab local coord system)
// This converts that local position to the position in the scene ( based on where font prefab is located in the OSD)
public static Vector3 FontCoord(Vector3 pos)
{
	pos.x *= 1.0f / 320.0f;
	pos.y *= 1.0f / 480.0f;
	return pos;
}

// Set the prefab for the text element
public static void SetTextPrefab(GameObject prefab)
{
	guiTextPrefab = prefab;
}

// Create a new OSD text element using the prefab for the font and display location
public static OSD_TextElement CreateText( string text, int layer )
{
	OSD_TextElement txt = new OSD_TextElement();
	TaskManagerScript taskMgrScript = null;
	GameObject appController = null;

	
	// We instanitate a gameobject from the prefab setup for the font, then use the GUIText.text to change the actual text we want to display.s
	appController = GameObject.Find("ApplicationController");
	if(appController != null)
		taskMgrScript = (TaskManagerScript)appController.GetComponent(typeof(TaskManagerScript));

	txt.go = (GameObject)MonoBehaviour.Instantiate(guiTextPrefab, new Vector3(0,0,0), Quaternion.identity);
	txt.go.name = text;
	txt.go.layer = layer;
	txt.guiText = (GUIText)txt.go.GetComponent(typeof(GUIText));
	txt.guiText.text = text;
	txt.guiText.anchor = TextAnchor.LowerLeft;
	
	//Start adjusting the size so it can be more information on the screen
	txt.go.transform.localScale = new Vector3( 0.3115f, 0.21f, 1.0f );
	
	return txt;
}

// Hide the text element by turning off its gameobject active state
public static void TextHide( OSD_TextElement text )
{
	text.go.active = false;
}

// Show the text element by turning on its gameobject active state
public static void TextShow( OSD_TextElement text )
{
	text.go.active = true;
}

// Create a new OSD image elements using a 2d texture & and a display location
public static OSD_ImageElement CreateImage( Texture2D texture, int layer, Vector2 scale )
{
	OSD_ImageElement img = new OSD_ImageElement();
	float w, h;
	img.go = new GameObject();
	img.go.name = "image";
	img.go.layer = layer;
	img.go.transform.localScale = new Vector3( 0, 0, 1 );
	img.guiTexture = (GUITexture)img.go.AddComponent(typeof(GUITexture));
	w = texture.width*scale.x;
	Rect inset = img.guiTexture.pixelInset;
	inset.width = w;
	img.guiTexture.pixelInset = inset;
	h = texture.height*scale.y;
	inset = img.guiTexture.pixelInset;
	inset.height = h;
	img.guiTexture.pixelInset = inset;
	img.guiTexture.texture = texture;
	return img;
}

}

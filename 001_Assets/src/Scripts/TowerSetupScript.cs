using UnityEngine;
[System.Serializable]
public class BrickData
{
    public int id;
    public int layerIndex;
    public int row;
    public int edge;
    public int thickness;
    public int load;
    public GameObject obj;
    public GameObject objRender;
    public GameObject boostObj;
}
[System.Serializable]
public class LayerData
{
    public int id;		
    public bool usingApprox = false;
    public bool superApprox = false;
    public bool hasCentreBrick = false;		
    public LayerData parentLayer;
    public int superTop = 0;
    public int approxChildren = 0;
    public int approxTicks = 0;
    public int brickCount;
    public BrickData brickMaster;
    public Vector3 boxMin; 
    public Vector3 boxMax;
    public Vector3 boxCentre;
    public BrickData[] bricks;
    public bool[] slots;
    public float prevVelMagSqr;
    public float curVelMagSqr;
    public float defaultStaticFrict;
    public float defaultDynamicFrict;
    public float accel;
    public bool collapse = false;
    public float ad;
}

// The Jenga tower on "GameControlObj": 54 bricks in layers of three, each layer turned 90 degrees from the one below.
// height is the index of the layer being built (18 once the tower stands); currentLayer is layers[height].
// A brick's row is its layer (-1 while lifted), layerIndex its slot 0..2 (1 = centre, edge = 0 for the centre brick),
// thickness a random 0..2 and load its tightness 0..3: the thickest bricks of a layer carry what lies above it.
[System.Serializable]
public class TowerSetUp : MonoBehaviour
{
	[System.NonSerialized]
	public static int acclayer = 0;				// layers below this keep their centre of gravity cached until accumCOGclear

	// Brick collider: length (x), height (y), width (z); Jenga's 7.5 x 1.5 x 2.5, stacked at the 0.58 the camera code uses
	public float brickLength = 3.0f;
	public float brickHeight = 0.58f;
	public float brickSize = 1.0f;
	public int bricksMax = 54;

	public int height;
	public LayerData currentLayer;
	public LayerData[] layers;
	public BrickData[] newBricks;
	public float isUnstable;
	public GameObject selectedCornerObj;
	public GameObject lockOnCornerObj;
	public BoxCollider pivotCollider;

	private TaskManagerScript taskMgr;
	private Approx approx;
	private BrickSelect brickSelect;
	private ArcadeScript arcadeScript;
	private int brickCount;
	private Color[] brickColours;
	private Vector3[] cogSum;
	private int[] cogCount;

	// eBrickColours, as ArcadeFlash draws them
	private static Color[] arcadeColours = new Color[] {
		new Color(0.71f, 0.36f, 0.36f), new Color(0.33f, 0.64f, 0.43f), new Color(0.57f, 0.31f, 0.67f), new Color(0f, 0.45f, 0.65f) };

	public virtual void sStart()
	{
		int i;
		GameObject app = GameObject.Find("ApplicationController");
		if (app)
			taskMgr = (TaskManagerScript)app.GetComponent(typeof(TaskManagerScript));
		approx = (Approx)GetComponent(typeof(Approx));
		brickSelect = (BrickSelect)GetComponent(typeof(BrickSelect));
		arcadeScript = (ArcadeScript)GetComponent(typeof(ArcadeScript));

		// The table and lighting chosen on the environment screen (TaskManagerScript.GetEnvironmentIndex)
		Environment.Load();

		layers = new LayerData[bricksMax];
		for (i = 0; i < bricksMax; i++)
		{
			layers[i] = new LayerData();
			layers[i].id = i;
			layers[i].bricks = new BrickData[3];
			layers[i].slots = new bool[3];
		}
		newBricks = new BrickData[bricksMax];
		brickColours = new Color[bricksMax];
		cogSum = new Vector3[bricksMax];
		cogCount = new int[bricksMax];
		for (i = 0; i < bricksMax; i++)
		{
			GameObject obj = new GameObject("Brick" + i);
			obj.AddComponent(typeof(BoxCollider));
			obj.AddComponent(typeof(Rigidbody));
			obj.AddComponent(typeof(MeshFilter));
			obj.AddComponent(typeof(MeshRenderer));
			obj.active = false;
			newBricks[i] = new BrickData();
			newBricks[i].id = i;
			newBricks[i].row = -1;
			newBricks[i].obj = obj;
		}
		selectedCornerObj = Marker_Create("SelectedCornerObj");
		lockOnCornerObj = Marker_Create("LockOnCornerObj");

		// Picking box that BrickSelect lines up with the selected brick by moving this object; kept out of physics and raycasts
		GameObject pivot = new GameObject("PivotCollider");
		pivot.layer = 2;
		pivot.transform.parent = transform;
		pivot.transform.localPosition = Vector3.zero;
		pivot.transform.localRotation = Quaternion.identity;
		pivotCollider = (BoxCollider)pivot.AddComponent(typeof(BoxCollider));
		pivotCollider.isTrigger = true;

		brickSelect.CreateTouchColliders();
		ResetTower();
	}

	private GameObject Marker_Create(string name)
	{
		GameObject marker = new GameObject(name);
		marker.AddComponent(typeof(MeshFilter));
		marker.AddComponent(typeof(MeshRenderer));
		marker.active = false;
		return marker;
	}

	// Each frame: every layer's speed (squared, fastest brick) and its change, and the wobble measure isUnstable,
	// which follows the fastest brick at once and dies away by a factor of 5 a second once the tower is still.
	public virtual void sUpdate()
	{
		float fastest = 0;
		for (int i = 0; i <= height && i < layers.Length; i++)
		{
			LayerData layer = layers[i];
			float v = 0;
			for (int k = 0; k < layer.brickCount; k++)
			{
				Rigidbody rb = layer.bricks[k].obj.rigidbody;
				if (layer.bricks[k] != DragRigidbody.brick && !rb.isKinematic)
					v = Mathf.Max(v, rb.velocity.sqrMagnitude);
			}
			layer.prevVelMagSqr = layer.curVelMagSqr;
			layer.curVelMagSqr = v;
			layer.accel = v - layer.prevVelMagSqr;
			fastest = Mathf.Max(fastest, v);
		}
		isUnstable = Mathf.Max(Mathf.Sqrt(fastest), isUnstable * Mathf.Pow(0.2f, Time.deltaTime));
	}

	// A new tower: every brick back off the table, no layers, no selection; Intro then builds it with BrickAdd.
	public virtual void ResetTower()
	{
		brickSelect.Clear_Selected();
		ClearReplaceBlock();
		Physics.gravity = new Vector3(0, -9.81f, 0);
		height = 0;
		brickCount = 0;
		layers[0].brickCount = 0;
		ResetBricks();
		for (int i = 0; i < bricksMax; i++)
		{
			newBricks[i].obj.active = false;
			newBricks[i].row = -1;
			newBricks[i].load = 0;
			brickColours[i] = Color.white;
		}
		isUnstable = 0;
		acclayer = 0;
		lockOnCornerObj.transform.parent = null;
		lockOnCornerObj.active = false;
		if (taskMgr && taskMgr.GetGameModeArcade())
			arcadeScript.GenerateBrickProperties();
	}

	// Bricks back to plain bodies where they stand (after approximation or a restored tower state); layers above
	// height emptied, slots taken from the bricks' layerIndex, loads shown again.
	public virtual void ResetBricks()
	{
		int i;
		if (Approx.SATopObj != null)
			for (i = 0; i < Approx.SATopObj.Length; i++)
			{
				Approx.SATopObj[i].transform.parent = null;
				Approx.SATopObj[i].active = false;
			}
		for (i = 0; i < bricksMax; i++)
		{
			GameObject obj = newBricks[i].obj;
			obj.transform.parent = null;
			BoxCollider bc = (BoxCollider)obj.GetComponent(typeof(BoxCollider));
			bc.size = new Vector3(brickLength, brickHeight, brickSize);
			bc.center = Vector3.zero;
			bc.isTrigger = false;
			obj.rigidbody.isKinematic = false;
			obj.rigidbody.detectCollisions = true;
			obj.rigidbody.useGravity = true;
			obj.rigidbody.mass = 2;
			obj.rigidbody.drag = 0;
			obj.rigidbody.centerOfMass = Vector3.zero;
			obj.rigidbody.velocity = Vector3.zero;
			obj.rigidbody.angularVelocity = Vector3.zero;
		}
		for (i = 0; i < layers.Length; i++)
		{
			LayerData layer = layers[i];
			if (i > height)
				layer.brickCount = 0;
			layer.usingApprox = false;
			layer.superApprox = false;
			layer.parentLayer = null;
			layer.brickMaster = null;
			layer.superTop = 0;
			layer.approxChildren = 0;
			layer.slots[0] = layer.slots[1] = layer.slots[2] = false;
			for (int k = 0; k < layer.brickCount; k++)
				layer.slots[layer.bricks[k].layerIndex] = true;
			layer.hasCentreBrick = layer.slots[1];
			Layer_VisualiseLoad(layer);
		}
		currentLayer = layers[height];
		accumCOGclear();
	}

	public virtual void CleanUp()
	{
		for (int i = 0; i < bricksMax; i++)
			Destroy(newBricks[i].obj);
		Destroy(selectedCornerObj);
		Destroy(lockOnCornerObj);
		for (int i = 0; i < layers.Length; i++)
			layers[i].brickCount = 0;
		height = 0;
		brickCount = 0;
		currentLayer = layers[0];
	}

	// The brick being placed on top stops being one: its BrickReplaceScript goes and gravity holds it again.
	public virtual void ClearReplaceBlock()
	{
		for (int i = 0; i < bricksMax; i++)
		{
			BrickReplaceScript script = (BrickReplaceScript)newBricks[i].obj.GetComponent(typeof(BrickReplaceScript));
			if (script)
			{
				Destroy(script);
				newBricks[i].obj.rigidbody.useGravity = true;
			}
		}
	}

	public virtual int BrickGetCount()
	{
		return brickCount;
	}

	// The next brick of the starting tower: three to a layer, odd layers along x, even ones turned 90 degrees.
	public virtual void BrickAdd()
	{
		BrickData brick = newBricks[brickCount];
		int row = brickCount / 3;
		int slot = brickCount % 3;
		Quaternion rot = (row & 1) == 0 ? Quaternion.Euler(0, 90, 0) : Quaternion.identity;
		GameObject obj = brick.obj;
		obj.transform.rotation = rot;
		obj.transform.position = new Vector3(0, brickHeight * (row + 0.5f), 0) + rot * new Vector3(0, 0, (slot - 1) * brickSize);
		obj.active = true;
		obj.rigidbody.Sleep();
		brick.row = row;
		brick.layerIndex = slot;
		brick.edge = slot == 1 ? 0 : 1;
		brick.thickness = Random.Range(0, 3);
		LayerData layer = layers[row];
		layer.bricks[slot] = brick;
		layer.brickCount = slot + 1;
		layer.slots[slot] = true;
		layer.hasCentreBrick = layer.slots[1];
		brickCount++;
		if (layer.brickCount == 3)
			Layer_Advance();
		if (taskMgr && taskMgr.GetGameModeArcade())
			BrickSetVisual(brick, arcadeScript.GetBrickColor(brick.id));
		Layer_VisualiseLoad(layer);
		if (row > 0)
			Layer_VisualiseLoad(layers[row - 1]);
	}

	// A brick placed on top joins the layer being built, in the slot it lies over; the third one starts the next layer.
	public virtual void BrickAddToCurrentLayer(BrickData brick)
	{
		LayerData layer = currentLayer;
		int slot = 1;
		if (height > 0 && layers[height - 1].brickCount > 0)
		{
			Transform below = Tower_GetNearestAveragePosition(layers[height - 1]).obj.transform;
			slot = Mathf.Clamp(Mathf.RoundToInt(below.InverseTransformPoint(brick.obj.transform.position).x / brickSize) + 1, 0, 2);
		}
		if (layer.slots[slot])
			slot = !layer.slots[1] ? 1 : !layer.slots[0] ? 0 : 2;
		brick.row = height;
		brick.layerIndex = slot;
		brick.edge = slot == 1 ? 0 : 1;
		layer.bricks[layer.brickCount] = brick;
		layer.brickCount++;
		layer.slots[slot] = true;
		layer.hasCentreBrick = layer.slots[1];
		cogCount[layer.id] = -1;
		if (layer.brickCount == 3)
			Layer_Advance();
		Layer_VisualiseLoad(layer);
		if (layer.id > 0)
			Layer_VisualiseLoad(layers[layer.id - 1]);
	}

	private void Layer_Advance()
	{
		height++;
		currentLayer = layers[height];
		currentLayer.brickCount = 0;
		currentLayer.slots[0] = currentLayer.slots[1] = currentLayer.slots[2] = false;
		currentLayer.hasCentreBrick = false;
		currentLayer.usingApprox = false;
		currentLayer.superApprox = false;
		currentLayer.parentLayer = null;
		currentLayer.approxChildren = 0;
	}

	// The brick leaves its layer (extracted): it is lifted, row -1, keeping its load until it is placed.
	public virtual void BrickRemoveFromLayer(BrickData brick)
	{
		if (brick.row < 0)
			return;
		LayerData layer = layers[brick.row];
		int k;
		for (k = 0; k < layer.brickCount && layer.bricks[k] != brick; k++) ;
		if (k == layer.brickCount)
			return;
		for (; k < layer.brickCount - 1; k++)
			layer.bricks[k] = layer.bricks[k + 1];
		layer.brickCount--;
		layer.bricks[layer.brickCount] = null;
		layer.slots[brick.layerIndex] = false;
		layer.hasCentreBrick = layer.slots[1];
		cogCount[layer.id] = -1;
		brick.row = -1;
		Brick_Tint(brick, 0);
		Layer_VisualiseLoad(layer);
		if (layer.id > 0)
			Layer_VisualiseLoad(layers[layer.id - 1]);
	}

	public virtual BrickData BrickGetFromIndex(int index)
	{
		return newBricks[index];
	}

	public virtual BrickData BrickGetFromObj(GameObject obj)
	{
		for (int i = 0; i < bricksMax; i++)
			if (newBricks[i].obj == obj)
				return newBricks[i];
		return null;
	}

	// Arcade colour (eBrickColours); any other id is plain wood
	public virtual void BrickSetVisual(BrickData brick, int colourID)
	{
		brickColours[brick.id] = colourID >= 0 && colourID < arcadeColours.Length ? arcadeColours[colourID] : Color.white;
		Brick_Tint(brick, brick.load);
	}

	private void Brick_Tint(BrickData brick, int load)
	{
		brick.obj.renderer.material.color = brickColours[brick.id] * BrickSelect.tightnessColors[load];
	}

	// A layer worked out from its bricks (approximated layers become separate bodies again).
	public virtual void DeApproximateLayer(int layerID)
	{
		if (layerID < 0 || layerID >= layers.Length)
			return;
		LayerData layer = layers[layerID];
		if (layer.parentLayer != null && layer.parentLayer != layer)
			approx.SuperApprox_Revert(layer.parentLayer);
		if (layer.superApprox)
			approx.SuperApprox_Revert(layer);
		if (layer.usingApprox)
		{
			approx.LayerRevert(layer);
			layer.usingApprox = false;
		}
	}

	// Loads of the layer's bricks, each tinted by its own: with something on the layer, the thickest brick carries 3,
	// two equally thick ones 2 each, three 1 each, the thinner ones nothing.
	public virtual void Layer_VisualiseLoad(LayerData layer)
	{
		int thickest = -1;
		int carriers = 0;
		int k;
		bool loaded = layer.id < height && layers[layer.id + 1].brickCount > 0;
		for (k = 0; k < layer.brickCount; k++)
		{
			if (layer.bricks[k].thickness > thickest)
			{
				thickest = layer.bricks[k].thickness;
				carriers = 0;
			}
			if (layer.bricks[k].thickness == thickest)
				carriers++;
		}
		for (k = 0; k < layer.brickCount; k++)
		{
			BrickData brick = layer.bricks[k];
			brick.load = loaded && brick.thickness == thickest ? 4 - carriers : 0;
			Brick_Tint(brick, brick.load);
		}
	}

	// Only the bricks whose load is at least minLoad tinted
	public virtual void Layer_VisualiseLoadSpecific(LayerData layer, int minLoad)
	{
		for (int k = 0; k < layer.brickCount; k++)
			Brick_Tint(layer.bricks[k], layer.bricks[k].load >= minLoad ? layer.bricks[k].load : 0);
	}

	// Every brick of the layer tinted as the given load
	public virtual void Layer_VisualiseLoadSpecific2(LayerData layer, int load)
	{
		for (int k = 0; k < layer.brickCount; k++)
			Brick_Tint(layer.bricks[k], load);
	}

	// Does the brick lie on the layer, its centre over the layer's footprint, one brick height above it?
	public virtual bool _CheckPivotBrick(BrickData brick, LayerData layer)
	{
		if (layer.brickCount == 0)
			return false;
		Vector3 p = Tower_GetNearestAveragePosition(layer).obj.transform.InverseTransformPoint(brick.obj.transform.position);
		return p.y > brickHeight * 0.5f && p.y < brickHeight * 1.5f &&
			Mathf.Abs(p.x) < brickLength * 0.5f && Mathf.Abs(p.z) < brickSize * 1.5f;
	}

	// Angle in radians between two up vectors
	public virtual float UpVec_Diff(Vector3 up1, Vector3 up2)
	{
		return Mathf.Acos(Mathf.Clamp(Vector3.Dot(up1.normalized, up2.normalized), -1f, 1f));
	}

	public virtual Vector3 Tower_GetLayerAveragePosition(LayerData layer)
	{
		Vector3 sum = Vector3.zero;
		for (int k = 0; k < layer.brickCount; k++)
			sum += layer.bricks[k].obj.transform.position;
		return layer.brickCount > 0 ? sum / layer.brickCount : sum;
	}

	// The layer's brick nearest the middle of the layer
	public virtual BrickData Tower_GetNearestAveragePosition(LayerData layer)
	{
		return Tower_GetNearestAveragePositionOnLayer(layer, layer);
	}

	// The layer's brick nearest the middle of another layer
	public virtual BrickData Tower_GetNearestAveragePositionOnLayer(LayerData layer, LayerData reference)
	{
		Vector3 centre = Tower_GetLayerAveragePosition(reference);
		BrickData nearest = null;
		float best = float.MaxValue;
		for (int k = 0; k < layer.brickCount; k++)
		{
			float d = (layer.bricks[k].obj.transform.position - centre).sqrMagnitude;
			if (d < best)
			{
				best = d;
				nearest = layer.bricks[k];
			}
		}
		return nearest;
	}

	// Layers standing on a single brick
	public virtual int Tower_FindPivotCount()
	{
		int count = 0;
		for (int i = 0; i < height; i++)
			if (layers[i].brickCount == 1)
				count++;
		return count;
	}

	// Centre of gravity (world) of the bricks of layers layerMin..layerMax
	public virtual Vector3 COGlayers(int layerMin, int layerMax)
	{
		Vector3 sum = Vector3.zero;
		int count = 0;
		for (int i = Mathf.Max(layerMin, 0); i <= layerMax && i < layers.Length; i++)
		{
			if (i >= acclayer || cogCount[i] < 0)
			{
				Vector3 s = Tower_GetLayerAveragePosition(layers[i]) * layers[i].brickCount;
				if (i >= acclayer)
				{
					sum += s;
					count += layers[i].brickCount;
					continue;
				}
				cogSum[i] = s;
				cogCount[i] = layers[i].brickCount;
			}
			sum += cogSum[i];
			count += cogCount[i];
		}
		return count > 0 ? sum / count : Vector3.zero;
	}

	public virtual void accumCOGclear()
	{
		for (int i = 0; i < cogCount.Length; i++)
			cogCount[i] = -1;
	}
}

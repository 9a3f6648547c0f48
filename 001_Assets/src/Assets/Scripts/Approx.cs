/*
 * Merges resting layers of a brick tower into single rigid bodies: the other bricks of a layer are
 * parented to one master brick, whose box collider, mass and inertia are reshaped to cover them
 * all. LayerCanBeApproxed decides whether a layer may merge, and LayerApprox builds the merge,
 * growing bounds in the master's local space through Approx_AddBrick or Approx_ExpandBounds.
 * SuperApprox_Layers goes further by stacking several merged layers onto a base layer, with a
 * pooled SATopObj collider standing in for the top surface. LayerRevert and the revert-all methods
 * undo this. The statics set in Awake are shared, and corners must be filled by Main before any
 * brick is added to bounds.
 */
using UnityEngine;
[System.Serializable]
public class Approx : MonoBehaviour {

	[System.NonSerialized]
	static public TowerSetUp towerSetUp;
	[System.NonSerialized]
	static public BrickSelect brickSelect;

	public GameObject SATop;
	[System.NonSerialized]
	static public GameObject[] SATopObj;
	[System.NonSerialized]
	static public int maximumSASize = 5;
	public Vector3 [] cornersBB = new Vector3[4];
	public Vector3 [] corners = new Vector3[8];

	public virtual void Awake() {

		int i;
		int bricksMax;
		// These fields are static, so the last instance to run Awake sets them for every caller.
		towerSetUp = (TowerSetUp)gameObject.GetComponent(typeof(TowerSetUp));
		brickSelect = (BrickSelect)gameObject.GetComponent(typeof(BrickSelect));

		bricksMax = towerSetUp.bricksMax;
		// The pool holds bricksMax inactive copies of SATop, indexed later by layer id, so a layer
		// id must stay below bricksMax.
		SATopObj = new GameObject[bricksMax];
		for (i = 0; i < bricksMax; i++) {
			SATopObj[i] = (GameObject)Instantiate(SATop);
			SATopObj[i].active = false;
		}
	}

	/// <summary>
	/// A kinematic brick with collisions off follows its parent master's transform and takes no
	/// part in the simulation.
	/// </summary>
	public virtual void BrickDisablePhysics(GameObject brickObj) {
		brickObj.rigidbody.isKinematic = true;
		brickObj.rigidbody.interpolation =RigidbodyInterpolation.None;
		brickObj.rigidbody.detectCollisions = false;
	}
	
	public virtual void BrickEnablePhysics (GameObject brickObj) {
		brickObj.rigidbody.WakeUp();
		// A brick that still has a parent is only woken, not made dynamic, so callers clear the
		// parent before calling this.
		if (brickObj.transform.parent != null)
			return;
		brickObj.rigidbody.interpolation =RigidbodyInterpolation.Interpolate;
		brickObj.rigidbody.isKinematic = false;
		brickObj.rigidbody.detectCollisions = true;
		brickObj.collider.isTrigger = false;
	}

	/// <summary>
	/// Restores a former master to the size, mass and centred pivot of a single brick, using fixed
	/// inertia values.
	/// </summary>
	public virtual void BrickRevertMaster(GameObject brickObj){
		BoxCollider bc = null;
		float bl;
		float bh;
		float bz;
		
		bc = (BoxCollider)brickObj.GetComponent(typeof(BoxCollider));
		bl = towerSetUp.brickLength;
		bh = towerSetUp.brickHeight;
		bz = towerSetUp.brickSize;
		bc.size = new Vector3(bl, bc.size.y, bc.size.z);
		bc.size = new Vector3(bc.size.x, bh, bc.size.z);
		bc.size = new Vector3(bc.size.x, bc.size.y, bz);
		bc.center = new Vector3(0,0,0);
		brickObj.rigidbody.isKinematic = false;
		brickObj.rigidbody.mass = 2;
		brickObj.rigidbody.centerOfMass = new Vector3(0,0,0);
		brickObj.rigidbody.inertiaTensor = new Vector3(.7f,6.65f,6.3f);
	}

	public virtual void Approx_SetBoxCollider(GameObject brickObj, LayerData approx) {
		BoxCollider bc = null;
		float bl;
		float bh;
		float bz;
		
		bc = (BoxCollider)brickObj.GetComponent(typeof(BoxCollider));
		bl = approx.boxMax.x - approx.boxMin.x;
		bc.size = new Vector3(bl, bc.size.y, bc.size.z);
		// The merged height is used only with at least three children; with fewer, a single
		// brick's height is kept.
		if (approx.approxChildren >= 3) {
			bh = approx.boxMax.y - approx.boxMin.y;
			bc.size = new Vector3(bc.size.x, bh, bc.size.z);
		}else {
			bh = towerSetUp.brickHeight;
			bc.size = new Vector3(bc.size.x, bh, bc.size.z);
		}
		bz = approx.boxMax.z - approx.boxMin.z;
		bc.size = new Vector3(bc.size.x, bc.size.y, bz);
		bc.center = approx.boxCentre;
	}

	public virtual void BrickBecomeMaster(GameObject brickObj,LayerData approx, bool kine) {
		bool isSleeping = brickObj.rigidbody.IsSleeping();
		brickObj.rigidbody.isKinematic = false;
		// A merged centre of gravity is taken from the layers id to superTop and converted into
		// the master's local space.
		if (approx.superTop >= approx.id) {
			brickObj.rigidbody.centerOfMass = towerSetUp.COGlayers(approx.id,approx.superTop); 
			brickObj.rigidbody.centerOfMass = brickObj.transform.InverseTransformPoint(brickObj.rigidbody.centerOfMass);
		}
		// Each brick weighs 2, so a three-brick layer with two children gets mass (2+1)*2 = 6.
		brickObj.rigidbody.mass = (approx.approxChildren + 1) * 2.0f;
		float x = 1.5f;
		float y = (approx.boxMax.y - approx.boxMin.y) / 2.0f;
		float z = 1.5f;
		Vector3 inertia ;
		inertia = default(Vector3);
		// This is the solid-box inertia per unit mass using half-extents 1.5, y and 1.5. For a
		// bounds height of 1, y = 0.5 and the result is (0.833, 1.5, 0.833); multiplied by mass 6
		// * 3.5 = 21 it becomes (17.5, 31.5, 17.5).
		inertia = new Vector3 ((y*y + z*z)/3f,(x*x + z*z)/3.0f,(x*x + y*y)/3.0f);
		inertia *= brickObj.rigidbody.mass * 3.5f;
		brickObj.rigidbody.inertiaTensor = inertia;
		// The kine flag is applied only when more than three bricks hang off the master.
		if (approx.approxChildren > 3)
			brickObj.rigidbody.isKinematic = kine;
	}

	public virtual void LayerApprox(LayerData approx) {
		int i;
		BrickData master = null;
		// The master is the brick nearest the layer's average position; with exactly two bricks
		// the first brick is used instead.
		master = towerSetUp.Tower_GetNearestAveragePosition(approx);
		if (approx.brickCount == 2)
			master = approx.bricks[0];
		approx.brickMaster = master;
		// Pointing parentLayer at the layer itself marks it as the root of its own group, which
		// SuperApprox_RevertAll checks.
		approx.parentLayer = approx;
		// The bounds start as the master's own box, in its local space, and grow as the other
		// bricks are added.
		approx.boxMin.x = -towerSetUp.brickLength * 0.5f;
		approx.boxMin.y = -towerSetUp.brickHeight * 0.5f;
		approx.boxMin.z = -towerSetUp.brickSize * 0.5f;
		approx.boxMax.x = towerSetUp.brickLength * 0.5f;
		approx.boxMax.y = towerSetUp.brickHeight * 0.5f;
		approx.boxMax.z = towerSetUp.brickSize * 0.5f;
		for (i = 0; i < approx.brickCount; i++)
			if(approx.bricks[i]!= master){
			Approx_AddBrick(approx,approx.bricks[i]);
			BrickDisablePhysics(approx.bricks[i].obj);
			approx.bricks[i].obj.transform.parent = master.obj.transform;
			// approxChildren is not reset here, so callers set it to zero before re-merging a
			// layer.
			approx.approxChildren = approx.approxChildren + 1;
		}
		Approx_SetBoundsCentre(approx);
		// The bounds and their centre must be final before this call, because the inertia is
		// derived from the bounds height.
		BrickBecomeMaster(master.obj,approx,false);
		Approx_SetBoxCollider(master.obj,approx);
		Vector3 center = towerSetUp.Tower_GetLayerAveragePosition(approx);
		// This overwrites the centre of mass that BrickBecomeMaster set, placing it at the layer's
		// average brick position.
		master.obj.rigidbody.centerOfMass = master.obj.transform.InverseTransformPoint(center);
	}

	public virtual void BrickBecomeMasterP(GameObject brickObj, LayerData approx) {
		BoxCollider bc = null;
		float bl;
		float bh;
		float bz;
		
		bc = (BoxCollider)brickObj.GetComponent(typeof(BoxCollider));
		bl = approx.boxMax.x - approx.boxMin.x;
		bc.size = new Vector3(bl, bc.size.y, bc.size.z);
		if (approx.approxChildren > 3) {
			bh = approx.boxMax.y - approx.boxMin.y;
			bc.size = new Vector3(bc.size.x, bh, bc.size.z);
		}else {
			bh = towerSetUp.brickHeight;
			bc.size = new Vector3(bc.size.x, bh, bc.size.z);
		}
		bz = approx.boxMax.z - approx.boxMin.z;
		bc.size = new Vector3(bc.size.x, bc.size.y, bz);
		bc.center = approx.boxCentre;
	}

	/// <summary>
	/// Computes the same merged bounds as LayerApprox but leaves every brick's parent and physics
	/// alone, writing the size only into the given collider and returning the chosen master.
	/// </summary>
	public virtual BrickData LayerApproxP(LayerData approx, BoxCollider bc) {
		int i;
		BrickData master = null;
		master = towerSetUp.Tower_GetNearestAveragePosition(approx);
		approx.brickMaster = master;
		approx.boxMin.x = -towerSetUp.brickLength * 0.5f;
		approx.boxMin.y = -towerSetUp.brickHeight * 0.5f;
		approx.boxMin.z = -towerSetUp.brickSize * 0.5f;
		approx.boxMax.x = towerSetUp.brickLength * 0.5f;
		approx.boxMax.y = towerSetUp.brickHeight * 0.5f;
		approx.boxMax.z = towerSetUp.brickSize * 0.5f;
		for (i = 0; i < approx.brickCount; i++)
			if(approx.bricks[i]!= master)
			Approx_AddBrick(approx,approx.bricks[i]);
		Approx_SetBoundsCentre(approx);
		// brickMaster is cleared again, so the layer is not left marked as merged.
		approx.brickMaster = null;
		float bl;
		float bh;
		float bz;
		
		bl = approx.boxMax.x - approx.boxMin.x;
		bc.size = new Vector3(bl, bc.size.y, bc.size.z);
		if (approx.approxChildren > 3) {
			bh = approx.boxMax.y - approx.boxMin.y;
			bc.size = new Vector3(bc.size.x, bh, bc.size.z);
		}else {
			bh = towerSetUp.brickHeight;
			bc.size = new Vector3(bc.size.x, bh, bc.size.z);
		}
		bz = approx.boxMax.z - approx.boxMin.z;
		bc.size = new Vector3(bc.size.x, bc.size.y, bz);
		bc.center = approx.boxCentre;
		return master;
	}
	
	public virtual void LayerRevertP (LayerData layer) {
		int i;
		for (i = 0; i < layer.brickCount; i++)
			if(layer.bricks[i]!= layer.brickMaster){
		}
	}
	
	public virtual void LayerRevert (LayerData layer) {
		int i;
		// A layer that is not merged itself but sits inside another layer's group has its bricks
		// detached and given the group master's velocity, and the group's child count drops by one
		// per brick.
		if ( layer.usingApprox == false && layer.parentLayer != null && layer.parentLayer != layer)
		{
			for (i = 0; i < layer.brickCount; i++) {
				layer.bricks[i].obj.transform.parent = null;
				BrickEnablePhysics(layer.bricks[i].obj);
				layer.bricks[i].obj.rigidbody.velocity = layer.parentLayer.brickMaster.obj.rigidbody.velocity;
				layer.parentLayer.approxChildren = layer.parentLayer.approxChildren - 1;
			}
			layer.parentLayer = null;
		} 
		if (layer.usingApprox == false)
			return;
		// A merged layer that belongs to a larger group is first pulled out of it. With exactly
		// three bricks it is merged again on its own and the method stops; otherwise it is
		// dismantled below.
		if ( layer.parentLayer != null && layer.parentLayer != layer ) {
			for (i = 0; i < layer.brickCount; i++ )
			{
				layer.bricks[i].obj.transform.parent = null;
				BrickEnablePhysics(layer.bricks[i].obj);
				layer.bricks[i].obj.rigidbody.velocity = layer.parentLayer.brickMaster.obj.rigidbody.velocity;
				layer.parentLayer.approxChildren = layer.parentLayer.approxChildren -1;
			}
			layer.approxChildren = 0;
			if (layer.brickCount == 3) {
				LayerApprox(layer);
				layer.usingApprox = true;
				return;
			}else{
				layer.usingApprox = false;
			}
		}
		// The layer's own group is dismantled: non-master bricks become free bodies moving at the
		// master's velocity, and the master is reset to single-brick values.
		for (i = 0; i < layer.brickCount; i++)
		{
			if(layer.bricks[i]!= layer.brickMaster) {
				layer.bricks[i].obj.transform.parent = null;
				BrickEnablePhysics(layer.bricks[i].obj);
				layer.bricks[i].obj.rigidbody.velocity = layer.brickMaster.obj.rigidbody.velocity;
			} else
				BrickRevertMaster (layer.bricks[i].obj);
		}

		towerSetUp.Layer_VisualiseLoad(layer);
		layer.approxChildren = 0;
		// When this layer was the base of a stacked group, its top collider is hidden and returned
		// to trigger mode, and the layer is merged again on its own.
		if (layer.superApprox == true) {
			SATopObj[layer.id].transform.parent = null;
			BoxCollider bc = (BoxCollider)SATopObj[layer.id].GetComponent(typeof(BoxCollider));
			bc.isTrigger = true;
				SATopObj[layer.id].active = false;
			layer.superApprox = false;
			layer.parentLayer.approxChildren = 0;
			layer.parentLayer = null;
			LayerApprox(layer);
			layer.usingApprox = true;
		} else
			layer.parentLayer = null;
	}
	
	public virtual bool LayerCanBeApproxed(LayerData layer) {
		int i;
		int sleepCount = 0;
		// Fewer than three bricks can never merge, and only the first three bricks are examined.
		if (layer.brickCount < 3)
			return false;
		for ( i = 0; i < 3; i++ )
			if ( layer.bricks[i].obj.rigidbody.IsSleeping())
				sleepCount++;
			else if (layer.bricks[i].obj.rigidbody.velocity.sqrMagnitude<0.0004f * 2.25f)
				sleepCount++;
		if (sleepCount ==3) 
			return true;
		 else {
			Vector3 velD;
			Vector3 angVelD;
			float sqrSleepSpeed;
			sqrSleepSpeed = 0.0484f;
			velD = layer.bricks[0].obj.rigidbody.velocity - layer.bricks[1].obj.rigidbody.velocity;
			angVelD = layer.bricks[0].obj.rigidbody.angularVelocity - layer.bricks[1].obj.rigidbody.angularVelocity;
			Vector3 y;
			Vector3 z;
			
			// When not all three bricks rest, the layer may still merge if bricks 1 and 2 lie
			// within 0.02 of brick 0's height, measured along brick 0's local y axis.
			y = layer.bricks[0].obj.transform.InverseTransformPoint(layer.bricks[1].obj.rigidbody.position);
			z = layer.bricks[0].obj.transform.InverseTransformPoint(layer.bricks[2].obj.rigidbody.position);
			if (y.y > 0.02f || 
			    y.y < -0.02f ||
			    z.y > 0.02f ||
			    z.y < -0.02f)
				return false;
			return true;
		} 
	}

	/// <summary>
	/// Grows approx's bounds by the box of an already merged layer. Its eight corners, taken as the
	/// four bottom corners and then the four top ones in cornersBB, are moved from that layer's
	/// master space into approx's master space.
	/// </summary>
	public virtual void Approx_ExpandBounds(LayerData approx, LayerData add) {
		int i;
		Vector3 newPos;
		newPos = new Vector3();
		Transform approxT = null;
		Transform addT = null;
		approxT = approx.brickMaster.obj.transform;
		addT = add.brickMaster.obj.transform;
		cornersBB[0].x = add.boxMin.x ;
		cornersBB[0].y = add.boxMin.y ;
		cornersBB[0].z = add.boxMin.z ;
		cornersBB[1].x = add.boxMax.x ;
		cornersBB[1].y = add.boxMin.y ;
		cornersBB[1].z = add.boxMin.z ;
		cornersBB[2].x = add.boxMax.x ;
		cornersBB[2].y = add.boxMin.y ;
		cornersBB[2].z = add.boxMax.z ;
		cornersBB[3].x = add.boxMin.x ;
		cornersBB[3].y = add.boxMin.y ;
		cornersBB[3].z = add.boxMax.z ;
		for (i = 0; i < 4; i++) {
			newPos = addT.TransformPoint(cornersBB[i]);
			newPos = approxT.InverseTransformPoint(newPos);
			if (approx.boxMax.x < newPos.x)
				approx.boxMax.x = newPos.x;
			if (approx.boxMax.y < newPos.y)
				approx.boxMax.y = newPos.y;
			if (approx.boxMax.z < newPos.z)
				approx.boxMax.z = newPos.z;
			
			if (approx.boxMin.x > newPos.x)
				approx.boxMin.x = newPos.x;
			if (approx.boxMin.y > newPos.y)
				approx.boxMin.y = newPos.y;
			if (approx.boxMin.z > newPos.z)
				approx.boxMin.z = newPos.z;
		}
		// Only y changes, turning the four bottom corners into the four top corners of the added
		// box.
		cornersBB[0].y = add.boxMax.y ;
		cornersBB[1].y = add.boxMax.y ;
		cornersBB[2].y = add.boxMax.y ;
		cornersBB[3].y = add.boxMax.y ;
		for (i = 0; i < 4; i++) {
			newPos = addT.TransformPoint(cornersBB[i]);
			newPos = approxT.InverseTransformPoint(newPos);
			if (approx.boxMax.x < newPos.x)
				approx.boxMax.x = newPos.x;
			if (approx.boxMax.y < newPos.y)
				approx.boxMax.y = newPos.y;
			if (approx.boxMax.z < newPos.z)
				approx.boxMax.z = newPos.z;
			
			if (approx.boxMin.x > newPos.x)
				approx.boxMin.x = newPos.x;
			if (approx.boxMin.y > newPos.y)
				approx.boxMin.y = newPos.y;
			if (approx.boxMin.z > newPos.z)
				approx.boxMin.z = newPos.z;
		}	
	}
	
	public virtual void Approx_SetBoundsCentre(LayerData approx) {
		// For example, min (-1,-0.5,-0.5) and max (3,0.5,0.5) give a centre of (1,0,0).
		approx.boxCentre = (approx.boxMin + approx.boxMax) * 0.5f;
	}

	public virtual void Approx_AddBrick(LayerData approx, BrickData brick) {
		float theta;
		// Column 1 of localToWorldMatrix is each brick's up axis in world space, so theta measures
		// how far the brick is tilted from the master.
		theta = towerSetUp.UpVec_Diff(brick.obj.transform.localToWorldMatrix.GetColumn(1),approx.brickMaster.obj.transform.localToWorldMatrix.GetColumn(1));
		int j;
		Vector3 newPos;
		for (j = 0; j < 8 ; j++)
		{
			newPos = new Vector3();

			// The rigidbody position is synced with the transform before the corners are read.
			brick.obj.rigidbody.position = brick.obj.transform.position;
			newPos = brick.obj.transform.TransformPoint(corners[j]);
			newPos = approx.brickMaster.obj.transform.InverseTransformPoint(newPos);
			if (approx.boxMax.x < newPos.x)
				approx.boxMax.x = newPos.x;
			else if (approx.boxMin.x > newPos.x)
				approx.boxMin.x = newPos.x;
			// A brick tilted by theta of 0.017453292 or more widens x and z but leaves the height
			// of the bounds unchanged.
			if (theta < 0.017453292f)
			{
				if (approx.boxMax.y < newPos.y)
					approx.boxMax.y = newPos.y;
				else if (approx.boxMin.y > newPos.y)
					approx.boxMin.y = newPos.y;
			}
			if (approx.boxMax.z < newPos.z)
				approx.boxMax.z = newPos.z;
			else if (approx.boxMin.z > newPos.z)
				approx.boxMin.z = newPos.z;
		}
	}

	public virtual void ApproxAddLayer(LayerData approx,LayerData layer,bool kine) {
		int i;
		// A merged layer contributes its whole box; an unmerged layer contributes each brick's
		// corners.
		if (layer.usingApprox == true) {
			Approx_ExpandBounds(approx,layer);
		} else {
			for (i = 0; i < layer.brickCount; i++) {
				Approx_AddBrick(approx,layer.bricks[i]);
			}
		}
		// Every brick of the added layer, including its master, is parented to approx's master and
		// counted as a child.
		for (i = 0; i < layer.brickCount; i++) {
			BrickDisablePhysics(layer.bricks[i].obj);
			layer.bricks[i].obj.transform.parent = approx.brickMaster.obj.transform;
			approx.approxChildren = approx.approxChildren + 1;
		}
		Approx_SetBoundsCentre(approx);
		layer.parentLayer = approx;
		approx.superApprox = true;
	}
	
	/// <summary>
	/// Walks upward from the layer above the base, merging layers that qualify. It stops at the
	/// first layer that cannot merge, at id max, or after maxLayersCombine layers; a superTop of 0
	/// means nothing was found.
	/// </summary>
	public virtual void SuperApprox_FindSuperTop(LayerData layerBase,int max,int maxLayersCombine) {
		int layersAdded = 0;
		LayerData layerTop = null;
		// layers[id+1] is read before any bound check, so layers must hold an entry above every
		// index reached.
		layerTop = towerSetUp.layers[layerBase.id+1];
		layerBase.superTop = 0;
		while (layersAdded < maxLayersCombine && layerTop.id < max) {
			if (layerTop.usingApprox == false && LayerCanBeApproxed(layerTop)) {
				LayerApprox(layerTop);
				layerTop.usingApprox = true;
			}
			if (layerTop.usingApprox == true) {
				layerBase.superTop = layerTop.id;
				layerTop = towerSetUp.layers[layerTop.id+1];
				layersAdded = layersAdded + 1;
			} else {
				break;
			}
		}
	}
	/// <summary>
	/// The same walk without any merge checks: a base id of 4 with max 10 and maxLayersCombine 3
	/// gives superTop 7.
	/// </summary>
	public virtual void SuperApprox_FindSuperTop2(LayerData layerBase,int max,int maxLayersCombine) {
		int layersAdded = 0;
		LayerData layerTop = null;
		layerTop = towerSetUp.layers[layerBase.id+1];
		layerBase.superTop = 0;
		while (layersAdded < maxLayersCombine && layerTop.id < max) {
			layerBase.superTop = layerTop.id;
			layerTop = towerSetUp.layers[layerTop.id+1];
			layersAdded = layersAdded + 1;
		}
	}
	public virtual void	SuperApprox_Build(LayerData layerBase) {	
		int i;
		i = layerBase.id+1;
		if (towerSetUp.layers[layerBase.superTop].usingApprox == false) {
			LayerApprox(towerSetUp.layers[layerBase.superTop]);
			towerSetUp.layers[layerBase.superTop].usingApprox = true;
		}
		// Layers base+1 through superTop are folded into the base group, and the top layer is
		// merged first so that its box exists.
		for (i = i; i <= layerBase.superTop; i++) 
			ApproxAddLayer(layerBase,towerSetUp.layers[i],false);

		// The pooled top collider takes the pose and collider shape of the top layer's master, and
		// parenting to the base master keeps the top surface shaped correctly after the merge.
		SATopObj[layerBase.id].transform.position = towerSetUp.layers[layerBase.superTop].brickMaster.obj.transform.position;
		SATopObj[layerBase.id].transform.rotation = towerSetUp.layers[layerBase.superTop].brickMaster.obj.transform.rotation;
		SATopObj[layerBase.id].transform.parent = layerBase.brickMaster.obj.transform;
		SATopObj[layerBase.id].active = true;
		BoxCollider bc = (BoxCollider)SATopObj[layerBase.id].GetComponent(typeof(BoxCollider));
		bc.isTrigger = false;
		BoxCollider bcT = (BoxCollider)towerSetUp.layers[layerBase.superTop].brickMaster.obj.GetComponent(typeof(BoxCollider));
		bc.center =bcT.center;
		bc.size = bcT.size;
		// Mass and inertia are recomputed because the base now holds the stacked layers' bricks as
		// children.
		BrickBecomeMaster(layerBase.brickMaster.obj,layerBase, false);
		bc.material.staticFriction = 0;
		bc.material.dynamicFriction = 0;
		for (i = 0; i < towerSetUp.layers[layerBase.superTop].brickCount; i++) {
			bc.material.staticFriction = bc.material.staticFriction + towerSetUp.layers[layerBase.superTop].bricks[i].obj.collider.material.staticFriction;
			bc.material.dynamicFriction = bc.material.dynamicFriction + towerSetUp.layers[layerBase.superTop].bricks[i].obj.collider.material.dynamicFriction;
		}
		// Friction is the mean over the top layer's bricks, so two bricks at 0.6 and 0.4 give 0.5.
		bc.material.staticFriction = bc.material.staticFriction / towerSetUp.layers[layerBase.superTop].brickCount;
		bc.material.dynamicFriction = bc.material.dynamicFriction / towerSetUp.layers[layerBase.superTop].brickCount;
		bc.isTrigger = false;
		brickSelect.DebugRigidBody(layerBase.brickMaster);
	}
	
	public virtual void SuperApprox_Layers(int layerMin,int layerMax,int maxLayersCombine){
		LayerData layerBase = null;
		int i;
		while (layerMin < layerMax) {
			layerBase = towerSetUp.layers[layerMin];
			if (layerBase.usingApprox == false && LayerCanBeApproxed(layerBase)) {
				LayerApprox(layerBase);
				layerBase.usingApprox = true;
			}
			if ( layerBase.usingApprox == true) {
				SuperApprox_FindSuperTop(layerBase,layerMax,maxLayersCombine);
				if (layerBase.superTop > layerBase.id) {
					SuperApprox_Build(layerBase);
					// After a stack is built, scanning resumes above its top, so no layer joins
					// two stacks.
					layerMin = layerBase.superTop + 1;
				} else
					layerMin = layerMin + 1;
			} else 
				layerMin = layerMin + 1;
		}

	}

		/// <summary>
		/// Same scan as SuperApprox_Layers, but every layer is merged and stacked without any rest
		/// or level check.
		/// </summary>
		public virtual void SuperApprox_LayersForce(int layerMin,int layerMax,int maxLayersCombine){
		LayerData layerBase = null;
		int i;
		while (layerMin < layerMax) {
			layerBase = towerSetUp.layers[layerMin];
			if (layerBase.usingApprox == false) {
				LayerApprox(layerBase);
				layerBase.usingApprox = true;
			}
			if ( layerBase.usingApprox == true) {
				SuperApprox_FindSuperTop2(layerBase,layerMax,maxLayersCombine);
				if (layerBase.superTop > layerBase.id) {
					SuperApprox_Build(layerBase);
					layerMin = layerBase.superTop + 1;
				} else
					layerMin = layerMin + 1;
			} else 
				layerMin = layerMin + 1;
		}

	}
	public virtual void SuperApprox_Revert(LayerData approx) {
		int i;
		i = approx.superTop;
		// Layers are reverted from the top down, so upper layers leave the group before the base
		// is dismantled.
		for (i = i; i >= approx.id; i--)
			LayerRevert (towerSetUp.layers[i]);
		approx.superTop = -1;
		approx.superApprox = false;
	}

	public virtual void SuperApprox_RevertAll() {
		int i;
		i = towerSetUp.height;
		for (i = i; i >= 0; i--) {
			// Goes from the top layer to layer 0, reverting stack bases and any layer that is not
			// the root of its own group.
			if (towerSetUp.layers[i].superApprox == true || towerSetUp.layers[i].parentLayer != towerSetUp.layers[i])
				LayerRevert (towerSetUp.layers[i]);
		}
	}
		
	public virtual void Approx_RevertAll() {
		int i;
		i = towerSetUp.height;
		for (i = i; i >= 0; i--) {
			LayerRevert (towerSetUp.layers[i]);
		}
	}
	
	public virtual void AllPhysicsOff(){
		int i;
		// Only the first 54 entries of newBricks are changed.
		for (i = 0; i < 54; i++) {
			BrickDisablePhysics(towerSetUp.newBricks[i].obj);
		}
	}
	
	public virtual void AllPhysicsOn(){
		int i;
		for (i = 0; i < 54; i++) {
			BrickEnablePhysics (towerSetUp.newBricks[i].obj);
		}
	}
	
	public virtual void Main() {
		// Fills the eight corners of a single brick's box in local space, which Approx_AddBrick
		// reads, so this must run before any merge.
		corners[0] = new Vector3(-towerSetUp.brickLength/2.0f,towerSetUp.brickHeight/2.0f,towerSetUp.brickSize/2.0f);
		corners[1] = new Vector3(towerSetUp.brickLength/2.0f,towerSetUp.brickHeight/2.0f,-towerSetUp.brickSize/2.0f);
		corners[2] = new Vector3(-towerSetUp.brickLength/2.0f,towerSetUp.brickHeight/2.0f,-towerSetUp.brickSize/2.0f);
		corners[3] = new Vector3(towerSetUp.brickLength/2.0f,towerSetUp.brickHeight/2.0f,towerSetUp.brickSize/2.0f);
		corners[4] = new Vector3(-towerSetUp.brickLength/2.0f,-towerSetUp.brickHeight/2.0f,towerSetUp.brickSize/2.0f);
		corners[5] = new Vector3(towerSetUp.brickLength/2.0f,-towerSetUp.brickHeight/2.0f,-towerSetUp.brickSize/2.0f);
		corners[6] = new Vector3(-towerSetUp.brickLength/2.0f,-towerSetUp.brickHeight/2.0f,-towerSetUp.brickSize/2.0f);
		corners[7] = new Vector3(towerSetUp.brickLength/2.0f,-towerSetUp.brickHeight/2.0f,towerSetUp.brickSize/2.0f);
	}
}

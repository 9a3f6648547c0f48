/*
 * Snapshots the live tower held by the sibling TowerSetUp component into one of two in-memory
 * slots, writes a slot back onto the bricks and their rigidbodies, and saves slot 0 to or loads it
 * from a binary file through IOUtil. StoreTowerStateID copies each brick's transform and
 * attributes plus each layer's brick-id list, and RestoreTowerStateID writes them back and
 * re-links the layers to brick objects by id. WriteTowerState packs each layer's and each brick's
 * small integers into bit fields and drops quaternion w, which ReadTowerState rebuilds. Awake must
 * run first, since it finds TowerSetUp and allocates both slots.
 */
using UnityEngine;

[System.Serializable]
public class BrickCache
{
	public Vector3 position;
	public Quaternion rotation;
	
	public int id;
	public int layerIndex;
	public int row;
	public int edge;
	public int thickness;
	public int load;
}

[System.Serializable]
public class LayerCache
{
	public int id;
	/// <summary>
	/// 1 when the layer used approximation at store time, else 0; this value is not written to the
	/// data file.
	/// </summary>
	public int approxed;	
	public bool hasCentreBrick;
	public int brickCount;
	/// <summary>
	/// Brick ids for this layer, used as indices into TowerSetUp.newBricks. The file format keeps
	/// each id in 8 bits and the layer's count in 2 bits (0..3), matching the three-slot array made
	/// by CreateCache.
	/// </summary>
	public int[] bricksIDs;
}

[System.Serializable]
public class TowerCache
{
	public BrickCache[] brickCache;
	public LayerCache[] layerCache;
	
	public int height;		
	/// <summary>
	/// Written to and read from the data file unchanged; StoreTowerStateID does not set it.
	/// </summary>
	public int layerBrickCount;
}


[System.Serializable]
public class TowerStateCache : MonoBehaviour
{
	/// <summary>
	/// Static, so every TowerStateCache shares the component found by the most recent Awake.
	/// </summary>
	[System.NonSerialized]
	public static TowerSetUp towerSetUp;	
	[System.NonSerialized]
	public static Approx approx;	
	
	public TowerCache[] towerMain;

	/// <summary>
	/// Every loop in this class assumes these fixed sizes of 54 bricks and 54 layers; each layer
	/// gets a three-slot id array.
	/// </summary>
	public void CreateCache( TowerCache cache )
	{
		cache.brickCache = new BrickCache[54];
		cache.layerCache = new LayerCache[54];
		
		for ( int i = 0; i < 54; i++ )
		{
			cache.brickCache[i] = new BrickCache();
			cache.layerCache[i] = new LayerCache();
			
			for ( int j = 0; j < 3; j++ )
				cache.layerCache[i].bricksIDs = new int[3];
		}
	}

	public void Awake()
	{
		towerSetUp = (TowerSetUp) GetComponent( typeof(TowerSetUp) );
		approx = (Approx) GetComponent( typeof(Approx) );
		
		// Slot 0 is the one used by StoreTowerState, RestoreTowerState and the file routines; slot
		// 1 is the post-move snapshot named by TowerCacheStates.POSTTRANS.
		towerMain = new TowerCache[2];
		towerMain[0] = new TowerCache();
		towerMain[1] = new TowerCache();
		
		CreateCache( towerMain[0] );
		CreateCache( towerMain[1] );
	}
	
	public void StoreTowerState()
	{
		StoreTowerStateID( 0 );
	}

	public void StoreTowerStateID( int index )
	{
		int i;
		int j;
		TowerCache t = null;
		
		t = towerMain[index];
		
		// Only layers 0..height inclusive are copied below; cached layers above height keep
		// whatever an earlier store or read left in them.
		i = towerSetUp.height;
		t.height = i;
		
		// store brick positions and rotations
		for ( j = 0; j < 54; j++ )
		{
			// All 54 bricks are copied whatever their layer, so cache entry j always corresponds
			// to newBricks[j].
			t.brickCache[j].edge = towerSetUp.newBricks[j].edge;
			t.brickCache[j].id = towerSetUp.newBricks[j].id;
			t.brickCache[j].position = towerSetUp.newBricks[j].obj.transform.position;
			t.brickCache[j].rotation = towerSetUp.newBricks[j].obj.transform.rotation;
			t.brickCache[j].layerIndex = towerSetUp.newBricks[j].layerIndex;
			t.brickCache[j].row = towerSetUp.newBricks[j].row;									
			t.brickCache[j].edge = towerSetUp.newBricks[j].edge;
			t.brickCache[j].thickness = towerSetUp.newBricks[j].thickness;
			t.brickCache[j].load = towerSetUp.newBricks[j].load;
		}
		
		// store tower layers		
		for ( j = 0; j <= i; j++ )
		{
			t.layerCache[j].hasCentreBrick = towerSetUp.layers[j].hasCentreBrick;
			t.layerCache[j].brickCount = towerSetUp.layers[j].brickCount;
			
			if ( towerSetUp.layers[j].usingApprox )
				t.layerCache[j].approxed = 1;
			else
			    t.layerCache[j].approxed = 0;
			
			// Stores each brick's own id field rather than its position in the layer;
			// RestoreTowerStateID uses these ids as indices into newBricks.
			for ( int k = 0; k < towerSetUp.layers[j].brickCount; k++ )
				t.layerCache[j].bricksIDs[k] = towerSetUp.layers[j].bricks[k].id;
		}
	}

	
	public void RestoreTowerState()
	{
		RestoreTowerStateID( 0 );
	}
	
	public void RestoreTowerStateID( int index )
	{
		int i;
		int j;
		TowerCache t = null;
		
		t = towerMain[index];
		
		// Height is set first so currentLayer at the end points at the restored top layer. The
		// de-approximation loop that follows walks the layers as they stand now, before their
		// counts are overwritten, and stops at the first layer with no bricks.
		i = t.height;
		towerSetUp.height = i;
						
		// deapproximate Layers with Approx		
		for ( j = 0; towerSetUp.layers[j].brickCount > 0; j++ )
			towerSetUp.DeApproximateLayer( j );
		
		// restore brick positions and rotations
		for ( j = 0; j < 54; j++ )
		{
			towerSetUp.newBricks[j].edge = t.brickCache[j].edge;
			towerSetUp.newBricks[j].obj.transform.position = t.brickCache[j].position;
			towerSetUp.newBricks[j].obj.transform.rotation = t.brickCache[j].rotation;
			// Both transform and rigidbody get the cached pose and velocities are cleared so no
			// earlier motion carries over; Sleep then holds the brick still until something
			// disturbs it.
			towerSetUp.newBricks[j].obj.rigidbody.position = towerSetUp.newBricks[j].obj.transform.position;
			towerSetUp.newBricks[j].obj.rigidbody.rotation = towerSetUp.newBricks[j].obj.transform.rotation;			
			towerSetUp.newBricks[j].obj.rigidbody.velocity = Vector3.zero;
			towerSetUp.newBricks[j].obj.rigidbody.angularVelocity = Vector3.zero;
			towerSetUp.newBricks[j].obj.rigidbody.useGravity = true;
			towerSetUp.newBricks[j].obj.rigidbody.Sleep();
			
			towerSetUp.newBricks[j].layerIndex = t.brickCache[j].layerIndex;
			towerSetUp.newBricks[j].row = t.brickCache[j].row;									
			towerSetUp.newBricks[j].edge = t.brickCache[j].edge;
			towerSetUp.newBricks[j].thickness = t.brickCache[j].thickness;
			towerSetUp.newBricks[j].load = t.brickCache[j].load;
			// Mass is not part of BrickCache, so every restored brick gets 2.0.
			towerSetUp.newBricks[j].obj.rigidbody.mass = 2.0f;
		}
			
		// restore layers
		for ( j = 0; j <= i; j++ )
		{
			towerSetUp.layers[j].hasCentreBrick = t.layerCache[j].hasCentreBrick;
			towerSetUp.layers[j].brickCount = t.layerCache[j].brickCount;
			
			for ( int k = 0; k < towerSetUp.layers[j].brickCount; k++ )			
			{
				int brickId;
				brickId = t.layerCache[j].bricksIDs[k];
				// Layers hold references into newBricks, so each cached id must be a valid index
				// there (0..53).
				towerSetUp.layers[j].bricks[k] = towerSetUp.newBricks[brickId];
			}
		}

	    towerSetUp.currentLayer = towerSetUp.layers[towerSetUp.height];
    
	}
	
	
	public void WriteTowerState( int index )
	{
		int val;
		TowerCache t = null;
		
		t = towerMain[index];
		
		// File layout: height, layerBrickCount, then height + 1 packed layer ints, then for each
		// of the 54 bricks three position floats, three rotation floats and one packed int.
		IOUtil.IOU_WriteInt( t.height );
		IOUtil.IOU_WriteInt( t.layerBrickCount );
		
		// Layer Data
		for ( int i = 0; i <= t.height; i++ )
		{
			// Layer word: bit 27 centre flag, bits 24-25 brick count, bits 16-23, 8-15 and 0-7 the
			// three ids. Example: a centre brick, count 3 and ids 3, 4, 5 pack to 0x0B030405.
			if ( t.layerCache[i].hasCentreBrick )
				val = 1 << 27;
			else
				val = 0;
			
			val |= ( t.layerCache[i].bricksIDs[0] & 0xFF ) << 16; // 8 bits
			val |= ( t.layerCache[i].bricksIDs[1] & 0xFF ) <<  8;
			val |= ( t.layerCache[i].bricksIDs[2] & 0xFF ) <<  0;
			val |= ( t.layerCache[i].brickCount   & 0x03 ) << 24; // capped to 2 bits
			
			IOUtil.IOU_WriteInt( val );
		}
		
		// Brick Data
		for ( int i = 0; i < 54; i++ )
		{
			IOUtil.IOU_WriteFloat( t.brickCache[i].position.x );
			IOUtil.IOU_WriteFloat( t.brickCache[i].position.y );
			IOUtil.IOU_WriteFloat( t.brickCache[i].position.z );
			
			// ensure w is always positive so it can be rebuilt from xyz on read
			if ( t.brickCache[i].rotation.w < 0 )
			{
				// q and -q describe the same rotation, so flipping all four signs when w < 0 keeps
				// the orientation and lets the reader take the positive root. The flip changes the
				// cached rotation itself, not only what is written.
				t.brickCache[i].rotation.x = t.brickCache[i].rotation.x * -1.0f;
				t.brickCache[i].rotation.y = t.brickCache[i].rotation.y * -1.0f;
				t.brickCache[i].rotation.z = t.brickCache[i].rotation.z * -1.0f;
				t.brickCache[i].rotation.w = t.brickCache[i].rotation.w * -1.0f;
			}
				
			IOUtil.IOU_WriteFloat( t.brickCache[i].rotation.x );
			IOUtil.IOU_WriteFloat( t.brickCache[i].rotation.y );
			IOUtil.IOU_WriteFloat( t.brickCache[i].rotation.z );
			
			// Brick word: bits 0-1 layerIndex, 2-7 row, bit 8 edge, 9-10 thickness, 11-12 load,
			// with higher bits of each value dropped. Example: layerIndex 1, row 5, edge 1,
			// thickness 2 and load 0 give 1 + 20 + 256 + 1024 = 1301.
			val = ( t.brickCache[i].layerIndex & 0x03 ) <<  0;  // two bits
			val |= ( t.brickCache[i].row       & 0x3F ) <<  2;  // six bits
			val |= ( t.brickCache[i].edge      & 0x01 ) <<  8;
			val |= ( t.brickCache[i].thickness & 0x03 ) <<  9;  // two bits
			val |= ( t.brickCache[i].load      & 0x03 ) << 11;  // two bits
						
			IOUtil.IOU_WriteInt( val );
		}
	}
	
    public void ReadTowerState( int index )
	{
		int val;		
		TowerCache t = null;
		
		t = towerMain[index];		
		
		int height = IOUtil.IOU_ReadInt();
		int layerBrickCount = IOUtil.IOU_ReadInt();
		
		// A height outside 0..53 rejects the file before anything in the slot has changed.
		if ( height < 0 || height >= t.layerCache.Length )
			return;
		
		// All layer words are read, and all three id bytes of each are checked against the 54
		// bricks, before anything is stored, so a bad id leaves the slot as it was.
		int[] layerVals = new int[height + 1];
		for ( int i = 0; i <= height; i++ )
		{
			layerVals[i] = IOUtil.IOU_ReadInt();
			
			for ( int shift = 0; shift <= 16; shift += 8 )
			{
				if ( ( ( layerVals[i] >> shift ) & 0xFF ) >= t.brickCache.Length )
					return;
			}
		}
		
		t.height = height;
		t.layerBrickCount = layerBrickCount;
		
		// Layer Data
		for ( int i = 0; i <= t.height; i++ )
		{
			val = layerVals[i];
			
			// The writer sets no bits above 27, so any nonzero value after the shift means the
			// centre flag was set.
			t.layerCache[i].hasCentreBrick = (val >> 27) > 0;
			t.layerCache[i].bricksIDs[0] = (val >> 16) & 0xFF;
			t.layerCache[i].bricksIDs[1] = (val >>  8) & 0xFF;
			t.layerCache[i].bricksIDs[2] = (val >>  0) & 0xFF;

			t.layerCache[i].brickCount = (val >> 24) & 0x03;
		}
		
		// Brick Data
		for ( int i = 0; i < 54; i++ )
		{
			t.brickCache[i].position.x = IOUtil.IOU_ReadFloat();
			t.brickCache[i].position.y = IOUtil.IOU_ReadFloat();
			t.brickCache[i].position.z = IOUtil.IOU_ReadFloat();
			
			t.brickCache[i].rotation.x = IOUtil.IOU_ReadFloat();
			t.brickCache[i].rotation.y = IOUtil.IOU_ReadFloat();
			t.brickCache[i].rotation.z = IOUtil.IOU_ReadFloat();
			
			// calculate w from xyz
			t.brickCache[i].rotation.w  =  t.brickCache[i].rotation.x * t.brickCache[i].rotation.x;
			t.brickCache[i].rotation.w += t.brickCache[i].rotation.y * t.brickCache[i].rotation.y;
			t.brickCache[i].rotation.w += t.brickCache[i].rotation.z * t.brickCache[i].rotation.z;
			t.brickCache[i].rotation.w = 1.0f - t.brickCache[i].rotation.w;
			
			// Values of 1 - (x² + y² + z²) very close to zero are snapped to 0, so rounding on a
			// quaternion with w near 0 can't pass a slightly negative number to Sqrt.
			if ( t.brickCache[i].rotation.w >= -0.00001f && t.brickCache[i].rotation.w <= 0.00001f )
				t.brickCache[i].rotation.w = 0.0f; // fix rounding errs
			else
				t.brickCache[i].rotation.w = Mathf.Sqrt( t.brickCache[i].rotation.w );

			// Read after the six floats, in the same order WriteTowerState emits them; the bit
			// positions mirror the brick word layout.
			val = IOUtil.IOU_ReadInt();

			t.brickCache[i].load      = (val >> 11) & 0x03; // two bits
			t.brickCache[i].thickness = (val >>  9) & 0x03; // two bits
			t.brickCache[i].edge      = (val >>  8) & 0x01;
			t.brickCache[i].row       = (val >>  2) & 0x3F; // six bits
			t.brickCache[i].layerIndex= (val >>  0) & 0x03; // two bits
		}
	}

	/// <summary>
	/// Compact format: only the 54 transforms, with all four quaternion components as stored and no
	/// header or metadata; only ReadTowerStateSmall reads it back.
	/// </summary>
	public void WriteTowerStateSmall( int index )
	{
		TowerCache t = null;
		
		t = towerMain[index];
		
		for ( int i = 0; i < 54; i++ )
		{
			IOUtil.IOU_WriteFloat( t.brickCache[i].position.x );
			IOUtil.IOU_WriteFloat( t.brickCache[i].position.y );
			IOUtil.IOU_WriteFloat( t.brickCache[i].position.z );
			
			IOUtil.IOU_WriteFloat( t.brickCache[i].rotation.x );
			IOUtil.IOU_WriteFloat( t.brickCache[i].rotation.y );
			IOUtil.IOU_WriteFloat( t.brickCache[i].rotation.z );
			IOUtil.IOU_WriteFloat( t.brickCache[i].rotation.w );
		}		
	}

    public void ReadTowerStateSmall( int index )
	{
		TowerCache t = null;
		
		t = towerMain[index];
		
		// store the current tower state ready to accept the new brick state
		StoreTowerStateID( index );

		// The store just above refreshes this slot's height, layer and brick metadata from the
		// live tower, so only positions and rotations come from the stream.
		for ( int i = 0; i < 54; i++ )
		{
			t.brickCache[i].position.x = IOUtil.IOU_ReadFloat();
			t.brickCache[i].position.y = IOUtil.IOU_ReadFloat();
			t.brickCache[i].position.z = IOUtil.IOU_ReadFloat();
			
			t.brickCache[i].rotation.x = IOUtil.IOU_ReadFloat();
			t.brickCache[i].rotation.y = IOUtil.IOU_ReadFloat();
			t.brickCache[i].rotation.z = IOUtil.IOU_ReadFloat();
			t.brickCache[i].rotation.w = IOUtil.IOU_ReadFloat();
		}		
	}
	
	public void SaveTowerDataBlockPath( string path, string file )
	{
		string readPath;
		
		// path and file are joined directly, so path must already end with a separator.
		readPath = path + file;
		IOUtil.IOU_OpenFile( readPath, EIOUMode.IOU_WRITE );
		WriteTowerState( 0 );
		IOUtil.IOU_CloseFile();
	}
	
	public void SaveTowerDataBlock( string name )
	{
		SaveTowerDataBlockPath( ProfileManager.GetPersistentPath(), name );
	}

	public void SaveTowerDataBlock()
	{
		SaveTowerDataBlockPath( ProfileManager.GetPersistentPath(), "data.twr" );
	}

 	public void LoadTowerDataBlock()
	{
		LoadTowerDataBlockPath( ProfileManager.GetPersistentPath(), "data.twr" );
	}    
 
 	public void LoadTowerDataBlock( string name )
	{
		LoadTowerDataBlockPath( ProfileManager.GetPersistentPath(), name );
	} 
 	
	public void LoadTowerDataBlockPath( string path, string name )
	{
		string readPath;
		
		readPath = path + name;
		
		// If the file can't be opened nothing is read and slot 0 keeps its contents.
		if ( !IOUtil.IOU_OpenFile( readPath, EIOUMode.IOU_READ ) )
			return;
		ReadTowerState( 0 );
		IOUtil.IOU_CloseFile();
	}
}

// TowerStateCache.towerMain slots: 1 holds the tower after the move (GameFlow stores it once the tower has settled)
public enum TowerCacheStates { POSTTRANS = 1 }

/*
 * Static helpers that load textures, materials and model prefabs from Resources and keep optional
 * layout data for each texture. Texture and material loads first resolve a cached asset type from
 * the platform code, and a missing texture falls back to a default one. InstantiateModel builds a
 * prefab and then sets its renderers' textures according to each renderer's name. Layout data is
 * held in a static dictionary, keyed by texture instance ID, that exists between Init and
 * Shutdown. The LT getters and SetLTFitSize read it, and UnloadTexture uses its usage count to
 * decide when to unload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LocTextureInfo
{
	/// <summary>
	/// Fit size, draw offset and draw size as first stored; the vCurrent fields hold the same
	/// values rescaled by SetLTFitSize.
	/// </summary>
	public Vector2 vFitSize;
	public Vector2 vDrawOffset;
	public Vector2 vDrawSize;
	public Vector2 vCurrentFitSize;
	public Vector2 vCurrentDrawOffset;
	public Vector2 vCurrentDrawSize;
	/// <summary>
	/// UnloadTexture decrements this and unloads the texture once it reaches zero or below.
	/// </summary>
	public int iUsageCount;
	
	public LocTextureInfo()
	{
		iUsageCount = 0;
	}
};

[Serializable]
public class TextureUtil : MonoBehaviour
{
	/// <summary>
	/// -1 means not yet resolved; an unlisted platform code leaves it at -1, so the plugin is
	/// queried again on each later call.
	/// </summary>
	[NonSerialized] public static int iAssetTypeToLoad = -1;
	/// <summary>
	/// Null before Init and after Shutdown; while it is null, every lookup returns null.
	/// </summary>
	[NonSerialized] static Dictionary<int, LocTextureInfo> pLocTextureDict;
	
	/// <summary>
	/// Calling this again keeps the existing dictionary and its entries.
	/// </summary>
	public static void Init()
	{
		if(pLocTextureDict == null)
		{
			pLocTextureDict = new Dictionary<int, LocTextureInfo>();
		}
	}

	/// <summary>
	/// After this, UnloadTexture finds no entries and unloads textures straight away without
	/// counting.
	/// </summary>
	public static void Shutdown()
	{
		if(pLocTextureDict != null)
		{
			pLocTextureDict.Clear();
			pLocTextureDict = null;
		}
	}
	
	/// <summary>
	/// Returns null when the dictionary is absent or the texture has no entry. A null texture
	/// throws only while the dictionary exists, because the dictionary check comes first.
	/// </summary>
	public static LocTextureInfo GetLocInfo(Texture2D pLocTexture)
	{
		if(pLocTextureDict != null)
		{
			int iInstanceID = pLocTexture.GetInstanceID();
			
			if(pLocTextureDict.ContainsKey(iInstanceID))
			{
				return pLocTextureDict[iInstanceID];
			}
		}
		return null;
	}
	
	public static void UnloadLocTexture(Texture2D pLocTexture)
	{
		UnloadTexture(pLocTexture);
	}
	
	
	
	/// <summary>
	/// These getters need a registered texture: GetLocInfo returns null otherwise, and reading the
	/// field throws.
	/// </summary>
	public static Vector2 GetLTDrawOffset(Texture2D pLocTexture)
	{
		LocTextureInfo pLocInfo=GetLocInfo(pLocTexture);
		return pLocInfo.vCurrentDrawOffset;
	}
	
	public static Vector2 GetLTDrawSize(Texture2D pLocTexture)
	{
		LocTextureInfo pLocInfo=GetLocInfo(pLocTexture);
		return pLocInfo.vCurrentDrawSize;
	}
	
	public static Vector2 GetLTOriginalFitSize(Texture2D pLocTexture)
	{
		LocTextureInfo pLocInfo=GetLocInfo(pLocTexture);
		return pLocInfo.vFitSize;
	}
	
	public static Vector2 GetLTFitSize(Texture2D pLocTexture)
	{
		LocTextureInfo pLocInfo=GetLocInfo(pLocTexture);
		return pLocInfo.vCurrentFitSize;
	}
	
	/// <summary>
	/// Scales draw size and offset by the ratio of the new fit size to the original one. For
	/// example, a fit size of (100,50) with a new size of (200,50) gives ratios of 2 and 1, so a
	/// draw size of (80,40) becomes (160,40) and an offset of (10,5) becomes (20,5). A zero
	/// component in vFitSize makes the float ratio infinite or NaN.
	/// </summary>
	public static void SetLTFitSize(Texture2D pLocTexture, Vector2 vNewFitSize)
	{
		LocTextureInfo pLocInfo = GetLocInfo(pLocTexture);
		float fDiffX;
		float fDiffY;
		
		fDiffX = vNewFitSize.x/pLocInfo.vFitSize.x;
		fDiffY = vNewFitSize.y/pLocInfo.vFitSize.y;
		
		pLocInfo.vCurrentFitSize = vNewFitSize;
		pLocInfo.vCurrentDrawSize.x = pLocInfo.vDrawSize.x*fDiffX;
		pLocInfo.vCurrentDrawSize.y = pLocInfo.vDrawSize.y*fDiffY;
		pLocInfo.vCurrentDrawOffset.x = pLocInfo.vDrawOffset.x*fDiffX;
		pLocInfo.vCurrentDrawOffset.y = pLocInfo.vDrawOffset.y*fDiffY;
	}
	
	public static bool GetPlatformWantsCompression()
	{
		return true;
	}

	/// <summary>
	/// Sorts the plugin's platform code into asset type 1, 2 or 3 using the lists below, and caches
	/// the result so later calls skip the plugin.
	/// </summary>
	public static int GetAssetTypeToLoad()
	{
		if(iAssetTypeToLoad == -1)
		{
			int iRuntimePlatform = SysInfoLibPlugin.SI_GetPlatform();
			if( (iRuntimePlatform == 15) ||
				(iRuntimePlatform == 0) ||
				(iRuntimePlatform == 1) ||
				(iRuntimePlatform == 5) ||
				(iRuntimePlatform == 6) ||
				(iRuntimePlatform == 7) ||
				(iRuntimePlatform == 8) )
			{
				iAssetTypeToLoad = 1;
			}
			else if( (iRuntimePlatform == 2) ||
					 (iRuntimePlatform == 3) ||
					 (iRuntimePlatform == 9) ||
					 (iRuntimePlatform == 10) ||
					 (iRuntimePlatform == 11) ||
					 (iRuntimePlatform == 12) )
			{
				iAssetTypeToLoad = 2;
			}
			else if( (iRuntimePlatform == 13) ||
					 (iRuntimePlatform == 14) ||
					 (iRuntimePlatform == 16) ||
					 (iRuntimePlatform == 4) )
			{
				iAssetTypeToLoad = 3;
			}
		}
		return iAssetTypeToLoad;
	}
	
	public static Texture2D LoadTexture(string sFilename)
	{
		return LoadPlatformDependantTexture(sFilename);
	}
		
	/// <summary>
	/// Null input is ignored. A texture with a layout entry is reference counted; any other texture
	/// is unloaded immediately.
	/// </summary>
	public static void UnloadTexture(Texture2D pTexture)
	{
		if(pTexture == null)
		{
			return;
		}
		LocTextureInfo pLocInfo = GetLocInfo(pTexture);
		if(pLocInfo != null)
		{
			pLocInfo.iUsageCount--;
			
			// With a count of 2, the first call leaves 1 and keeps the texture; the second reaches
			// 0, removes the entry and unloads the asset.
			if(pLocInfo.iUsageCount <= 0)
			{
				pLocTextureDict.Remove(pTexture.GetInstanceID());
				Resources.UnloadAsset(pTexture);
			}
			pTexture = null;
		}
		else
		{
			Resources.UnloadAsset(pTexture);
			pTexture = null;
		}
	}
	
	/// <summary>
	/// Instantiates the prefab loaded from models/ and then sets textures on every MeshRenderer
	/// beneath it. The texture names come from per-environment tables keyed by renderer name, and
	/// any other name maps to EnvTex_ plus the renderer's own name.
	/// </summary>
	public static GameObject InstantiateModel(string sFilename, Vector3 position, Quaternion rotation)
	{
		GameObject goInstance = (GameObject)Instantiate(LoadModel(sFilename), position, rotation);
		
		int i = 0;
		// Passing true includes inactive children, so hidden parts get textures too.
		Component[] aGoChildren = goInstance.GetComponentsInChildren(typeof(MeshRenderer), true);
		for(int iLen = aGoChildren.Length; i < iLen; i++)
		{
			// These assignments go through sharedMaterials, so they change the material assets
			// themselves and appear on every object that uses them, not just this instance. Each
			// index used must exist in that renderer's material array, or an
			// IndexOutOfRangeException is thrown.
			if(sFilename == "Enviro_A")
			{
				if(((MeshRenderer)aGoChildren[i]).name == "books")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Books");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "electronixcs")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_TV");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "lamp_shade")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Lampshade");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "leather1")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Couch1");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "ornaments1")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Ornaments");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "paintings1")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Paintings");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "pano")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_pano");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "plants")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Plant2");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "pots")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Pots");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "press")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_WalnutTableTop1");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[1].mainTexture = LoadTexture("EnvTex_Walnut_Drawers");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "steps")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Stonewall_02");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[1].mainTexture = LoadTexture("EnvTex_LRWalls");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[2].mainTexture = LoadTexture("EnvTex_rug1");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "timber")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_WalnutTableTop1");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[1].mainTexture = LoadTexture("EnvTex_Pots");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "view")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Stonewall_02");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "walls")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_TimberFloor1");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[1].mainTexture = LoadTexture("EnvTex_Pots");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[2].mainTexture = LoadTexture("EnvTex_LRWalls");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[2].color = new Color(0.47058824f, 0.40392157f, 0.40392157f, 1.0f);
					((MeshRenderer)aGoChildren[i]).sharedMaterials[3].mainTexture = LoadTexture("EnvTex_rugedge1");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[4].mainTexture = LoadTexture("EnvTex_Stonewall_02");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[5].mainTexture = LoadTexture("EnvTex_rug1");
				}
				else
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_unknown_A");
				}
			}
			else if(sFilename == "Enviro_B")
			{
				// Any renderer not named here loads EnvTex_ plus its own name; a renderer named
				// fence, for example, loads EnvTex_fence, or the Block_col fallback if that
				// texture does not exist.
				if(((MeshRenderer)aGoChildren[i]).name == "BBQ")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_StoneWall");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[1].mainTexture = LoadTexture("EnvTex_BBQTile");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[2].mainTexture = LoadTexture("EnvTex_Stonewall_door");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[3].mainTexture = LoadTexture("EnvTex_Oldwall");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "benches")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Benches");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "building")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_tiled_roof");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[1].mainTexture = LoadTexture("EnvTex_Slabs");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[2].mainTexture = LoadTexture("EnvTex_Stones");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[3].mainTexture = LoadTexture("EnvTex_Oldwall");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[4].mainTexture = LoadTexture("EnvTex_bambooWall");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "miscitems")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Pots2");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[1].mainTexture = LoadTexture("EnvTex_soil");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "pano")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_pan___pre_du_lac2");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "plants")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_plants");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "signs")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_french_wine_sign");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "tiled_board")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_WalnutTableTop1");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[1].mainTexture = LoadTexture("EnvTex_SquareTiles");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "timbers")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_Oldsleeper");
					((MeshRenderer)aGoChildren[i]).sharedMaterials[1].mainTexture = LoadTexture("EnvTex_soil");
				}
				else if(((MeshRenderer)aGoChildren[i]).name == "wall")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_StoneWall");
				}
				else
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_" + ((MeshRenderer)aGoChildren[i]).name);
				}
			}
			else if(sFilename == "Enviro_B_LM")
			{
				// Only WalnutTableTop is remapped, to EnvTex_WalnutTableTop1; every other renderer
				// follows the name-based rule.
				if(((MeshRenderer)aGoChildren[i]).name == "WalnutTableTop")
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_WalnutTableTop1");
				}
				else
				{
					((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_" + ((MeshRenderer)aGoChildren[i]).name);
				}
			}
			else
			{
				((MeshRenderer)aGoChildren[i]).sharedMaterials[0].mainTexture = LoadTexture("EnvTex_" + ((MeshRenderer)aGoChildren[i]).name);
			}
		}
		
		return goInstance;
	}
	
	public static GameObject LoadModel(string sFilename)
	{
		return LoadPlatformDependantModel(sFilename);
	}
	
	/// <summary>
	/// Resources.Load returns null for a missing path, and InstantiateModel passes that result
	/// straight to Instantiate.
	/// </summary>
	public static GameObject LoadPlatformDependantModel(string sFilename)
	{
		return (GameObject)Resources.Load("models/" + sFilename);
	}
	
	/// <summary>
	/// Loads only once an asset type has been resolved, that is, when it is not -1; the type itself
	/// does not change the path. On failure it logs an error and returns Textures/Block_col
	/// instead, so callers receive null only if that fallback is missing too.
	/// </summary>
	public static Texture2D LoadPlatformDependantTexture(string sFilename)
	{
		Texture2D retval=null;
		GetAssetTypeToLoad();
		if(iAssetTypeToLoad >= 0)
		{
			if(retval == null)
			{
				retval = (Texture2D)Resources.Load("Textures/" + sFilename, typeof(Texture2D));
			}
		}
		if(retval == null)
		{
			Debug.LogError("TEXTURE: Error: Failed to load any res version of [" + sFilename + "]");
			retval = (Texture2D)Resources.Load("Textures/" + "Block_col", typeof(Texture2D));
		}
		return retval;
	}
	
	public static Material LoadMaterial(string sFilename)
	{
		return LoadPlatformDependantMaterial(sFilename);
	}
	
	/// <summary>
	/// Logs an error when the material is missing or the asset type is unresolved, and returns null
	/// in either case.
	/// </summary>
	public static Material LoadPlatformDependantMaterial(string sFilename)
	{
		Material retval=null;
		GetAssetTypeToLoad();
		if(iAssetTypeToLoad >= 0)
		{
			retval = (Material)Resources.Load("Models/Materials/" + sFilename, typeof(Material));
		}
		if(retval == null)
		{
			Debug.LogError("MATERIAL: Error: Failed to load any res version of " + sFilename);
		}
		// A texture with the same name, if one exists, becomes the material's main texture. This
		// edits the loaded material asset, so every user of that material sees the change.
		Texture2D tTex = (Texture2D)Resources.Load("Textures/" + sFilename, typeof(Texture2D));
		if(tTex && retval != null)
		{
			retval.mainTexture = tTex;
		}
		return retval;
	}
	
	/// <summary>
	/// Frees the asset through Resources.UnloadAsset; null is ignored.
	/// </summary>
	public static void UnloadMaterial(Material pMaterial)
	{
		if(pMaterial != null)
		{
			Resources.UnloadAsset(pMaterial);
			pMaterial = null;
		}
	}
	
	public static void PrintLoadedTextures()
	{
	}
}

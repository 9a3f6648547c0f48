/*
 * Builds and tears down the scenery around the table as static, process-wide state. Load reads the
 * environment index from the TaskManagerScript on the ApplicationController object and
 * instantiates the matching world and shadow models, choosing lightmapped variants on the
 * platforms counted as strong. The beach index goes through LoadBeachEnvironment, which also reads
 * a text table of per-object modifiers and optional prop models. Unload destroys what either path
 * created and clears the statics, SetActive toggles those objects together, and the shadow helpers
 * tint the shadow model's material. Because everything lives in static fields, only one
 * environment exists at a time, and Unload should run before another load.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

[Serializable]
public class Environment : MonoBehaviour
{
	/* PUBLIC VARS */
	//============
	[NonSerialized]
	public static GameObject ENVIRO = null;
	[NonSerialized]
	public static GameObject ENVIROShad = null;
	[NonSerialized]
	public static GameObject ENVIROLight = null;
	[NonSerialized]
	public static String ENVIROTableSoundType = null;
	[NonSerialized]
	public static UnityEngine.GameObject[] ENVIROProps = null;
	[NonSerialized]
	public static int ENVIROPropCount = 0;
	[NonSerialized]
	public static int MAX_ENVIRO_PROPS = 4;
	
	Mesh meshDummy;
	AnimationClip animationClipDummy;
	MeshRenderer meshRendererDummy;
	MeshFilter meshFilterDummy;
	Animation animDummy;
	Shader shaderDummy;
	Transform transformDummy;
	SkinnedMeshRenderer skinnedMeshRendererDummy;
	[NonSerialized]
	public static bool ENVIROActive = false;
	
	public static void Load()
	{
		GameObject TaskManager = null;
		TaskManagerScript taskMgrScript = null;
		TaskManager = GameObject.Find ("ApplicationController");
		if (TaskManager) taskMgrScript = (TaskManagerScript)TaskManager.GetComponent(typeof(TaskManagerScript));	

		// Platforms that get the lightmapped models and, on the beach, the per-object modifiers
		// and props.
		bool strongPlatform = (
			(SysInfoLibPlugin.SI_GetPlatform() == _SIPLATFORM.SI_PLATFORM_WIN) ||
			(SysInfoLibPlugin.SI_GetPlatform() == _SIPLATFORM.SI_PLATFORM_MAC) ||
			(SysInfoLibPlugin.SI_GetPlatform() == _SIPLATFORM.SI_PLATFORM_PS3) ||
			(SysInfoLibPlugin.SI_GetPlatform() == _SIPLATFORM.SI_PLATFORM_XBOX360) ||
			(SysInfoLibPlugin.SI_GetPlatform() == _SIPLATFORM.SI_PLATFORM_IOS) ||
			(SysInfoLibPlugin.SI_GetPlatform() == _SIPLATFORM.SI_PLATFORM_ANDROID) ||
			(SysInfoLibPlugin.SI_GetPlatform() == _SIPLATFORM.SI_PLATFORM_WIIU)
			);		
		
		GameObject Dir = GameObject.Find("Directional light");

		// Index 0 and 1 pick built-in scenes and 2 picks the beach; any other value loads nothing.
		// This requires an ApplicationController object carrying TaskManagerScript.
		int Environment = taskMgrScript.GetEnvironmentIndex();
		
		if  (Environment == 0) 
		{ 
			if (strongPlatform)
			{
				ENVIRO = TextureUtil.InstantiateModel("Enviro_A_LM" , new Vector3(0f, -0.01f, 0.0f), Quaternion.identity);
				StaticBatchingUtility.Combine(ENVIRO);
				
				ENVIROShad = TextureUtil.InstantiateModel("Env_A_LM_Shad", new Vector3(0f, -0.04f, 0.0f), Quaternion.identity);
			}
			else 
			{
				ENVIRO = TextureUtil.InstantiateModel("Enviro_A" , Vector2.zero, Quaternion.identity);
				StaticBatchingUtility.Combine(ENVIRO);
				ENVIROShad = TextureUtil.InstantiateModel("Env_A_Shad", new Vector3(0f, 0.01f, 0.0f), Quaternion.identity);
				
				// Without the lightmapped models, the camera light is switched off and ambient
				// light is scaled by 3.5 to compensate, so an ambient of 0.2 per channel becomes
				// 0.7.
				Dir = GameObject.Find("CamLight");
				Dir.active = false;
				
				Color ambient = RenderSettings.ambientLight;
				ambient.r *= 3.5f;
				ambient.g *= 3.5f;
				ambient.b *= 3.5f;	
				RenderSettings.ambientLight = ambient;
			}
		}
		else if (Environment == 1)
		{
			if (strongPlatform)
			{
				ENVIRO = TextureUtil.InstantiateModel("Enviro_B_LM" , new Vector3(0f, -0.01f, 0.0f), Quaternion.identity);
				StaticBatchingUtility.Combine(ENVIRO);
				
				ENVIROShad = TextureUtil.InstantiateModel("Env_B_LM_Shad", new Vector3(0f, -0.04f, 0.0f), Quaternion.identity);
		
				// Each variant of scene B gets its own sun direction; only the yaw differs, 310
				// here against 30 on other platforms.
				Dir.transform.rotation = Quaternion.Euler(33.61964f, 310f, 324.6f);
			}
			else
			{
				ENVIRO = TextureUtil.InstantiateModel("Enviro_B" , Vector2.zero, Quaternion.identity);
				StaticBatchingUtility.Combine(ENVIRO);
		
				ENVIROShad = TextureUtil.InstantiateModel("Env_B_Shad", new Vector3(0f, 0.01f, 0.0f), Quaternion.identity);
				
				Dir.transform.rotation = Quaternion.Euler(33.61964f, 30f, 324.6f);
				
				Dir = GameObject.Find("CamLight");
				Dir.active = false;
				
				Color ambient = RenderSettings.ambientLight;
				ambient.r *= 3.5f;
				ambient.g *= 3.5f;
				ambient.b *= 3.5f;
				RenderSettings.ambientLight = ambient;
			}
		}
		else if (Environment == 2)
		{
			LoadBeachEnvironment(strongPlatform);
		}
	}
	
	public static void LoadBeachEnvironment(bool isStrongPlatform)
	{
		// Every beach object, including props, is turned 90 degrees about the vertical axis.
		Quaternion halfTurn = Quaternion.Euler(0.0f, 90.0f, 0.0f);
		GameObject prefabTemp = null;

		// World
		prefabTemp = (GameObject)Resources.Load("Environments/04_Beach/Environment", typeof(GameObject));	
		ENVIRO = (GameObject)Instantiate(prefabTemp, new Vector3(0f, -0.01f, 0.0f), halfTurn);
		prefabTemp=null;

		StaticBatchingUtility.Combine(ENVIRO);
		
		// Shadow
		prefabTemp = (GameObject)Resources.Load("Environments/04_Beach/Shadow", typeof(GameObject));	
		ENVIROShad = (GameObject)Instantiate(prefabTemp, new Vector3(0f, 0f, 0f), halfTurn);
		prefabTemp=null;	
		
		StaticBatchingUtility.Combine(ENVIROShad);

		// Create an object ready for light model collision
		ENVIROLight = new GameObject("ENVIROLight");
		// Empty, inactive object that GetLightObject hands out; Unload destroys it.
		ENVIROLight.active = false;
		
		// Environment props
      	ENVIROPropCount = 0;
      	ENVIROProps = new GameObject[MAX_ENVIRO_PROPS];
		
		// Load correct modifiers per platform
		TextAsset Modifiers = (TextAsset)Resources.Load("Environments/04_Beach/Modifiers", typeof(TextAsset));
		// Each line is object,modifier,details. Lines starting with // and empty lines are
		// skipped. Every other line needs at least three comma-separated fields or the indexing
		// below throws, and fields past the third are dropped, so details cannot contain commas.
		string[] lines = Regex.Split(Modifiers.text , "\n");

		for (int i = 0; i < lines.Length; i++)
		{
			if (lines[i].IndexOf("//",StringComparison.Ordinal)==0 || lines[i]==string.Empty) continue;
			string[] aLine = lines[i].Split(',');
			
			string objectToTamper = aLine[0];
			string modifierName = aLine[1];
			string modifierDetails = aLine[2];
			
			// SceneConfig lines target the world root. AddModel instantiates the named prefab from
			// the beach folder on strong platforms only; any other name is attached to ENVIRO as a
			// SceneModifier on all platforms.
			if (objectToTamper=="SceneConfig")
			{
				if (modifierName=="AddModel")
				{
					if (isStrongPlatform)
					{
						prefabTemp = (GameObject)Resources.Load("Environments/04_Beach/"+modifierDetails , typeof(GameObject));	
						// At most MAX_ENVIRO_PROPS AddModel lines fit; a fifth would index past
						// the array.
						ENVIROProps[ENVIROPropCount] = (GameObject)Instantiate(prefabTemp, new Vector3(0f, 0f, 0f), halfTurn);
						prefabTemp=null;
						
						ENVIROPropCount++;
					}
				}
				else
				{
					SceneModifier cmpSceneModifier = (SceneModifier)ENVIRO.AddComponent(modifierName);
					
					if (cmpSceneModifier!=null)
					{
						// Modifier sequence: parameters are parsed, committed and finalised, and
						// then the component is removed if DestroyAfterAdd asks for it. A null
						// from AddComponent is treated as an unknown modifier name.
						cmpSceneModifier.SetParameters(modifierDetails);
						cmpSceneModifier.CommitParameters();
						cmpSceneModifier.Finalise();
						if (cmpSceneModifier.DestroyAfterAdd()) Destroy(cmpSceneModifier);					
						cmpSceneModifier=null;
					}
					else Debug.Log("Error: Can't find modifier " + modifierName);
				}
			}
			else
			{
				// Lines naming scene objects are applied only on strong platforms, and the target
				// is looked up by name in the already loaded scene.
				if (isStrongPlatform)
				{
					GameObject go = GameObject.Find(objectToTamper);
					if (go != null)
					{	
						SceneModifier cmpSceneModifier = (SceneModifier)go.AddComponent(modifierName);
					
						if (cmpSceneModifier!=null)
						{
							cmpSceneModifier.SetParameters(modifierDetails);
							cmpSceneModifier.CommitParameters();
							cmpSceneModifier.Finalise();
							if (cmpSceneModifier.DestroyAfterAdd()) Destroy(cmpSceneModifier);
						}
						else Debug.Log("Error: Can't find modifier " + modifierName);
					}
					else Debug.Log("Error: Can't find " + objectToTamper + " to modify");	
				}
			}
		}

		Modifiers = null;
		
		ENVIROActive = true;
		SetActive(true);

		// Reset the shadow, just to be safe
		Shadow_Reset();

		// Change to Beach Lighting
		GameObject CamLight = (GameObject)GameObject.Find("CamLight");
		((Light) CamLight.GetComponent(typeof(Light))).intensity = 0.44f;
	} 

	public static void Unload()
	{
		// Destroy takes effect at the end of the frame, so each static is nulled at once to keep
		// other code from reaching the dying object.
		if (ENVIROShad) 
		{
			UnityEngine.Object.Destroy (ENVIROShad);
			ENVIROShad = null;
		}
		if (ENVIRO) 
		{
			UnityEngine.Object.Destroy (ENVIRO);
			ENVIRO = null;
		}
		if (ENVIROLight) 
		{
			UnityEngine.Object.Destroy (ENVIROLight);
			ENVIROLight = null;
		}
		
        if (ENVIROProps!=null)
        {
            // Only the first ENVIROPropCount entries were ever filled.
            for (int lp = 0; lp < ENVIROPropCount; lp++)
			{
				UnityEngine.Object.Destroy(ENVIROProps[lp]);
				ENVIROProps[lp] = null;	
			}

			ENVIROProps = null;
            ENVIROPropCount = 0;
        }
		
		ENVIROActive = false;
	}

	public static void Shadow_Fade()
	{
		// Each call moves the shadow colour 3% of the way to white. Starting from black, one call
		// gives 0.03 per channel, two give about 0.059, and repeated calls approach white
		// geometrically.
		if (ENVIROShad) ENVIROShad.renderer.material.color = Color.Lerp(ENVIROShad.renderer.material.color, Color.white, 0.03f);
	}

	public static void Shadow_Reset()
	{
		// Black is the starting point that Shadow_Fade works from.
		if (ENVIROShad) ENVIROShad.renderer.material.color = Color.black;
	}

	public static void SetTableSoundType(String sTableType)
	{
		// Only stored here for GetTableSoundType to return.
		Environment.ENVIROTableSoundType = sTableType;
	}
	
	public static String GetTableSoundType()
	{
		return (Environment.ENVIROTableSoundType);
	}
	
	public static GameObject GetLightObject()
	{
		return Environment.ENVIROLight;
	}
	
	public static void SetActive(bool bActive)
	{
		// Does nothing when the requested state matches ENVIROActive. ENVIROLight is not toggled
		// here.
		if (bActive != ENVIROActive)
		{
			if (ENVIRO) ENVIRO.SetActiveRecursively(bActive);
			if (ENVIROShad) ENVIROShad.SetActiveRecursively(bActive);
			
	        if (ENVIROProps!=null)
	        {
	        	for (int lp = 0; lp < ENVIROPropCount; lp++) if (ENVIROProps[lp]) ENVIROProps[lp].SetActiveRecursively(bActive);
	        }
			
			ENVIROActive = bActive;
		}
	}
}

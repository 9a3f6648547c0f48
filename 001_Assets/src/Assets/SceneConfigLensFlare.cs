/*
 * Builds a lens flare in the scene from a slash-separated parameter string. A new GameObject is
 * created at a parsed position and given a LensFlare component. Its Flare asset is loaded by name
 * from the Environments/04_Beach resources, and its brightness and color are set from parsed
 * values. DestroyAfterAdd returns false, and OnDestroy removes the flare component and its object.
 */
using UnityEngine;
using System;
using System.Globalization;

public class SceneConfigLensFlare : SceneModifier
{
	public GameObject pFlareObject;
	public LensFlare pLensFlare;
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override void CommitParameters()
	{
		string[] split = null;
		TaskManagerScript pTasker = (TaskManagerScript)GameObject.Find("ApplicationController").GetComponent(typeof(TaskManagerScript));
		Flare pFlare = null;
		
		// Field order is flare asset name, x, y, z, brightness, then red, green, blue and alpha on
		// a 0 to 255 scale.
		split = sParameters.Split(("/")[0]);
		pFlareObject = new GameObject("ENVIROLensFlare");										//-- create the object itself
		
		pFlare = (Flare)Resources.Load("Environments/04_Beach/" + split[0], typeof(Flare));		//-- load the Flare
		
		pFlareObject.transform.position = new Vector3(float.Parse(split[1], CultureInfo.InvariantCulture),float.Parse(split[2], CultureInfo.InvariantCulture),float.Parse(split[3], CultureInfo.InvariantCulture));	//-- positionate
		pLensFlare = (LensFlare)pFlareObject.AddComponent(typeof(LensFlare));				//-- make it a lens flare
		pLensFlare.flare = pFlare;															//-- set the flare
		pLensFlare.brightness = float.Parse(split[4], CultureInfo.InvariantCulture);										//-- set data
		// Each channel is divided by 255, so 255 gives 1 and 51 gives 0.2.
		pLensFlare.color = new Color(float.Parse(split[5], CultureInfo.InvariantCulture)/255.0f,float.Parse(split[6], CultureInfo.InvariantCulture)/255.0f,float.Parse(split[7], CultureInfo.InvariantCulture)/255.0f,float.Parse(split[8], CultureInfo.InvariantCulture)/255.0f);	//-- set data
		
		StaticBatchingUtility.Combine(pFlareObject);
		
		pFlare = null;
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override bool DestroyAfterAdd()
	{
		return false;
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public void OnDestroy()
	{
		Destroy(pLensFlare);
		Destroy(pFlareObject);
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override void Finalise()
	{
	}
}

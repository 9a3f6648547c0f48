using UnityEngine;
using System;

//-=-=-=-=-=-=-=

//-=-=-=-=-=-=-=
public class SceneConfigLight : SceneModifier
{
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override void CommitParameters()
	{
		string[] split = null;
		GameObject pLightObject = null;
		split = sParameters.Split(("/")[0]);
		
		pLightObject = Environment.GetLightObject();
		if (pLightObject)
		{
			pLightObject.transform.position = new Vector3(float.Parse(split[0]),float.Parse(split[1]),float.Parse(split[2]));
			pLightObject.transform.rotation = Quaternion.Euler(float.Parse(split[3]),float.Parse(split[4]),float.Parse(split[5]));
		}
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override bool DestroyAfterAdd()
	{
		return true;
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override void Finalise()
	{
	}
}

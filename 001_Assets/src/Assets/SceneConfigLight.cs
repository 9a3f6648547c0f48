/*
 * Moves and rotates the scene's light object, obtained from Environment.GetLightObject, using six
 * slash-separated numbers from sParameters.
 */
using UnityEngine;
using System;
using System.Globalization;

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
		// If no light object is returned, nothing changes. Otherwise fields 0 to 2 give the
		// position, and fields 3 to 5 give Euler angles in degrees.
		if (pLightObject)
		{
			pLightObject.transform.position = new Vector3(float.Parse(split[0], CultureInfo.InvariantCulture),float.Parse(split[1], CultureInfo.InvariantCulture),float.Parse(split[2], CultureInfo.InvariantCulture));
			pLightObject.transform.rotation = Quaternion.Euler(float.Parse(split[3], CultureInfo.InvariantCulture),float.Parse(split[4], CultureInfo.InvariantCulture),float.Parse(split[5], CultureInfo.InvariantCulture));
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

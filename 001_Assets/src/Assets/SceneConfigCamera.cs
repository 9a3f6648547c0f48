/*
 * Sets the main camera's near clip plane, far clip plane and field of view from the first three
 * fields of sParameters. The string is split on '/' and parsed with the invariant culture, so '.'
 * is the decimal separator.
 */
using UnityEngine;
using System;
using System.Globalization;

//-=-=-=-=-=-=-=

//-=-=-=-=-=-=-=
public class SceneConfigCamera : SceneModifier
{
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override void CommitParameters()
	{
		string[] split = null;
		split = sParameters.Split(("/")[0]);
		Camera.main.nearClipPlane = float.Parse(split[0], CultureInfo.InvariantCulture);
		Camera.main.farClipPlane = float.Parse(split[1], CultureInfo.InvariantCulture);
		Camera.main.fieldOfView = float.Parse(split[2], CultureInfo.InvariantCulture);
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

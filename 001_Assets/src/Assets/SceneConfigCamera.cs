using UnityEngine;
using System;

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
		Camera.main.nearClipPlane = float.Parse(split[0]);
		Camera.main.farClipPlane = float.Parse(split[1]);
		Camera.main.fieldOfView = float.Parse(split[2]);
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

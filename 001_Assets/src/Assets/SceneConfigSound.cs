/*
 * Takes the sound type from the modifier's parameter text, hands it to Environment, then asks to
 * be destroyed once added.
 */
using UnityEngine;
using System;


//-=-=-=-=-=-=-=

//-=-=-=-=-=-=-=
public class SceneConfigSound : SceneModifier
{

	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public override void CommitParameters()
	{
		string[] split = null;
		// Only the text before the first '/' is used, so "a/b" gives "a"; text with no '/' is
		// passed whole.
		split = sParameters.Split(("/")[0]);
		Environment.SetTableSoundType(split[0]);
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

/*
 * Base component that stores a parameter string for subclasses to parse in CommitParameters; by
 * default the component is kept after adding and does nothing when committing or finalising.
 */
using UnityEngine;

//-=-=-=-=-=-=-=

//-=-=-=-=-=-=-=
public class SceneModifier : MonoBehaviour
{
	/// <summary>
	/// This is raw text; SetParameters and GetParameters only store and return it.
	/// </summary>
	public string sParameters;

	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public virtual void SetParameters(string sParams)
	{
		sParameters = sParams;
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public virtual string GetParameters()
	{
		return sParameters;
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public virtual bool DestroyAfterAdd()
	{
		return false;
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public virtual void CommitParameters()
	{
	}
	
	//-=-=-=-=-=-=-=

	//-=-=-=-=-=-=-=
	public virtual void Finalise()
	{
	}
}

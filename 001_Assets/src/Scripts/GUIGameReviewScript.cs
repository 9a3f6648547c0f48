/*
 * Declares two serializable MonoBehaviour components whose constructors and Main methods are
 * empty, so neither adds any behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIGameReviewScript : MonoBehaviour
{
	public GUIGameReviewScript()
	{
	}
	
	public virtual void  Main()
	{
	}
}

[Serializable]
public class GUILaunchScript : MonoBehaviour
{
	public GUILaunchScript()
	{
	}
	
	public virtual void  Main()
	{
	}
}

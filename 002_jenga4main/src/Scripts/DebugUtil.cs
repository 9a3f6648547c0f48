/*
 * Forwards debug text to Unity's console through one static logging call.
 */
using UnityEngine;

public class DebugUtil : MonoBehaviour {
	
	public DebugUtil()
	{
		
	}
	
	public static void Log( string sDebugOut )
	{
		Debug.Log( sDebugOut );
	}
}

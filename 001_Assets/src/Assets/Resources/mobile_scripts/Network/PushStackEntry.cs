/*
 * Serializable record holding one push notification's type, message and integer value.
 */
using UnityEngine;


[System.Serializable]
public class PushStackEntry {
	
	public PushNotificationType m_type;
	public string m_message;
	public int iValue;
}

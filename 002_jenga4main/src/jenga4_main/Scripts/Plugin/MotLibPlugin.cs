/*
 * Motion sensor stubs: every support, running and data check returns 0, and the getters return
 * zeroed values for any index.
 */
using UnityEngine;

	public class MotLibPlugin : MonoBehaviour
	{
		public static void MotLib_Init(){}
		public static void MotLib_Shutdown(){}
		
		public static int MotLib_IsAccelSupported(){ return(0); }
		public static int MotLib_IsFullMotionSupported(){ return(0); }
		public static void MotLib_StartAccel(float fUpdateInterval){ }
		public static void MotLib_StartFullMotion(float fUpdateInterval){}
		public static void MotLib_Stop(){}
		public static int MotLib_Running(){ return(0); } //output doubles as success (1) or failure (0) which each call
		public static Vector3 MotLib_GetAccel(int iIndex) { return(new Vector3()); }
		/// <summary>
		/// A default Matrix4x4 is all zeros, not the identity, so anything transformed by it
		/// becomes zero.
		/// </summary>
		public static Matrix4x4 MotLib_GetRotation(int iIndex) { return(new Matrix4x4()); }
		public static void MotLib_ResetGravity(){}
		public static int MotLib_DataAvailable(){ return(0); }
	}

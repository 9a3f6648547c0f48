/*
 * Polls trackpad input from the native MacPlugin library: Start initialises it, and each Update
 * stores scroll and swipe in static fields that the getters return.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class MacPlugin : MonoBehaviour 
	{
		private static float		fScroll = 0.0f;
		private static float		fSwipe = 0.0f;
		
		// Import Mac Input Plugin.
		[DllImport ("MacPlugin")] public static extern void Init();
		[DllImport ("MacPlugin")] public static extern float GetSwipeInternal();
		[DllImport ("MacPlugin")] public static extern float GetPinch();
		[DllImport ("MacPlugin")] public static extern float GetScrollHorizontal();		
		[DllImport ("MacPlugin")]  public static extern float GetScrollVerticalInternal();

		void Start()
		{	
			MacPlugin.Init();
        }
		
		void Update()
		{
            float frameScroll = GetScrollVerticalInternal();
			// Smooths the scroll by decaying it: a single input of 10 reads 6, then 3.6, then 2.16
			// on the quiet frames that follow.
			fScroll = (fScroll + frameScroll) * 0.6f;

			fSwipe = GetSwipeInternal();
		}
		
		
		public static float GetScrollVertical()
		{
			return fScroll;
		}
		
		public static float GetSwipe()
		{
			return fSwipe;
		}
       
}

/*
 * In-app purchase stubs with empty bodies: every call returns at once, IsSupported always reports
 * 0, and Start only calls IsSupported and discards its result.
 */
using UnityEngine;
using System.IO;									//For StreamReader and File
using System;										//For IntParse

	public class IAPPlugin : MonoBehaviour
	{
		//PLUGIN STUBS-----------------------------------------------
		public static int IsSupported() { return 0; }
		public static void RestoreTransactions() {}
		public static void Buy( string sIdentifier ) {}
		public static void Refund( string sIdentifier ) {}
		public static void RefreshPurchases() {}
		
		public static void Start()
		{
			IsSupported();
		}
		
		public static void Update()
		{
			;
		}
		
		public static void OnDestroy() 
		{
			;
		}
	}

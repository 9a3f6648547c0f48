using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

// Platform numbers of SI_GetPlatform(). Callers compare SI_GetPlatform() both with these names and with plain
// ints (14, 15, 16), which C# allows only for int constants, so this is a holder of int constants, not an enum.
// 14 ANDROID (fonts by screen width), 15 WIN, 16 MAC (windowed: fonts by height, no Facebook sign-in) from
// TaskManagerScript/GUIRegistrationScript; IOS, PS3, XBOX360 take Unity's RuntimePlatform numbers; WIIU the next free one.
public static class _SIPLATFORM
{
	public const int SI_PLATFORM_IOS = 8;
	public const int SI_PLATFORM_PS3 = 9;
	public const int SI_PLATFORM_XBOX360 = 10;
	public const int SI_PLATFORM_ANDROID = 14;
	public const int SI_PLATFORM_WIN = 15;
	public const int SI_PLATFORM_MAC = 16;
	public const int SI_PLATFORM_WIIU = 17;
}

// System information plug-in. Members that stand for a device or OS service (screenshots, photo album,
// reachability, ads, retention) are plain stand-ins: they act on the data folder or do nothing.
public class SysInfoLibPlugin : MonoBehaviour
{
	public const string DEFAULT_SERVER = "http://127.0.0.1:8650/";

	static Queue<string> openURLRequests = new Queue<string>();
	static int screenshotRequested;
	static string hardwareID;
	static string hardwareIDFolder;

	//platform
	public static int SI_GetPlatform() { return _SIPLATFORM.SI_PLATFORM_IOS; }
	public static bool SI_AppIsDemo() { return false; }		// the full build: the licence check applies
	public static int SI_AppIsHD() { return 0; }
	public static string SI_GetAppName() { return "Jenga"; }
	public static string SI_GetDeviceFamilyName() { return "iPhone"; }
	public static int SI_GetNetworkProtocolVersion() { return 1; }

	// Made once per data folder and kept there.
	public static string SI_GetHardwareID()
	{
		string folder = Application.persistentDataPath;
		if (hardwareID == null || hardwareIDFolder != folder)
		{
			string file = Path.Combine(folder, "HardwareID");
			hardwareID = File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
			if (hardwareID.Length == 0)
			{
				hardwareID = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(folder);
				File.WriteAllText(file, hardwareID);
			}
			hardwareIDFolder = folder;
		}
		return hardwareID;
	}

	//network: the server root is the setting JENGA_SERVER (the host's --server sets it)
	public static string SI_GetAsynchHostRoot(int iIndex)
	{
		string root = System.Environment.GetEnvironmentVariable("JENGA_SERVER");
		if (string.IsNullOrEmpty(root))
			root = DEFAULT_SERVER;
		return root.EndsWith("/") ? root : root + "/";
	}

	public static string SI_GetLeaderboardHostRoot(int iIndex) { return SI_GetAsynchHostRoot(iIndex); }

	public static int SI_IsConnectedToWeb()
	{
		return iPhoneSettings.internetReachability != iPhoneNetworkReachability.None ? 1 : 0;
	}

	//store
	public static string SI_GetAppPurchaseLink() { return "http://redirect.gamestudio.example/rd.php?r=jenga_iphone"; }
	public static void SI_GoToAppPurchaseLink() { Application.OpenURL(SI_GetAppPurchaseLink()); }

	//incoming nm-jenga:// URLs
	// Not called by the game: the host's `url` command hands the OS's open-URL request in here.
	public static void SI_QueueOpenURLReq(string sUrl) { openURLRequests.Enqueue(sUrl); }
	public static int SI_HaveOpenURLReq() { return openURLRequests.Count > 0 ? 1 : 0; }
	public static string SI_GetOpenURLReq() { return openURLRequests.Count > 0 ? openURLRequests.Peek() : null; }
	public static void SI_AcknowledgeOpenURLReq() { if (openURLRequests.Count > 0) openURLRequests.Dequeue(); }

	//screenshots: a blank screen-sized PNG in the data folder (nothing is rendered); the album is a folder there
	public static void SI_RequestScreenshot() { screenshotRequested = 1; }
	public static int SI_ScreenshotRequested() { return screenshotRequested; }
	public static void SI_ClearScreenshotRequest() { screenshotRequested = 0; }
	public static string SI_GetLastScreenshotFilename() { return Path.Combine(Application.persistentDataPath, "Screenshot.png"); }
	public static int SI_HaveLastScreenshot() { return File.Exists(SI_GetLastScreenshotFilename()) ? 1 : 0; }

	public static void SI_GetScreenshot()
	{
		Texture2D shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllBytes(SI_GetLastScreenshotFilename(), shot.EncodeToPNG());
	}

	public static void SI_PutLastScreenshotInAlbum()
	{
		if (SI_HaveLastScreenshot() == 0)
			return;
		string album = Path.Combine(Application.persistentDataPath, "Album");
		Directory.CreateDirectory(album);
		File.Copy(SI_GetLastScreenshotFilename(), Path.Combine(album, "Jenga_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png"), true);
	}

	//ads and retention: no ad network, so nothing is ever cached or shown
	public static void SI_AppsfireCacheInterstitial() { }
	public static bool SI_AppsfireGetIsInterstitialCached() { return false; }
	public static void SI_AppsfireShowInterstitial() { }
	public static void SI_FANCacheInterstitial(bool bMPVersion) { }
	public static void SI_FANShowInterstitial(bool bMPVersion) { }
	public static void UpdateRetentionData() { }
}

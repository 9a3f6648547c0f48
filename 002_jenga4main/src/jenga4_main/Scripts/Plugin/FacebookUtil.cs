using System.Collections.Generic;
using System;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;

/// <summary>
/// Static wrapper over the Facebook SDK. Getters return empty values until an account-info request
/// succeeds, and each call made before then sends another request.
/// </summary>
public class FacebookUtil
{
	static bool isWaitingForResult_LogIn;			//if true, FB.Login was called, but has yet to return with a result
	static bool isWaitingForResult_AccountInfo;		//if true, FB.API/me was called, but has yet to return with any/all results
	static bool hasAccountInfo;						//if true, FB.API/me returned data

	static Array 			accountInfo_friendsArray;

	static string			accountInfo_name = string.Empty;
	static string			accountInfo_email = string.Empty;
	
	static Texture2D		pScreenshotImage;
	
	public static void Init()
	{
		isWaitingForResult_LogIn = false;
		isWaitingForResult_AccountInfo = false;
		hasAccountInfo = false;
		
		FB.Init(Callback_onCompletingFBInit, Callback_onHideUnity, null);

		// The 2x2 size is a placeholder; LoadImage resizes the texture to whatever image it
		// decodes.
		pScreenshotImage = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		pScreenshotImage.Apply();
	}
	
	static void Callback_onCompletingFBInit()
	{
		// A session restored at init fetches account info without showing a login dialog.
		if (FB.IsLoggedIn)
		{
			GetAccountInfo();
		}
	}
	
	static void Callback_onHideUnity(bool isGameShown)
	{
		Debug.Log("fb4 Callback_onHideUnity (bool isGameShown = " + isGameShown + ")");
	}

	public static bool GetIsLoggedIn()
	{
		return(FB.IsLoggedIn);
	}

	public static bool GetIsLoggingIn()
	{
		// Stays true from the login call until the follow-up account fetch also finishes.
		return(isWaitingForResult_LogIn || isWaitingForResult_AccountInfo);
	}
	
	public static void LogIn()
	{
		Debug.Log("LogIn:  isWaitingForResult_LogIn:" + isWaitingForResult_LogIn + string.Empty);
		isWaitingForResult_LogIn = true;
		
		FB.Login("email,publish_actions", Callback_LogInResult);

		Debug.Log("LogIn post:  isWaitingForResult_LogIn:" + isWaitingForResult_LogIn + string.Empty);
	}

	static void Callback_LogInResult(FBResult result)
	{
		isWaitingForResult_LogIn = false;		//even on cancel, we should flag that we've finished attempting a login; the below GetAccountInfo call will set this value if we succeed		
		
		Debug.Log("Callback_LogInResult...");
		Debug.Log("Callback_LogInResult:" + result.Text + ", " + result.GetHashCode());
		if (result.Error != null)
		{
			Debug.Log("FacebookUtil: LogIn_ResultCallback: Error Response: " + result.Error);
			FB.Init(Callback_onCompletingFBInit, Callback_onHideUnity, null);		//reset init to its deafault state such that we don't have a stale error (just in case I misinterpret the FB API data: the Facebook.Logged property is true, but there was an error, doing things this way works alright)
		}
		else if (!FB.IsLoggedIn)
		{
			Debug.Log ("FacebookUtil: LogIn_ResultCallback: Login cancelled by Player");
			FB.Init(Callback_onCompletingFBInit, Callback_onHideUnity, null);		//reset init to its deafault state such that we don't have a stale error (just in case I misinterpret the FB API data: the Facebook.Logged property is true, but there was an error, doing things this way works alright)
		}
		else
		{
			Debug.Log ("FacebookUtil: LogIn_ResultCallback: Login was successful!");
			GetAccountInfo();
		}
	}
	
	
	
	public static void GetAccountInfo()
	{
		isWaitingForResult_AccountInfo = true;
		hasAccountInfo = false;
		
		// One combined Graph request fetches the profile and friend list together. Friends are
		// capped at 1000 by limit(1000), so GetFriendCount never exceeds that.
		FB.API("/me?fields=id,first_name,email,friends.limit(1000).fields(first_name,id)", HttpMethod.GET, Callback_AccountInfoResult);			//documentation on FB_API batch requests is very misleading.  If you get confused, just issue combined request in the string, it breaks up the request for you.	
	}
	
	static void Callback_AccountInfoResult(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.LogError("FacebookUtil:  Callback_AccountInfoResult ERROR:" + result.Error);
			// hasAccountInfo stays false here, so the next getter call retries the request.
			isWaitingForResult_AccountInfo = false;
			return;
		}
		
		Debug.LogError(result.Text);
		var dict = Json.Deserialize(result.Text) as Dictionary<string,object>;
		object data = null;		//have to call this for each line that attempts to file friend list
		if (dict.TryGetValue("first_name", out data))
		{
			accountInfo_name = (string)data;
			Debug.Log("FacebookUtil:  accountInfo_name : " + accountInfo_name);
		}
		
		data = null;
		if (dict.TryGetValue("email", out data))
		{
			accountInfo_email = (string)data;
			Debug.Log("FacebookUtil:  accountInfo_id : " + accountInfo_email);
		}
		
		data = null;		//friends array		
		if (dict.TryGetValue("friends", out data))
		{			
			// "friends" holds a dictionary whose "data" entry is a list of per-friend dictionaries
			// with first_name and id.
			List<object> friendsList = (List<object>) ((Dictionary<string, object>)data)["data"];
			accountInfo_friendsArray = friendsList.ToArray();
		}
		
		// The flags flip only after every field is stored, so a getter never sees hasAccountInfo
		// true with half-filled data.
		isWaitingForResult_AccountInfo = false;
		hasAccountInfo = true;
	}
	
	
	
	
	
	
	
	
	//---- LOGOUT ----
	public static void LogOut()
	{
		FB.Logout();
		
		isWaitingForResult_LogIn = false;
		isWaitingForResult_AccountInfo = false;
		hasAccountInfo = false;
		// The friends array is kept, but with hasAccountInfo false the getters never read it.
		accountInfo_name = string.Empty;
		accountInfo_email = string.Empty;
	}
	
	
	
	
	
	
	
	
	//--- MISC ---
	
	public static string GetId()
	{
		// Every call before the info arrives issues a fresh FB.API request, so polling this each
		// frame sends one request per frame.
		if (!hasAccountInfo)
		{
			GetAccountInfo();		//attempt to get name each time, in case this value is requested before the info is ready
			return string.Empty;
		}
		
		// The id comes from the SDK session rather than the /me response.
		return(FB.UserId);
	}
	
	public static string GetName()
	{
		if (!hasAccountInfo)
		{
			GetAccountInfo();		//attempt to get name each time, in case this value is requested before the info is ready
			return string.Empty;
		}
		
		return(accountInfo_name);
	}
	
	public static string GetEmail()
	{
		if (!hasAccountInfo)
		{
			GetAccountInfo();
			return string.Empty;
		}
		
		return(accountInfo_email);
	}
	
	public static int GetFriendCount()
	{
		if (!hasAccountInfo)
		{
			GetAccountInfo();
			return(0);
		}
		
		// Null when the response had no "friends" key, which counts as zero friends.
		int iFriendCount = (accountInfo_friendsArray == null) ? 0 : accountInfo_friendsArray.GetLength(0);
		return(iFriendCount);
	}

	public static string GetFriendId(int index)
	{
		if (!hasAccountInfo)
		{
			GetAccountInfo();
			return string.Empty;
		}
		
		// index must be 0 to GetFriendCount()-1; Array.GetValue throws IndexOutOfRangeException
		// otherwise.
		var dict = accountInfo_friendsArray.GetValue(index) as Dictionary<string, object>;	
		string vResult = string.Empty;
		object data = null;		//have to call this for each line that attempts to file friend list
		if (dict.TryGetValue("id", out data))
		{
			vResult = (string)data;
		}
		return(vResult);
	}
	
	public static string GetFriendName(int index)
	{
		if (!hasAccountInfo)
		{
			GetAccountInfo();
			return string.Empty;
		}
		
		var dict = accountInfo_friendsArray.GetValue(index) as Dictionary<string, object>;	
		string vResult = string.Empty;
		object data = null;		//have to call this for each line that attempts to file friend list
		if (dict.TryGetValue("first_name", out data))
		{
			vResult = (string)data;
		}
		return(vResult);
	}
	
	public static void InviteFriends()
	{
		string message = "I challenge you at Jenga on the " + SysInfoLibPlugin.SI_GetDeviceFamilyName() + ". Think you can beat me? My Player Name is '" + ProfileManager.GetOnlineUserName_Display() + "'";
		
		FacebookDelegate callback;
		callback = Callback_InviteResult;
		
		FB.AppRequest(
		    message,      
		    null,        		//recepients
		    string.Empty,          //data
		    null,        		//NON USED FILTERS
		    null,        		//int? - NON USED EXCLUDE IDs
		    string.Empty,                 //string - comma-separated 
		    string.Empty,         //title of the dialog
		    callback             
		);
	}
	
	public static void Callback_InviteResult(FBResult response)
	{
		Debug.Log("FacebookUtil:  Callback_InviteResult: " + response.Text);
	}
	
	
	
	
	
	
	
	
	
	//---- pScreenshotImage ----
	
	public static bool PublishScreenshot()
	{
		byte[] jpg;
		
		// The SI_ queries report true as 1; all three must hold or nothing is uploaded.
		if (GetIsLoggedIn() && SysInfoLibPlugin.SI_IsConnectedToWeb() == 1 && SysInfoLibPlugin.SI_HaveLastScreenshot() == 1)
		{
			string filePath = SysInfoLibPlugin.SI_GetLastScreenshotFilename();
			// The size is read first so the whole file comes back in one read.
			int iFileSize = IOUtil.IOU_FileSize(filePath);
			
			IOUtil.IOU_OpenFile(filePath, EIOUMode.IO_READ);
			jpg = IOUtil.IOU_ReadBytes(iFileSize);
			IOUtil.IOU_CloseFile();
			
			// The stored JPEG is decoded and re-encoded as PNG before upload.
			pScreenshotImage.LoadImage(jpg);
			pScreenshotImage.Apply();
			byte[] png = pScreenshotImage.EncodeToPNG();
			
			WWWForm wwwForm = new WWWForm();
			wwwForm.AddBinaryData("image", png, "JengaScreenshot.png");
			FB.API("me/photos", HttpMethod.POST, Callback_ScreenshotPublished, wwwForm);
			
			Debug.Log("FacebookUtil: have bytes, posting");
			// True means the upload was sent, not that it was posted; the callback only logs.
			return(true);
		}
		
		jpg = null;
		pScreenshotImage.LoadImage(jpg);		//to clear it
		pScreenshotImage.Apply();
		Debug.Log("FacebookUtil: posting not done - offline or error in screenshot");
		return(false);
	}
	
	static void Callback_ScreenshotPublished(FBResult result)
	{
		Debug.LogError("FacebookUtil Callback_ScreenshotPublished " + result.Text);
	}
}

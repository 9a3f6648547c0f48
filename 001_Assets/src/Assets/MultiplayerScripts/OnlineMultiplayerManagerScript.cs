using System.Collections;
using System;

public partial class OnlineMultiplayerManagerScript : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Coroutine that reports back through SendMessage; both result flags are cleared first so an
	/// earlier search cannot leak into this one.
	/// </summary>
	public IEnumerator OnlineCheckRandomOpponentAvailable()
	{
	   onlineOpponentFoundInDB = false;
	   onlineFindOpponentFailed = false;
	   
	   var url=SysInfoLibPlugin.SI_GetAsynchHostRoot(0)+"CheckRandomUserAvailable.php";
	   
	   
		string myEncodedDeviceId=null;
		string hashBeforeAlteration=null;
		string hashAfterAlteration=null;
		string randomUserName=ProfileManager.GetOnlineUserName();
  	   	string randomUserEmail=ProfileManager.GetOnlineEmail();

  	   	string encryptedHardwareID = null;
  	   	string hardwareID = SysInfoLibPlugin.SI_GetHardwareID();

  	   	//Encrypt/Encode the Hardware ID for sending that is not part of the hash
  	   	encryptedHardwareID=OnlineMultiplayerManagerScript.EncryptString(hardwareID);
		
		//Create Hash
		hashBeforeAlteration=ProfileManager.GetSecretKey();
		// The hash is the secret key followed by the already encrypted hardware ID, encrypted
		// again, so the hardware ID must be encrypted first.
		hashAfterAlteration=hashBeforeAlteration+encryptedHardwareID;
		myEncodedDeviceId=OnlineMultiplayerManagerScript.EncryptString(hashAfterAlteration);
	   
	   // Create a form object for sending data to the server...essentially form input elements
		var form = new UnityEngine.WWWForm();
		form.AddField( "protocolVersion", SysInfoLibPlugin.SI_GetNetworkProtocolVersion() );
		form.AddField( "encyptID", encryptedHardwareID );
		form.AddField( "hash", myEncodedDeviceId );

		// Create a download object by sending url and form over the network...essentially POST the data
		UnityEngine.WWW download = new UnityEngine.WWW(url, form);


	   // Wait until the download is done and control is reverted to local application
	   yield return download;
	   
	   // A transport failure maps to error 5, the same code used for an empty or bad protocol
	   // header.
	   if (download.error != null) {

			//the server didnt respond
			SetError(5);
			onlineFindOpponentFailed = true;
		} else {
			//the server responsed, but we have to check to make sure the server response is valid

			if (String.IsNullOrEmpty(download.text) || (!CheckValidReturnedProtocolHeader(download.text))) {
				//empty response or invalid response
						HandleReturnedError(5);
			} else {
						//the server responed with a correct response

						//break it into parts and look for the success status return code of "1"
						var parse = download.text.Split(',');
						// A success reply reads "1,opponentID,opponentName"; any other code is
						// taken as failure with the error number in the second field.
						var returnCode = UnityScript.Lang.UnityBuiltins.parseInt(parse[0]);

						//0 = error
						//1 = success

						var gamesAllowed=0;
						
						if (returnCode == 1) {
							// For Game Centre names the first three characters are dropped from
							// the shown name only; the stored name keeps them.
							userOnlineGames.m_currentGameOpponentName = parse[2];
							if(GetUserNameHasGameCentre(userOnlineGames.m_currentGameOpponentName))
									userOnlineGames.m_currentGameOpponentDisplayName=userOnlineGames.m_currentGameOpponentName.Substring(3);
							else
									userOnlineGames.m_currentGameOpponentDisplayName=userOnlineGames.m_currentGameOpponentName;
									
							
							
							if(gamesAllowed < MAX_ACTIVE_ONLINE_GAMES)
							{
								userOnlineGames.m_currentGameOpponentID = UnityScript.Lang.UnityBuiltins.parseInt(parse[1]);
								onlineOpponentFoundInDB=true;
							}
							else
							{
								SetError(9);
								onlineFindOpponentFailed = true;
							}
						} else {
							var returnError = UnityScript.Lang.UnityBuiltins.parseInt(parse[1]);
							SetError(returnError);
							//returned failure message was a login failed
							onlineOpponentFoundInDB = false;
							onlineFindOpponentFailed = true;
						}
			}
			
		}
		   	// Every path goes back to Offline, found or not, before the client is told.
		   	SetState(OnlineMgrState.Offline);

		   	// The callback fires only when a client object is set, and it gets only the found
		   	// flag; failure detail stays in the error and the failed flag.
		   	if (clientGameObject)
		   		clientGameObject.SendMessage("OnlineCheckRandomOpponentAvailableCallback",onlineOpponentFoundInDB);
	}

	public IEnumerator OnlineSetProfileUserName(String nextUsername_displayed, String nextUserEmail_displayed)
	{
		//First check database for email address, if exists and name different, change name, database update	
		//then change the email and name in the app
		
		var currentEmail=ProfileManager.GetOnlineEmail();
	   	var currentUserName=ProfileManager.GetOnlineUserName();
	   	var currentGameCenterName=GetCleanedGCUserName(currentUserName);
	   	string newGameCenterName=null;
	   	
	   	//see if we should replace the display name or the actual name with a Game Centre name
	   	if(GetUserNameHasGameCentre(currentUserName))
	   		newGameCenterName=currentUserName;
	   	else
	   		newGameCenterName=nextUsername_displayed;
	   	
		var url=SysInfoLibPlugin.SI_GetAsynchHostRoot(0)+"changeUsername.php";
		
		renameInProgress=true;

		// With no current name no request is sent; error 1 is set and the rename flag is cleared.
		if(String.IsNullOrEmpty(currentUserName))
		{
			SetError(1);
			renameInProgress=false;
			yield return null;
		}
		else
		{
			string hashBeforeAlteration=null;
			string hashAfterAlteration=null;
			
			//Create a Hash
  	   		hashBeforeAlteration=ProfileManager.GetSecretKey();
  	   		// The hash joins current name, new name, email and secret key in that order; changing
  	   		// the order or a field changes the hash.
  	   		hashAfterAlteration=OnlineMultiplayerManagerScript.EncryptString(currentUserName+newGameCenterName+nextUserEmail_displayed+hashBeforeAlteration);
	   
		   // Create a form object for sending data to the server...essentially form input elements
			var form = new UnityEngine.WWWForm();
			form.AddField( "protocolVersion", SysInfoLibPlugin.SI_GetNetworkProtocolVersion() );
			form.AddField( "appName", SysInfoLibPlugin.SI_GetAppName() );
			// The user's name
			form.AddField( "currentUsername", currentUserName );
			form.AddField( "nextUsername", newGameCenterName );
			form.AddField( "nextUserEmail", nextUserEmail_displayed );
			form.AddField( "hash", hashAfterAlteration );

			// The error is cleared before sending, so a reply code other than 0 or 1 leaves no
			// error set.
			SetError(0);
	
			UnityEngine.WWW download = new UnityEngine.WWW(url, form);
			
			// Wait until the download is done and control is reverted to local application
		    yield return download;
		    
		    	if (download.error != null) {

					//the server didnt respond
					SetError(5);
				} else {
					
					
				   var parse = download.text.Split(',');
					var returnCode = UnityScript.Lang.UnityBuiltins.parseInt(parse[0]);
		
					//0 = error
					//1 = success
					if (returnCode == 0) {
						//Error
						var returnError = UnityScript.Lang.UnityBuiltins.parseInt(parse[1]);
						SetError(returnError);
					} else if (returnCode == 1) {
						//Success
						var returnUserName = parse[1];
						var returnedEmail = parse[2];
						if(currentEmail!=returnedEmail)
						{
							ProfileManager.SetOnlineEmail(returnedEmail);
							if(String.IsNullOrEmpty(returnedEmail))
								ProfileManager.SetEmailMessageDisplayed(false);
						}
						
						if(currentUserName!=returnUserName)
						{
							ProfileManager.SetOnlineUserName(returnUserName);
						}
						    
						SetError(0);
					}
				}
			
			// The rename flag is cleared on every path once the request has finished.
			renameInProgress=false;
		}
	}

	
}

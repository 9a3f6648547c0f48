/*
 * Drives a three-tab friends screen in which each tab is a FriendsListPage in pPages. Update moves
 * every page forward one step per frame through INACTIVE, GETTING_FRIEND_IDS, GETTING_FRIEND_NAMES
 * and AVAILABLE by starting and polling WWW requests in UpdateFriendsListData. The first tab takes
 * friend IDs from ProfileManager, while the FACEBOOK and GAMECENTER tabs send the social network's
 * friend IDs to the server in blocks of 20 to find matching game accounts. Every page then fetches
 * each friend's name one request at a time, sorts the names and builds one row of UI objects per
 * friend. Once a page is AVAILABLE, UpdateFriendInfo cycles a status line under each name, and
 * Update handles scrolling, edit (remove) mode, play and remove presses, tab switching, popups and
 * the back transition that ends in EndScene.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
 
[Serializable]
public class GUIFriendsListScript : MonoBehaviour {
	public MenuControllerScript parentScript;
	public TaskManagerScript taskMgrScript;
	public OnlineMultiplayerManagerScript onlineMgrScript;
	/// <summary>
	/// Edit-mode state machine: NONE, then EDIT while the remove buttons grow in,
	/// EDIT_WAITING_CANCEL once they are shown, CANCEL while they shrink back, then NONE again.
	/// ToggleEditActionButton and the two Update...EditActionAnimation methods drive it.
	/// </summary>
	public EFriendPageEditState	editState;
	public UIPaperObject paperBackground;
	public UISideBlocks sideBlocks;
	/// <summary>
	/// Row height and width in screen pixels, fixed in the constructor from the static UI scale;
	/// every row element and the paper page count in Update are derived from them.
	/// </summary>
	public float friendItemHeight;
	public float friendItemWidth;
	/// <summary>
	/// Left inset of each row, measured from the paper's left edge; it includes the global UI
	/// position offset plus 50 scaled units.
	/// </summary>
	public float rowXOffset;
	public UIButtonObject editActionButton;
	public UIHeaderStickerObject friendsTitle;
	public UIButtonObject jengaFriendsButton;
	public UIButtonObject facebookFriendsButton;
	public UIButtonObject gameCenterFriendsButton;
	public UIButtonObject	backButton;
	/// <summary>
	/// Resting rect of the back button, set once in SetupScreen; while the list scrolls the button
	/// slides to one width left of this and later returns to it.
	/// </summary>
	public Rect				backButtonPosition;
	public float			scale;
	/// <summary>
	/// Holds the paper, tab buttons, title, edit button and status text so they scroll together;
	/// each page's rows live in their own collection, which is moved with the same input.
	/// </summary>
	public ScreenCollection friendsListScreenCollection;
	/// <summary>
	/// Scratch target reused every frame for the back button's slide animation.
	/// </summary>
	public Vector2 slideDestination;
	/// <summary>
	/// Set by the back button or Escape; while it is true, Update only runs shrink animations and
	/// leaves the screen once they finish.
	/// </summary>
	public bool transitioningOut;
	public int selectedIndex;
	
	public Texture2D	buttonRemovePlayer;
	public Texture2D	buttonPlay;
	public Texture2D	editActionTexture;
	public Texture2D	cancelActionTexture;
	public Texture2D	boostsWhiteBGBox;
	public Texture2D	jengaFriendsTexture;
	public Texture2D	facebookFriendsTexture;
	public Texture2D	gameCenterFriendsTexture;
	public Vector2		buttonStartScale;
	public float 		buttonSpeed;
	public UITextObject	statusMessageText;	
	
	/// <summary>
	/// Index into pPages of the visible tab: 0, 1 or 2, in the order the pages are created in
	/// Awake; it is -1 only briefly during Awake.
	/// </summary>
	public int iCurrentPage;
	/// <summary>
	/// Per-tab data and loading state; Update advances all three pages every frame, not only the
	/// visible one.
	/// </summary>
	public FriendsListPage[] pPages;
	
	/// <summary>
	/// Input snapshot fetched from the parent menu during each Update pass and reused by the
	/// animation and popup helpers that Update calls.
	/// </summary>
	public UIInputData uiInput;
	public float slideXOffset;
	
	/// <summary>
	/// Sizes use TaskManagerScript.uiScaleFactor as it is at construction. Example: a scale of
	/// (1.5, 1.5) gives rows 195 high and 750 wide, and a rowXOffset of uiPositionOffset.x + 75.
	/// </summary>
	public GUIFriendsListScript()
	{
		friendItemHeight = 130 * TaskManagerScript.uiScaleFactor.y;
		friendItemWidth = 500 * TaskManagerScript.uiScaleFactor.x;
		rowXOffset = TaskManagerScript.uiPositionOffset.x + 50 * TaskManagerScript.uiScaleFactor.x;
		buttonStartScale = new Vector2(0.1f, 0.1f);
		buttonSpeed = 12.0f;
	}
	
	/// <summary>
	/// The order of steps matters. The manager components must be found before SetupScreen reads
	/// taskMgrScript. The textures must be loaded before SetupScreen builds buttons from them. The
	/// pages must exist before SetCurrentPage indexes them.
	/// </summary>
	public virtual void Awake()
	{
		GameObject applicationController = null;

		// Both manager components come from this one scene object, and SetupScreen and the network
		// code below read them directly.
		applicationController = GameObject.Find("ApplicationController");
		if(applicationController)
		{
			taskMgrScript = (TaskManagerScript)applicationController.GetComponent(typeof(TaskManagerScript));
			onlineMgrScript = (OnlineMultiplayerManagerScript)applicationController.GetComponent(typeof(OnlineMultiplayerManagerScript));
		}
							
		parentScript = (MenuControllerScript)GetComponent(typeof(MenuControllerScript));

		LoadUIAssetFriendsList();

		pPages = new FriendsListPage[3];
		pPages[0] = new FriendsListPage(EFriendPageType.JENGA);
		pPages[1] = new FriendsListPage(EFriendPageType.FACEBOOK);
		pPages[2] = new FriendsListPage(EFriendPageType.GAMECENTER);
		
		SetupScreen();
		// Setting -1 first lets SetCurrentPage(0) pass its no-change check, so the first tab is
		// flagged for layout and starts loading.
		iCurrentPage = -1;
		SetCurrentPage(0);
	}

	
	/// <summary>
	/// Switches the visible tab. A page starts loading only the first time it is shown, while its
	/// state is INACTIVE; later visits reuse the data already loaded. Selecting the tab already
	/// shown does nothing.
	/// </summary>
	public virtual void SetCurrentPage(int iPage)
	{
		if(iCurrentPage != iPage)
		{
			iCurrentPage = iPage;
			// Flags a layout refresh so that Update resizes the paper and sets the status text for
			// the new tab.
			pPages[iCurrentPage].bUpdatePage = true;
			
			if(pPages[iCurrentPage].eState == EFriendPageState.INACTIVE)
			{
				switch(pPages[iCurrentPage].eType)
				{
				case EFriendPageType.JENGA:
					pPages[iCurrentPage].eState = EFriendPageState.GETTING_FRIEND_IDS;
					break;
				case EFriendPageType.FACEBOOK:
					// This only starts a login; the page still moves to GETTING_FRIEND_IDS, and
					// UpdateFriendsListData waits each frame until FacebookUtil reports the user
					// as logged in.
					if(!FacebookUtil.GetIsLoggedIn())
						FacebookUtil.LogIn();
					pPages[iCurrentPage].eState = EFriendPageState.GETTING_FRIEND_IDS;
					break;
				case EFriendPageType.GAMECENTER:
					pPages[iCurrentPage].eState = EFriendPageState.GETTING_FRIEND_IDS;
					break;					
				}
			}
		}
	}
	
	/// <summary>
	/// Moves one page forward by at most one step per call, and Update calls it every frame for
	/// each page. In the two loading states, the single WWW in friendDataWWW is started when it is
	/// null or handled once it has an error or is done. It is then cleared so the next call can
	/// start the following request. When updateButtons is set, one further call after AVAILABLE
	/// fills in the rows.
	/// </summary>
	public virtual void UpdateFriendsListData(int iPageIndex)
	{
		bool bDone = true;
		int index;
		string url;
		WWWForm form;
		string hashedDevice;
		string hashedEmail;
		string decodedHashedEmail;
		string uniqueID;
		string userName = "";
		string userEmail = "";
		string decodedEmail;
		string secretKey;
		// Number of social-network friend IDs sent in each lookup request.
		int iBlockSize = 20;
		int iPos = -1;
		string[] statusNames;
		string[] statusValues;
		
		// Request credentials are rebuilt on every call, before any state check, and both the ID
		// lookup form and the name lookup form use them.
		uniqueID = SysInfoLibPlugin.SI_GetHardwareID();
		userName = ProfileManager.GetOnlineUserName();
		userEmail = ProfileManager.GetOnlineEmail();
		
		// An empty email leaves decodedEmail null, which leaves the userEmail field out of the
		// forms below.
		if(string.IsNullOrEmpty(userEmail))
			decodedEmail = null;
		else
			decodedEmail = OnlineMultiplayerManagerScript.EncryptString(userEmail);
		
		hashedDevice = OnlineMultiplayerManagerScript.EncryptString(uniqueID);
		secretKey = ProfileManager.GetSecretKey();
		// The hash field is built from the unique user ID, the user name, the encrypted device ID
		// and the secret key, joined in that order.
		decodedHashedEmail = onlineMgrScript.GetUserUniqueID() + userName + hashedDevice + secretKey;
		hashedEmail = OnlineMultiplayerManagerScript.EncryptString(decodedHashedEmail);

		if(pPages[iPageIndex].eState == EFriendPageState.GETTING_FRIEND_IDS)
		{
			if(pPages[iPageIndex].eType == EFriendPageType.JENGA)
			{
				// The local list is read in one pass with no request, so this branch finishes in a
				// single call.
				pPages[iPageIndex].iProcessIndex = 0;
				pPages[iPageIndex].numberFriends = ProfileManager.GetFriendCount();
			    if(pPages[iPageIndex].numberFriends > 0)
			    {
					pPages[iPageIndex].friendNames = new string[pPages[iPageIndex].numberFriends];
					pPages[iPageIndex].friendInfo = new string[pPages[iPageIndex].numberFriends];
			        pPages[iPageIndex].friendIDs = new int[pPages[iPageIndex].numberFriends];
					pPages[iPageIndex].friendTypeIDs = new int[pPages[iPageIndex].numberFriends];
				
		            for(index = 0; index < pPages[iPageIndex].numberFriends; index++)
					{
		                pPages[iPageIndex].friendIDs[index] = ProfileManager.GetFriendIDForIndex(index);
						// For this page the type index is simply the position in the local friend
						// list.
						pPages[iPageIndex].friendTypeIDs[index] = index;
					}	
					pPages[iPageIndex].eState = EFriendPageState.GETTING_FRIEND_NAMES;			
					
				}
				else
				{
					// With no local friends, the page goes straight to AVAILABLE with an empty
					// list.
					pPages[iPageIndex].eState = EFriendPageState.AVAILABLE;
				}
				pPages[iPageIndex].bUpdatePage = true;

			}
			else if((pPages[iPageIndex].eType == EFriendPageType.FACEBOOK) || (pPages[iPageIndex].eType == EFriendPageType.GAMECENTER))
			{
				// While not logged in, the state is left unchanged so the check repeats on the
				// next frame.
				if((pPages[iPageIndex].eType == EFriendPageType.FACEBOOK) && (!FacebookUtil.GetIsLoggedIn()))
				{
					return;
				}
				// Likewise waits until the plugin reports support, authentication and all player
				// data loaded.
				if(
					(pPages[iPageIndex].eType == EFriendPageType.GAMECENTER) && 
					((GCLibPlugin.GCLib_CheckSupported() != 1) || (GCLibPlugin.GCLib_IsAuthenticated() != 1) || (GCLibPlugin.GCLib_IsAllPlayerDataLoaded() != 1))
					)
				{
					return;
				}

				// Starts the next block request. Example with 45 social friends: successive
				// requests send indices 0-19, 20-39 and 40-44, and each block starts where the
				// previous iProcessEndIndex stopped.
				if(pPages[iPageIndex].friendDataWWW == null)
				{
					string tempFriendList = null;
					
					url = SysInfoLibPlugin.SI_GetAsynchHostRoot(0) + "getUserIDsFromSocialIDs.php";
					form = new WWWForm();
					form.AddField("uniqueUserID", onlineMgrScript.GetUserUniqueID());
					form.AddField("protocolVersion", SysInfoLibPlugin.SI_GetNetworkProtocolVersion());
					form.AddField("userName", userName);

					if(decodedEmail != null)
						form.AddField("userEmail", decodedEmail);
					
					form.AddField("encyptID", hashedDevice);
					form.AddField("hash", hashedEmail);

					// iProcessEndIndex carries over from the previous block, so these two lines
					// move the window forward by iBlockSize, and the end is clamped to the friend
					// count below.
					pPages[iPageIndex].iProcessStartIndex = pPages[iPageIndex].iProcessEndIndex;
					pPages[iPageIndex].iProcessEndIndex = pPages[iPageIndex].iProcessStartIndex + iBlockSize;
					
					if(pPages[iPageIndex].eType == EFriendPageType.FACEBOOK)
					{
						if(pPages[iPageIndex].iProcessEndIndex > FacebookUtil.GetFriendCount())
							pPages[iPageIndex].iProcessEndIndex = FacebookUtil.GetFriendCount();
					
			            for(index = pPages[iPageIndex].iProcessStartIndex; index < pPages[iPageIndex].iProcessEndIndex; index++)
						{
			                // IDs are joined with '/' and no trailing separator; concatenating
			                // onto the initial null string yields just the first ID.
			                tempFriendList += FacebookUtil.GetFriendId(index) +
								(index == (pPages[iPageIndex].iProcessEndIndex - 1) ? "" : "/");
						}
						form.AddField("network", "fb");
					}
					else if(pPages[iPageIndex].eType == EFriendPageType.GAMECENTER)
					{
						if(pPages[iPageIndex].iProcessEndIndex > GCLibPlugin.GCLib_GetFriendCount())
							pPages[iPageIndex].iProcessEndIndex = GCLibPlugin.GCLib_GetFriendCount();
					
			            for(index = pPages[iPageIndex].iProcessStartIndex; index < pPages[iPageIndex].iProcessEndIndex; index++)
						{
			                tempFriendList += GCLibPlugin.GCLib_GetFriendPlayerID(index) +
								(index == (pPages[iPageIndex].iProcessEndIndex - 1) ? "" : "/");
						}
						form.AddField("network", "gc");
					}
					// tempFriendList is still null only when the block is empty, for example when
					// the network reports no friends; the page then becomes AVAILABLE with zero
					// friends and no request is sent.
					if(tempFriendList != null)
					{
						form.AddField("searchSocialIDs", tempFriendList);
						pPages[iPageIndex].friendDataWWW = new WWW(url, form);
					}
					else
					{
						pPages[iPageIndex].numberFriends = 0;
						pPages[iPageIndex].eState = EFriendPageState.AVAILABLE;
						pPages[iPageIndex].friendDataWWW = null;
					}
				}
				else if(pPages[iPageIndex].friendDataWWW.error != null || pPages[iPageIndex].friendDataWWW.isDone == bDone)
				{
					// A failed request ends loading with an empty list; it is not retried.
					if (pPages[iPageIndex].friendDataWWW.error != null)
					{
						pPages[iPageIndex].numberFriends = 0;
						pPages[iPageIndex].eState = EFriendPageState.AVAILABLE;
						pPages[iPageIndex].friendDataWWW = null;
					}
					else
					{
						// An empty body, or one that fails the online manager's protocol-header
						// check, also ends loading with an empty list.
						if(string.IsNullOrEmpty(pPages[iPageIndex].friendDataWWW.text) || 
							!onlineMgrScript.CheckValidReturnedProtocolHeader(pPages[iPageIndex].friendDataWWW.text))
						{
							pPages[iPageIndex].numberFriends = 0;
							pPages[iPageIndex].eState = EFriendPageState.AVAILABLE;
							pPages[iPageIndex].friendDataWWW = null;
						}
						else
						{
							// The body is comma-separated: field 0 is the request success flag,
							// field 1 is the result flag, and field 2 is a '/'-separated list with
							// one entry for each ID sent.
							statusNames = pPages[iPageIndex].friendDataWWW.text.Split(","[0]);
							
							int requestSuccessful = UnityBuiltins.parseInt(statusNames[0]);
							if (requestSuccessful != 1)	
							{
								pPages[iPageIndex].numberFriends = 0;
								pPages[iPageIndex].eState = EFriendPageState.AVAILABLE;
								pPages[iPageIndex].friendDataWWW = null;
							}
							else
							{							
								int iResultSuccessful = UnityBuiltins.parseInt(statusNames[1]);
								
								
								// A result flag other than 1 adds no friends from this block, but
								// loading still moves on to the next block.
								if(iResultSuccessful == 1)
								{
									statusValues = statusNames[2].Split("/"[0]);	
									// Entries match the sent IDs by position. Example: for a block
									// starting at 20, the reply field '-1/57/-1' appends user ID
									// 57 with type index 21; entries of -1 are skipped.
									int iNumFriends = pPages[iPageIndex].iProcessEndIndex - pPages[iPageIndex].iProcessStartIndex;
									for (index = 0; index < iNumFriends; index++)
									{
										iPos = UnityBuiltins.parseInt(statusValues[index]);
										if(iPos != -1)
										{
											int[] tempFriendList;
											int[] tempFriendTypeList;
						                    int index_1;
						                    // The arrays grow by one per match: a copy one element
						                    // longer is made, and the new entry is written at
						                    // position numberFriends.
						                    tempFriendList = new int[pPages[iPageIndex].numberFriends + 1];										
						                    tempFriendTypeList = new int[pPages[iPageIndex].numberFriends + 1];
											if(pPages[iPageIndex].numberFriends > 0)
											{
												for(index_1 = 0; index_1 < pPages[iPageIndex].numberFriends; index_1++)
								                {
													tempFriendList[index_1] = pPages[iPageIndex].friendIDs[index_1];
													tempFriendTypeList[index_1] = pPages[iPageIndex].friendTypeIDs[index_1];
								                }
											}
											pPages[iPageIndex].friendIDs = null;
											pPages[iPageIndex].friendTypeIDs = null;
											pPages[iPageIndex].friendIDs = tempFriendList;
											pPages[iPageIndex].friendTypeIDs = tempFriendTypeList;
						                	pPages[iPageIndex].friendIDs[pPages[iPageIndex].numberFriends] = iPos;
											pPages[iPageIndex].friendTypeIDs[pPages[iPageIndex].numberFriends] = pPages[iPageIndex].iProcessStartIndex + index;
											pPages[iPageIndex].numberFriends = pPages[iPageIndex].numberFriends + 1;
										}
									}
								}
								
								// Clearing the request lets the next call send the next block,
								// unless the check below ends the ID pass.
								pPages[iPageIndex].friendDataWWW = null;
								
								// All social friends have been covered, so the block counters are
								// reset and the arrays are prepared for the name pass.
								if(((pPages[iPageIndex].eType == EFriendPageType.FACEBOOK) && (pPages[iPageIndex].iProcessEndIndex >= FacebookUtil.GetFriendCount())) ||
									((pPages[iPageIndex].eType == EFriendPageType.GAMECENTER) && (pPages[iPageIndex].iProcessEndIndex >= GCLibPlugin.GCLib_GetFriendCount())))
								{
									pPages[iPageIndex].iProcessStartIndex = 0;
									pPages[iPageIndex].iProcessIndex = 0;
									pPages[iPageIndex].iProcessEndIndex = 0;
									pPages[iPageIndex].friendDataWWW = null;
									// The name and info arrays are sized to the matched friend
									// count; the alias array holds each friend's name on the
									// social network, looked up by the stored type index.
									pPages[iPageIndex].friendNames = new string[pPages[iPageIndex].numberFriends];
									pPages[iPageIndex].friendInfo = new string[pPages[iPageIndex].numberFriends];
									pPages[iPageIndex].bUpdatePage = true;
									if((pPages[iPageIndex].eType == EFriendPageType.FACEBOOK) || (pPages[iPageIndex].eType == EFriendPageType.GAMECENTER))
									{
										pPages[iPageIndex].friendAlternateNames = new string[pPages[iPageIndex].numberFriends];
										for(index = 0; index < pPages[iPageIndex].numberFriends; index++)
											if(pPages[iPageIndex].eType == EFriendPageType.FACEBOOK)
												pPages[iPageIndex].friendAlternateNames[index] = FacebookUtil.GetFriendName(pPages[iPageIndex].friendTypeIDs[index]);
											else if(pPages[iPageIndex].eType == EFriendPageType.GAMECENTER)
												pPages[iPageIndex].friendAlternateNames[index] = GCLibPlugin.GCLib_GetFriendAlias(pPages[iPageIndex].friendTypeIDs[index]);
									}
									else
										pPages[iPageIndex].friendAlternateNames = null;
									
									// With no matches there is nothing to fetch, so the page
									// finishes empty.
									if(pPages[iPageIndex].numberFriends == 0)
									{
										pPages[iPageIndex].eState = EFriendPageState.AVAILABLE;
									}
									else
										pPages[iPageIndex].eState = EFriendPageState.GETTING_FRIEND_NAMES;
								}
							}					
						}
					}
				}
			}
		}
		else if(pPages[iPageIndex].eState == EFriendPageState.GETTING_FRIEND_NAMES)
		{
			// Sends one getUserDetails request for the friend at iProcessIndex.
			if(pPages[iPageIndex].friendDataWWW == null)
			{
				int index2 = pPages[iPageIndex].friendIDs[pPages[iPageIndex].iProcessIndex];
				url = SysInfoLibPlugin.SI_GetAsynchHostRoot(0) + "getUserDetails.php";
				form = new WWWForm();
				form.AddField("searchUserID", index2);
				form.AddField("uniqueUserID", onlineMgrScript.GetUserUniqueID());
				form.AddField("protocolVersion", SysInfoLibPlugin.SI_GetNetworkProtocolVersion());
				form.AddField("userName", userName);

				if(decodedEmail != null)
					form.AddField("userEmail", decodedEmail);
					
				form.AddField("encyptID", hashedDevice);
				form.AddField("hash", hashedEmail);
				
				pPages[iPageIndex].friendDataWWW = new WWW(url, form);
			}
			else if(pPages[iPageIndex].friendDataWWW.error != null || pPages[iPageIndex].friendDataWWW.isDone == bDone)
			{
				// A failed request labels only this friend, and the pass moves on to the next one.
				if (pPages[iPageIndex].friendDataWWW.error != null) 
				   pPages[iPageIndex].friendNames[pPages[iPageIndex].iProcessIndex] = "Unknown Name";
				else
				{
					// An empty or badly headed body abandons the whole page: it is marked
					// AVAILABLE with zero friends and updateButtons cleared, so no rows are
					// filled.
					if(string.IsNullOrEmpty(pPages[iPageIndex].friendDataWWW.text) || 
						!onlineMgrScript.CheckValidReturnedProtocolHeader(pPages[iPageIndex].friendDataWWW.text))
					{
						pPages[iPageIndex].numberFriends = 0;
						pPages[iPageIndex].eState = EFriendPageState.AVAILABLE;
						pPages[iPageIndex].updateButtons = false;
						return;
					}
					
					// Field 0 is the success flag. On success, field 1 is the user name, which is
					// passed through GetCleanedGCUserName first when GetUserNameHasGameCentre
					// returns true for it.
					statusNames = pPages[iPageIndex].friendDataWWW.text.Split(","[0]);
					int iSuccessful = UnityBuiltins.parseInt(statusNames[0]);
					if (iSuccessful == 1)
	                {
						if(onlineMgrScript.GetUserNameHasGameCentre(statusNames[1]))
							pPages[iPageIndex].friendNames[pPages[iPageIndex].iProcessIndex] = onlineMgrScript.GetCleanedGCUserName(statusNames[1]);
						else
							pPages[iPageIndex].friendNames[pPages[iPageIndex].iProcessIndex] = statusNames[1];
	                }
	                else if (iSuccessful == 0)
	                {
						// On failure, field 1 is an OnlineMgrErrorCodes value. The first three
						// codes show a popup and set numberFriends to 0, so the count check below
						// finishes the page empty in this same call. AccountDoesNotExist relabels
						// only this friend, and any other code leaves this name unset.
						OnlineMgrErrorCodes error = (OnlineMgrErrorCodes)UnityBuiltins.parseInt(statusNames[1]);
						if (error == OnlineMgrErrorCodes.AppVersionOutdated)
						{
							parentScript.DefinePopup(PopupMessageType.APPLICATION_OUTDATED, null, PopupType.YES_NO, PopupSize.SMALL);
							pPages[iPageIndex].numberFriends = 0;
						}
						else if (error == OnlineMgrErrorCodes.ServerDownForMaintenance)
						{
							parentScript.DefinePopup(PopupMessageType.SERVER_DOWN_MAINTENANCE, null, PopupType.OKAY, PopupSize.SMALL);
							pPages[iPageIndex].numberFriends = 0;
						}
						else if (error == OnlineMgrErrorCodes.ServerError)
						{
							parentScript.DefinePopup(PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL);
							pPages[iPageIndex].numberFriends = 0;
						}
						else if (error == OnlineMgrErrorCodes.AccountDoesNotExist)
						{
							pPages[iPageIndex].friendNames[pPages[iPageIndex].iProcessIndex] = "Unknown Player";
						}
					}
				}
				
				pPages[iPageIndex].friendDataWWW = null;
				// Moves to the next friend; its request starts on the next call.
				pPages[iPageIndex].iProcessIndex = pPages[iPageIndex].iProcessIndex + 1;
				// All names are fetched, so the lists are sorted and the rows built.
				if(pPages[iPageIndex].iProcessIndex >= pPages[iPageIndex].numberFriends)
				{
					bool sorted;
					string tempString;
					int tempPos;
					Rect tempSize;
					Rect itemSize;
					// Bubble sort by name, repeated until a pass makes no swap. The alternate
					// names, IDs and type indices are swapped together with the names, so each
					// index still describes one friend. Example: names B, A become A, B, and their
					// IDs swap with them.
					for(;;) 
					{
					sorted = true;
					for (index = 0; index < pPages[iPageIndex].numberFriends - 1; index++)
					{
						// The order follows string.Compare, which compares using the current
						// culture.
						if (string.Compare(pPages[iPageIndex].friendNames[index], pPages[iPageIndex].friendNames[index + 1]) > 0)
				        {
			                tempString = pPages[iPageIndex].friendNames[index];
			                pPages[iPageIndex].friendNames[index] = pPages[iPageIndex].friendNames[index + 1];
			                pPages[iPageIndex].friendNames[index + 1] = tempString;
							
							if(!object.ReferenceEquals(pPages[iPageIndex].friendAlternateNames, null))
							{
				                tempString = pPages[iPageIndex].friendAlternateNames[index];
				                pPages[iPageIndex].friendAlternateNames[index] = pPages[iPageIndex].friendAlternateNames[index + 1];
				                pPages[iPageIndex].friendAlternateNames[index + 1] = tempString;
							}
							
			                tempPos = pPages[iPageIndex].friendIDs[index];
			                pPages[iPageIndex].friendIDs[index] = pPages[iPageIndex].friendIDs[index + 1];
			                pPages[iPageIndex].friendIDs[index + 1] = tempPos;
							
							tempPos = pPages[iPageIndex].friendTypeIDs[index];
			                pPages[iPageIndex].friendTypeIDs[index] = pPages[iPageIndex].friendTypeIDs[index + 1];
			                pPages[iPageIndex].friendTypeIDs[index + 1] = tempPos;
							sorted = false;
						}
					}
					if(sorted)										
					break;
					}
					// updateButtons makes the next call fill in the rows' text and enable them.
					pPages[iPageIndex].eState = EFriendPageState.AVAILABLE;
					pPages[iPageIndex].updateButtons = true;

					
					pPages[iPageIndex].friendsList = new FriendsListEntry[pPages[iPageIndex].numberFriends];

					tempSize = Controls.CreateRect(0, 0, 0, 0);
					tempSize.width = Screen.width;
					tempSize.height = 1;

					// The capacity is five items per friend, matching the five objects added for
					// each row in the loop below.
					pPages[iPageIndex].friendsPageScreenCollection = new ScreenCollection(tempSize, pPages[iPageIndex].numberFriends * 5);
					
		            float yPos;
					for(index = 0; index < pPages[iPageIndex].numberFriends; index++)
		            {
		                pPages[iPageIndex].friendsList[index] = new FriendsListEntry();
						// Rows stack downward from just below the edit button plus 150 scaled
						// units, one row height apart. Example: with a scale of 1 and a row height
						// of 130, row 2 starts 260 below row 0.
						yPos = (index * friendItemHeight ) + (editActionButton.m_position.y + editActionButton.m_position.height + (150 * TaskManagerScript.uiScaleFactor.y)) + Controls.positionOffset.y;
						
						tempSize.x = paperBackground.m_position.x + rowXOffset;
						tempSize.y = yPos;
						// The name takes the top three quarters of the row and leaves room on the
						// right for the play button.
						tempSize.width = friendItemWidth - (buttonPlay.width * TaskManagerScript.uiScaleFactor.x);
						tempSize.height = friendItemHeight * 0.75f;
											
						itemSize = tempSize;
						pPages[iPageIndex].friendsList[index].m_friendText = new UITextObject(itemSize, "", TextStyle.DROP_SHADOW);
						pPages[iPageIndex].friendsList[index].m_friendText.SetEnabled(false);
						pPages[iPageIndex].friendsList[index].m_friendText.m_anchor = TextAnchor.MiddleLeft;
						pPages[iPageIndex].friendsList[index].m_friendText.MoveTo(new Vector2(itemSize.x, itemSize.y));
						pPages[iPageIndex].friendsPageScreenCollection.AddItem(pPages[iPageIndex].friendsList[index].m_friendText);

						tempSize.x = paperBackground.m_position.x + rowXOffset;
						// The info line takes the bottom quarter of the row.
						tempSize.y = yPos + (friendItemHeight * 0.75f);
						tempSize.width = friendItemWidth;
						tempSize.height = friendItemHeight * 0.25f;
													
						itemSize = tempSize;
						pPages[iPageIndex].friendsList[index].m_infoText = new UITextObject(itemSize, "", TextStyle.BLACK_SMALL);
						pPages[iPageIndex].friendsList[index].m_infoText.SetEnabled(false);
						pPages[iPageIndex].friendsList[index].m_infoText.m_anchor = TextAnchor.LowerLeft;
						pPages[iPageIndex].friendsList[index].m_infoText.MoveTo(new Vector2(itemSize.x, itemSize.y));
						pPages[iPageIndex].friendsPageScreenCollection.AddItem(pPages[iPageIndex].friendsList[index].m_infoText);
						
						tempSize.width = buttonPlay.width * TaskManagerScript.uiScaleFactor.x;
						tempSize.height = buttonPlay.height * TaskManagerScript.uiScaleFactor.y;
						// The play button is aligned to the row's right edge and centred
						// vertically in it.
						tempSize.x = paperBackground.m_position.x + rowXOffset + friendItemWidth - tempSize.width;
						tempSize.y = yPos + (0.5f * friendItemHeight) - (0.5f * tempSize.height);
											
						itemSize = tempSize;
						pPages[iPageIndex].friendsList[index].m_playButton = new UIButtonObject(itemSize, itemSize, 0, "", TextStyle.WHITE, buttonPlay,
										   buttonSpeed, 0.01f, buttonStartScale);
						pPages[iPageIndex].friendsList[index].m_playButton.SetEnabled(false);
						pPages[iPageIndex].friendsList[index].m_playButton.MoveTo(new Vector2(itemSize.x, itemSize.y));		
						pPages[iPageIndex].friendsPageScreenCollection.AddItem(pPages[iPageIndex].friendsList[index].m_playButton);

						tempSize.x = paperBackground.m_position.x + rowXOffset;
						tempSize.width = buttonRemovePlayer.width * TaskManagerScript.uiScaleFactor.x;
						// The remove button sits at the row's left edge, 30 scaled units down; it
						// starts disabled and is only shown in edit mode.
						tempSize.y = yPos + (30 * TaskManagerScript.uiScaleFactor.y);
						tempSize.height = buttonRemovePlayer.width * TaskManagerScript.uiScaleFactor.y;
											
						itemSize = tempSize;
						pPages[iPageIndex].friendsList[index].m_removeButton = new UIButtonObject(itemSize, itemSize, 0, "",
							TextStyle.WHITE, buttonRemovePlayer,
							buttonSpeed, 0.01f, buttonStartScale);
						pPages[iPageIndex].friendsList[index].m_removeButton.SetEnabled(false);
						pPages[iPageIndex].friendsList[index].m_removeButton.MoveTo(new Vector2(itemSize.x, itemSize.y));
						pPages[iPageIndex].friendsPageScreenCollection.AddItem(pPages[iPageIndex].friendsList[index].m_removeButton);

						tempSize.x = paperBackground.m_position.x + rowXOffset;
						// A thin black divider runs along the bottom of each row, across the paper
						// width and inset by rowXOffset on both sides.
						tempSize.y = yPos + friendItemHeight;
						tempSize.width = paperBackground.m_position.width - (rowXOffset * 2);
						tempSize.height = 4 * TaskManagerScript.uiScaleFactor.y;					
											
						itemSize = tempSize;
						pPages[iPageIndex].friendsList[index].m_divisionLine = new UILineObject(itemSize, boostsWhiteBGBox);
						pPages[iPageIndex].friendsList[index].m_divisionLine.SetColor(Color.black);
						pPages[iPageIndex].friendsList[index].m_divisionLine.MoveTo(new Vector2(itemSize.x, itemSize.y));
						pPages[iPageIndex].friendsList[index].m_divisionLine.SetEnabled(false);
						pPages[iPageIndex].friendsPageScreenCollection.AddItem(pPages[iPageIndex].friendsList[index].m_divisionLine);
		            }

					pPages[iPageIndex].bUpdatePage = true;
	            }
			}
		}
		else if (pPages[iPageIndex].updateButtons)
		{
			// Runs once after the page becomes AVAILABLE: it sets each row's text and shows the
			// row in play mode, with its remove button hidden.
			for(index = 0; index < pPages[iPageIndex].numberFriends; index++)
            {
				pPages[iPageIndex].friendsList[index].SetText(pPages[iPageIndex].friendNames[index], pPages[iPageIndex].friendInfo[index]);
				pPages[iPageIndex].friendsList[index].SetEnable(true, true);
				pPages[iPageIndex].friendsList[index].m_removeButton.SetEnabled(false);
				pPages[iPageIndex].friendsList[index].m_playButton.SetEnabled(true);
			}
			pPages[iPageIndex].updateButtons = false;
		}
	}
	
	/// <summary>
	/// Refreshes the info line under each name. On the first page, a ticker cycles through up to
	/// five facts per friend; other pages show the social-network alias where it differs from the
	/// game name. An empty page is left untouched.
	/// </summary>
	public virtual void UpdateFriendInfo(int iPageIndex)
	{
		int iTimeDiff;
		int iFriendIndex;
		int iDest;
		int iTest;
		int iWinsAgainstFriend;
		int iLossesAgainstFriend;
		int iStreakAgainstFriend;
		int iFriendID;
		int iGamesPlayed;
		string timeDiffString;
		
		if(pPages[iPageIndex].numberFriends > 0)
		{
			// The ticker gains 0.3 per second, so it moves to the next slot about every 3.3
			// seconds; it wraps at 5, so iTimeDiff runs from 0 to 4.
			pPages[iPageIndex].fInfoTickerTimer += Time.deltaTime * 0.3f;
			iTimeDiff = (int)Mathf.Floor(pPages[iPageIndex].fInfoTickerTimer);
			
			if(pPages[iPageIndex].eType == EFriendPageType.JENGA)
			{
				for(iFriendIndex = 0; iFriendIndex < pPages[iPageIndex].numberFriends; iFriendIndex++)
				{
					iFriendID = ProfileManager.GetFriendIDForIndex(iFriendIndex);
					// Win, loss and streak records are read from ProfileManager for this friend
					// ID.
					iWinsAgainstFriend = ProfileManager.GetRecordedWinsAgainstFriendID(iFriendID);
					iLossesAgainstFriend = ProfileManager.GetRecordedLossesAgainstFriendID(iFriendID);
					iStreakAgainstFriend = ProfileManager.GetRecordedStreakAgainstFriendID(iFriendID);
					timeDiffString = "";
					// The last-played time comes from the first matching game, searched in my-turn
					// games, then their-turn games, then previous games.
					for(iTest = 0; iTest < onlineMgrScript.GetNumberGamesWaitingMyTurn(); iTest++)
					{
						if(onlineMgrScript.GetOpponentID(OnlineGameType.MY_TURN, iTest) == iFriendID)
						{
							timeDiffString = onlineMgrScript.GetGameDurationString(OnlineGameType.MY_TURN, iTest);
							break;
						}
					}
					if(timeDiffString == "")
					{
						for(iTest = 0; iTest < onlineMgrScript.GetNumberGamesWaitingTheirTurn(); iTest++)
						{
							if(onlineMgrScript.GetOpponentID(OnlineGameType.THEIR_TURN, iTest) == iFriendID)
							{
								timeDiffString = onlineMgrScript.GetGameDurationString(OnlineGameType.THEIR_TURN, iTest);
								break;
							}
						}						
					}
					if(timeDiffString == "")
					{
						for(iTest = 0; iTest < onlineMgrScript.GetNumberPreviousGames(); iTest++)
						{
							if(onlineMgrScript.GetOpponentID(OnlineGameType.PREVIOUS, iTest) == iFriendID)
							{
								timeDiffString = onlineMgrScript.GetGameDurationString(OnlineGameType.PREVIOUS, iTest);
								break;
							}
						}												
					}
					// Slots: 0 games played, 1 streak, 2 last played, 3 wins, 4 losses; a slot is
					// available only when its value is non-zero or non-empty. The descending scan
					// picks slot iTimeDiff if it is available, otherwise the nearest available
					// slot above it, otherwise the nearest one below. Example: 3 wins, 0 losses,
					// no streak and no game at iTimeDiff 1 pick slot 3.
					iGamesPlayed = iWinsAgainstFriend + iLossesAgainstFriend;
					iDest = -1;
					for(iTest = 4; iTest >= 0; iTest--)
					{
						if((iDest != -1) && (iTest < iTimeDiff))
						{
							break;
						}
						if(iTest == 0)
						{
							if(iGamesPlayed > 0)
							{
								iDest = iTest;
								if(iTest == iTimeDiff)
								{
									break;
								}
							}
						}
						else if (iTest == 1)
						{
							if(iStreakAgainstFriend > 0)
							{
								iDest = iTest;
								if(iTest == iTimeDiff)
								{
									break;
								}
							}
						}
						else if (iTest == 2)
						{
							if(timeDiffString != "")
							{
								iDest = iTest;
								if(iTest == iTimeDiff)
								{
									break;
								}
							}
						}
						else if(iTest == 3)
						{
							if(iWinsAgainstFriend > 0)
							{
								iDest = iTest;
								if(iTest == iTimeDiff)
								{
									break;
								}
							}
						}
						else if(iTest == 4)
						{
							if(iLossesAgainstFriend > 0)
							{
								iDest = iTest;
								if(iTest == iTimeDiff)
								{
									break;
								}
							}
						}
					}
					
					// A result of -1 shows nothing. Counts are capped for display: 150 games
					// played reads '+100 Games Played', a streak of 7 reads '+5 Game Streak', and
					// a count of 1 uses the singular.
					switch(iDest)
					{
						case -1:
							pPages[iPageIndex].friendInfo[iFriendIndex] = "";
							break;
						case 0:
							pPages[iPageIndex].friendInfo[iFriendIndex] = (iGamesPlayed <= 100 ? "" : "+") + Mathf.Min(iGamesPlayed, 100) + " Game" + (iGamesPlayed <= 1 ? "" : "s") + " Played";
							break;
						case 1:
							pPages[iPageIndex].friendInfo[iFriendIndex] = (iStreakAgainstFriend <= 5 ? "" : "+") + Mathf.Min(iStreakAgainstFriend, 5) + " Game Streak";
							break;
						case 2:
							pPages[iPageIndex].friendInfo[iFriendIndex] = "Last Played " + timeDiffString;
							break;
						case 3:
							pPages[iPageIndex].friendInfo[iFriendIndex] = (iWinsAgainstFriend <= 100 ? "" : "+") + Mathf.Min(iWinsAgainstFriend, 100) + " Game" + (iWinsAgainstFriend <= 1 ? "" : "s") + " Won";
							break;
						case 4:
							pPages[iPageIndex].friendInfo[iFriendIndex] = (iLossesAgainstFriend <= 100 ? "" : "+") + Mathf.Min(iLossesAgainstFriend, 100) + " Game" + (iLossesAgainstFriend <= 1 ? "" : "s") + " Lost";
							break;
					}
					pPages[iPageIndex].friendsList[iFriendIndex].m_infoText.SetText(pPages[iPageIndex].friendInfo[iFriendIndex]);
				}
			}
			else
			{
				// The alias is shown only on pages that have alternate names, and only where it
				// differs from the game name; other info lines are left as they are.
				if(!object.ReferenceEquals(pPages[iPageIndex].friendAlternateNames, null))
				{
					for(iFriendIndex = 0; iFriendIndex < pPages[iPageIndex].numberFriends; iFriendIndex++)
					{
						if(pPages[iPageIndex].friendAlternateNames[iFriendIndex] != pPages[iPageIndex].friendNames[iFriendIndex])
							pPages[iPageIndex].friendsList[iFriendIndex].m_infoText.SetText("Alias: " + pPages[iPageIndex].friendAlternateNames[iFriendIndex]);
					}
				}
			}
			
			// Wraps the ticker so that iTimeDiff stays within 0-4.
			if(pPages[iPageIndex].fInfoTickerTimer >= 5)
				pPages[iPageIndex].fInfoTickerTimer -= 5;
		}
	}
	
	/// <summary>
	/// Removes one friend from ProfileManager and its row from the page; nothing happens if
	/// ProfileManager does not hold that ID. Every parallel array and row shifts down one place and
	/// numberFriends drops by one, while the arrays keep their length. Example: with 4 friends,
	/// removing index 1 moves entries 2 and 3 to 1 and 2, leaves a count of 3 and disables row 3.
	/// </summary>
	public virtual void RemoveFriendAtIndex(int iPageIndex, int iIndex)
	{
		int iDest;
		
		if(ProfileManager.HaveFriendID(pPages[iPageIndex].friendIDs[iIndex]))
		{
			ProfileManager.RemoveFriend(pPages[iPageIndex].friendIDs[iIndex]);
			StatLog.LogStat(EStatItem.FRIEND_DELETED);

			for(iDest = iIndex; iDest < (pPages[iPageIndex].numberFriends - 1); iDest++)
			{
				pPages[iPageIndex].friendsList[iDest].Copy(pPages[iPageIndex].friendsList[iDest + 1]);
				pPages[iPageIndex].friendNames[iDest] = pPages[iPageIndex].friendNames[iDest + 1];
				if(!object.ReferenceEquals(pPages[iPageIndex].friendAlternateNames, null))
					pPages[iPageIndex].friendAlternateNames[iDest] = pPages[iPageIndex].friendAlternateNames[iDest + 1];
				pPages[iPageIndex].friendInfo[iDest] = pPages[iPageIndex].friendInfo[iDest + 1];
				pPages[iPageIndex].friendIDs[iDest] = pPages[iPageIndex].friendIDs[iDest + 1];
				pPages[iPageIndex].friendTypeIDs[iDest] = pPages[iPageIndex].friendTypeIDs[iDest + 1];
			}
			
			pPages[iPageIndex].numberFriends--;
			pPages[iPageIndex].friendsList[pPages[iPageIndex].numberFriends].SetEnable(false, false);

			// With the last friend gone, edit mode is left.
			if(pPages[iPageIndex].numberFriends <= 0)
				editState = EFriendPageEditState.NONE;

			pPages[iPageIndex].bUpdatePage = true;
		}
	}
	
	/// <summary>
	/// Per-frame driver. All three pages are advanced first, and the layout is recomputed only when
	/// some page flagged a change. Then input is handled: an edit animation in progress uses up the
	/// frame, and a back transition only animates. Otherwise buttons are updated, checked on press
	/// for highlighting and checked on release for actions.
	/// </summary>
	public virtual void Update()
	{
		int iCount;
		bool bNeedsUpdating = false;
		
		for(iCount = 0; iCount < 3; iCount++)
		{
			UpdateFriendsListData(iCount);
			if(pPages[iCount].eState == EFriendPageState.AVAILABLE)
				UpdateFriendInfo(iCount);
			
			if(pPages[iCount].bUpdatePage)
				bNeedsUpdating = true;
			// Flags are cleared each frame once gathered, so a page must set bUpdatePage again to
			// ask for another layout.
			pPages[iCount].bUpdatePage = false;
		}
		
		if(bNeedsUpdating)
		{
			int pages = 1;
			Rect newSize;
			
			if(pPages[iCurrentPage].eState == EFriendPageState.INACTIVE)
				statusMessageText.m_text = "There are no Friends in your list.";
			else if(pPages[iCurrentPage].eState == EFriendPageState.GETTING_FRIEND_IDS ||
				pPages[iCurrentPage].eState == EFriendPageState.GETTING_FRIEND_NAMES)
				statusMessageText.m_text = "Retrieving Friends Information";
			else if(pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE)
				if(pPages[iCurrentPage].numberFriends > 0)
				{
					statusMessageText.m_text = "";
					// Counts paper segments: header space plus one row for each friend and one
					// more, divided by the scaled height of the middle segment, truncated, with a
					// minimum of 1. Example: scale 1, row height 130, 4 friends and a middle
					// segment 200 high give (72 + 650) / 200 = 3.
					pages = (int)((((72 * TaskManagerScript.uiScaleFactor.y)) + (friendItemHeight * (1 + pPages[iCurrentPage].numberFriends))) / (taskMgrScript.paperMiddle.height * TaskManagerScript.uiScaleFactor.y));
					pages = Mathf.Max(pages, 1);
				}
				else
					statusMessageText.m_text = "There are no Friends in your list.";
			
			paperBackground.ReSize(taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, pages);
			// The rows' collection and the main collection get the same size and top position so
			// they scroll in step; their height is the paper plus 260 scaled units, or the screen
			// height if that is larger.
			if(pPages[iCurrentPage].friendsPageScreenCollection != null)
			{
				newSize = pPages[iCurrentPage].friendsPageScreenCollection.m_position;
				newSize.x = 0;
				newSize.y = -TaskManagerScript.uiPositionOffset.y;
				newSize.height = Mathf.Max(paperBackground.GetTotalHeight() + (260 * TaskManagerScript.uiScaleFactor.y),
					                           Screen.height);
				pPages[iCurrentPage].friendsPageScreenCollection.SetSize(newSize);
				
				pPages[iCurrentPage].friendsPageScreenCollection.MoveTo(new Vector2(0, -TaskManagerScript.uiPositionOffset.y));

				newSize = pPages[iCurrentPage].friendsPageScreenCollection.m_position;
				newSize.x = 0;
				newSize.y = -TaskManagerScript.uiPositionOffset.y;
				newSize.height = Mathf.Max(paperBackground.GetTotalHeight() + (260 * TaskManagerScript.uiScaleFactor.y), Screen.height);
				friendsListScreenCollection.SetSize(newSize);
				
				friendsListScreenCollection.MoveTo(new Vector2(0, -TaskManagerScript.uiPositionOffset.y));
			}
			else
				pPages[iCurrentPage].bUpdatePage = true;//try again next tick
			// Edit mode is offered only on the first page, and only once that page has friends
			// loaded.
			if(pPages[iCurrentPage].eType == EFriendPageType.JENGA)
				if(pPages[iCurrentPage].numberFriends > 0 && pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE)
					editActionButton.SetEnabled(true);
				else
					editActionButton.SetEnabled(false);
			else if(pPages[iCurrentPage].eType == EFriendPageType.FACEBOOK)
				editActionButton.SetEnabled(false);
			else if(pPages[iCurrentPage].eType == EFriendPageType.GAMECENTER)
				editActionButton.SetEnabled(false);
		}
		
		//Update the UI input manager script
		uiInput = parentScript.GetUIInputData();
		
		sideBlocks.Update(uiInput);
		// While remove buttons grow in or shrink away, the frame ends here, so no other button or
		// scroll input is handled until the animation finishes.
		if(editActionButton.m_enabled)
		{
			if(editState == EFriendPageEditState.CANCEL)
			{				
				UpdateCloseEditActionAnimation();
				return;
			}
			else if(editState == EFriendPageEditState.EDIT)
			{
				UpdateOpenEditActionAnimation();
				return;
			}
		}
		
		// Back transition: the rows' buttons, the back button and the edit button shrink, and once
		// the back and edit buttons have finished, a connecting notice is shown and the screen is
		// left.
		if(transitioningOut)
		{
			bool bComplete = true;
			
			sideBlocks.SetTransistionOut();
			if(pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE)
			{		
				for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
				{
					pPages[iCurrentPage].friendsList[iCount].m_removeButton.PerformShrinkAnimation();
					pPages[iCurrentPage].friendsList[iCount].m_removeButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
					pPages[iCurrentPage].friendsList[iCount].m_playButton.PerformShrinkAnimation();
					pPages[iCurrentPage].friendsList[iCount].m_playButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
				}
			}
			
			backButton.PerformShrinkAnimation();
			backButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
				
			editActionButton.PerformShrinkAnimation();
			editActionButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
				
			if(!backButton.GetAnimationComplete() || !editActionButton.GetAnimationComplete())
				bComplete = false;
				
				
			if(bComplete)
			{
				transitioningOut = false;
				
				parentScript.DefinePopup(PopupMessageType.CONNECTING_JENGA_ONLINE, null, PopupType.NOTICE, PopupSize.SMALL);
				// EndScene nulls this component's UI fields and destroys it, so nothing after this
				// point may use them; the parent then navigates back.
				EndScene();
				parentScript.NavigateBackUI();
			}
		}
		else
		{
			// Scrolling is allowed only once the page has loaded and no popup is open, and both
			// collections receive the same input.
			if((pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE) && (!parentScript.GetDisplayPopup()))
			{
				friendsListScreenCollection.Move(uiInput);
				if(pPages[iCurrentPage].friendsPageScreenCollection != null)
					pPages[iCurrentPage].friendsPageScreenCollection.Move(uiInput);
			}
			
			// While scrolling, except on the Mac screen size at a window width other than the
			// small width, the back button slides left by its width and every hover highlight is
			// cleared.
			if(friendsListScreenCollection.GetScrolling() &&
				((taskMgrScript.UIScreenSize != ScreenSize.GAME_SCREEN_MAC) || (Screen.width == TaskManagerScript.uiSmallWindowWidth)))
			{
				slideDestination.x = backButtonPosition.x - backButtonPosition.width;
				slideDestination.y = backButtonPosition.y;
				backButton.PerformSlideAnimation(slideDestination);
				if(pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE)
					for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
					{
						pPages[iCurrentPage].friendsList[iCount].m_removeButton.m_hoveredOver = false;
						pPages[iCurrentPage].friendsList[iCount].m_playButton.m_hoveredOver = false;
					}
				editActionButton.m_hoveredOver = false;
				jengaFriendsButton.m_hoveredOver = false;
				if(!taskMgrScript.disableFacebook)
					facebookFriendsButton.m_hoveredOver = false;
				gameCenterFriendsButton.m_hoveredOver = false;
			}
			else
			{
				slideDestination.x = backButtonPosition.x;
				slideDestination.y = backButtonPosition.y;
				backButton.PerformSlideAnimation(slideDestination);
			}
			
			jengaFriendsButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
			jengaFriendsButton.PerformShakeAnimation();
			
			if(!taskMgrScript.disableFacebook)
			{
				facebookFriendsButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
				facebookFriendsButton.PerformShakeAnimation();
			}
			
			gameCenterFriendsButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
			gameCenterFriendsButton.PerformShakeAnimation();
			
			backButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
			backButton.PerformShakeAnimation();

			editActionButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
			editActionButton.PerformShakeAnimation();
			
			if(pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE)
				for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
				{
					pPages[iCurrentPage].friendsList[iCount].m_removeButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
					pPages[iCurrentPage].friendsList[iCount].m_removeButton.PerformShakeAnimation();
					pPages[iCurrentPage].friendsList[iCount].m_playButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
					pPages[iCurrentPage].friendsList[iCount].m_playButton.PerformShakeAnimation();
				}

			// While a press is held, Check with false only tests the position for highlighting;
			// the action is taken below, on release, with true.
			if(uiInput.m_touching || uiInput.m_pressed)
			{
				if((!friendsListScreenCollection.GetScrolling()) && (!parentScript.GetDisplayPopup()))
				{
					backButton.Check(uiInput.m_position, false);
					editActionButton.Check(uiInput.m_position, false);
					jengaFriendsButton.Check(uiInput.m_position, false);
					if(!taskMgrScript.disableFacebook)
						facebookFriendsButton.Check(uiInput.m_position, false);
					gameCenterFriendsButton.Check(uiInput.m_position, false);
					if(pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE)
						for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
						{
							pPages[iCurrentPage].friendsList[iCount].m_removeButton.Check(uiInput.m_position, false);
							pPages[iCurrentPage].friendsList[iCount].m_playButton.Check(uiInput.m_position, false);
						}
				}
			}
		
			// Release actions run only when the list is not scrolling and no popup is shown. Play
			// and remove return at once, so one release triggers at most one row action.
			if(uiInput.m_released && (!friendsListScreenCollection.GetScrolling()) && (!parentScript.GetDisplayPopup()))
			{
				if(pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE){
					for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
					{
						if(pPages[iCurrentPage].friendsList[iCount].m_playButton.Check(uiInput.m_position, true))
						{
							// OnlineConfirmUserExistCallback reads selectedFriendIndex back to
							// name the friend in an error popup.
							pPages[iCurrentPage].selectedFriendIndex = iCount;
							onlineMgrScript.StartGameAgainstUser(pPages[iCurrentPage].friendIDs[iCount]);
							parentScript.DefinePopup(PopupMessageType.LOADING_GAME, null, PopupType.NOTICE, PopupSize.SMALL);
							return;
						}
						
						if(pPages[iCurrentPage].friendsList[iCount].m_removeButton.Check(uiInput.m_position, true))
						{
							RemoveFriendAtIndex(iCurrentPage, iCount);
							return;
						}
					}
				}
				// Back starts the shrink transition, which the branch above handles on later
				// frames.
				if(backButton.Check(uiInput.m_position, true))
				{
					transitioningOut = true;

					if(pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE)
						for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
						{
							pPages[iCurrentPage].friendsList[iCount].m_playButton.SetTransitioningOut(true);
							pPages[iCurrentPage].friendsList[iCount].m_removeButton.SetTransitioningOut(true);
						}
						
					backButton.SetTransitioningOut(true);
					editActionButton.SetTransitioningOut(true);
				}

				if(editActionButton.Check(uiInput.m_position, true))
					ToggleEditActionButton();
				
				// Tab buttons call SetCurrentPage with the index that matches the pPages order set
				// up in Awake.
				if(jengaFriendsButton.Check(uiInput.m_position, true))
					SetCurrentPage(0);

				if(!taskMgrScript.disableFacebook && facebookFriendsButton.Check(uiInput.m_position, true))
					SetCurrentPage(1);
				
				if(gameCenterFriendsButton.Check(uiInput.m_position, true))
					SetCurrentPage(2);
			}
			else if(Input.GetKeyUp(KeyCode.Escape))
			{
				// Escape starts the same transition as the back button.
				transitioningOut = true;

				if(pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE)
					for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
					{
						pPages[iCurrentPage].friendsList[iCount].m_playButton.SetTransitioningOut(true);
						pPages[iCurrentPage].friendsList[iCount].m_removeButton.SetTransitioningOut(true);
					}
				
				backButton.SetTransitioningOut(true);	
				editActionButton.SetTransitioningOut(true);
			}
			
			// Popups are handled only in this normal branch, not during the back transition.
			UpdatePopupMessagesInteractions();
		}
	}
	
	/// <summary>
	/// Handles the open popup's buttons. The Check calls before the release test run every frame
	/// and their results are not used; on release, the same checks decide the outcome. OK on a
	/// connection or maintenance popup, Yes on the outdated popup, and No on any yes/no popup end
	/// this screen and return to the main menu. Other OK presses only close the popup.
	/// </summary>
	public virtual void UpdatePopupMessagesInteractions()
	{
		if(parentScript.GetDisplayPopup() == false)
			return;
			
		if(parentScript.GetPopupType() == PopupType.OKAY)
		{
			parentScript.CheckPopupOKClicked(uiInput);
		}
		else if(parentScript.GetPopupType() == PopupType.YES_NO)
		{
			parentScript.CheckPopupYesClicked(uiInput);
			parentScript.CheckPopupNoClicked(uiInput);				
		}
		
		if(uiInput.m_released)
		{
			if(parentScript.GetPopupType() == PopupType.OKAY)
			{
				if(parentScript.CheckPopupOKClicked(uiInput))
				{
					if((parentScript.GetPopupMessageType() == PopupMessageType.CONNECTION_FAILED) ||
					   (parentScript.GetPopupMessageType() == PopupMessageType.SERVER_DOWN_MAINTENANCE))
					{
						parentScript.ClosePopup();
						
						EndScene();
						parentScript.NavigateBackToMainMenuUI();				
					}
					else
						parentScript.ClosePopup();
				}
			}
			else if(parentScript.GetPopupType() == PopupType.YES_NO)
			{
				if(parentScript.CheckPopupYesClicked(uiInput))
				{
					if(parentScript.GetPopupMessageType() == PopupMessageType.APPLICATION_OUTDATED)
					{
						// Yes on the outdated popup opens the purchase link before leaving the
						// screen.
						SysInfoLibPlugin.SI_GoToAppPurchaseLink();
						parentScript.ClosePopup();
						
						EndScene();
						parentScript.NavigateBackToMainMenuUI();
					}
				}
				else if(parentScript.CheckPopupNoClicked(uiInput))
				{
					parentScript.ClosePopup();
						
					EndScene();
					parentScript.NavigateBackToMainMenuUI();
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the fixed UI: paper, three tab buttons, title, edit button, back button and status
	/// text. All but the back button go into friendsListScreenCollection so they scroll together.
	/// It needs taskMgrScript and the loaded textures, which is why Awake calls it after both.
	/// </summary>
	public virtual void SetupScreen()
	{
		Rect tempSize;
		
		friendsListScreenCollection = null;
		
		sideBlocks = new UISideBlocks();

		tempSize = Controls.CreateRect(26, 220, taskMgrScript.paperTop);
		                             paperBackground = new UIPaperObject(tempSize, 1, 0,
		                             taskMgrScript.paperTop, taskMgrScript.paperMiddle,
		                             taskMgrScript.paperBottom, true);
		
		tempSize = Controls.CreateRect(0, 0, 0, 0);
		tempSize.width = Screen.width;
		tempSize.height = paperBackground.GetTotalHeight();
		// The capacity of 7 matches the items added below when the FACEBOOK tab is enabled.
		friendsListScreenCollection = new ScreenCollection(tempSize, 7);
		friendsListScreenCollection.AddItem(paperBackground);
		
		tempSize = Controls.CreateRect(130, 120, 130, 164);
		jengaFriendsButton = new UIButtonObject(tempSize, tempSize, 0, "", TextStyle.DROP_SHADOW, jengaFriendsTexture,
												 buttonSpeed, 0.0f, new Vector2(1.0f, 1.0f));
		friendsListScreenCollection.AddItem(jengaFriendsButton);
		
		if(!taskMgrScript.disableFacebook)
		{
			tempSize = Controls.CreateRect(280, 120, 130, 164);
			facebookFriendsButton = new UIButtonObject(tempSize, tempSize, 0, "", TextStyle.DROP_SHADOW, facebookFriendsTexture,
													 buttonSpeed, 0.0f, new Vector2(1.0f, 1.0f));
			friendsListScreenCollection.AddItem(facebookFriendsButton);
		}
		
		tempSize = Controls.CreateRect(430, 120, 130, 164);
		gameCenterFriendsButton = new UIButtonObject(tempSize, tempSize, 0, "", TextStyle.DROP_SHADOW, gameCenterFriendsTexture,
													 buttonSpeed, 0.0f, new Vector2(1.0f, 1.0f));
		friendsListScreenCollection.AddItem(gameCenterFriendsButton);
		
		tempSize = Controls.CreateRect(160, 4, taskMgrScript.headerSticker);
		friendsTitle = new UIHeaderStickerObject(tempSize, -1, taskMgrScript.headerSticker, "Friends");
		friendsListScreenCollection.AddItem(friendsTitle);
		
		tempSize = Controls.CreateRect(485, 65, 130, 72);

		editActionButton = new UIButtonObject(tempSize, tempSize, 0, "", TextStyle.DROP_SHADOW, editActionTexture,
											 buttonSpeed, 0.0f, new Vector2(1.0f, 1.0f));
		// The edit button starts disabled; Update enables it only for a loaded first page that has
		// friends.
		editActionButton.SetEnabled(false);
		friendsListScreenCollection.AddItem(editActionButton);
		
		editState = EFriendPageEditState.NONE;
		
		// On the Mac screen size at a window width other than the small width, the back button
		// rests one width further left; the vertical UI offset is added in every case.
		backButtonPosition = Controls.CreateRect(4, 789 , taskMgrScript.buttonBack);
		if(taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC)
			if(Screen.width != TaskManagerScript.uiSmallWindowWidth)
				backButtonPosition.x -= backButtonPosition.width;
		backButtonPosition.y += taskMgrScript.GetUIPositionOffsetY();
		backButton = new UIButtonObject(backButtonPosition, backButtonPosition, 0, "", TextStyle.WHITE, taskMgrScript.buttonBack, buttonSpeed, 0.423f, buttonStartScale);
		backButton.MoveTo(new Vector2(backButtonPosition.x, backButtonPosition.y));
		
		tempSize = Controls.CreateRect(0, 340, 0, 0);
		tempSize.x = paperBackground.m_position.x;
		tempSize.width = paperBackground.m_position.width;
		tempSize.height = friendItemHeight;
		// Status line placed at 340 and spanning the paper width; Update sets its text from the
		// current page's state.
		statusMessageText = new UITextObject(tempSize, "", TextStyle.DROP_SHADOW);
		statusMessageText.m_anchor = TextAnchor.MiddleCenter;
		friendsListScreenCollection.AddItem(statusMessageText);
		
		transitioningOut = false;
		
		if (taskMgrScript.disableFacebook)
		{
			jengaFriendsButton.SetEnabled(false);
			if(!taskMgrScript.disableFacebook)
				facebookFriendsButton.SetEnabled(false);
		}
		// The GAMECENTER tab is disabled unless the plugin reports support and authentication and
		// more than one friend.
		if((GCLibPlugin.GCLib_CheckSupported() != 1) || (GCLibPlugin.GCLib_IsAuthenticated() != 1) ||
			(GCLibPlugin.GCLib_GetFriendCount() <= 1))
			gameCenterFriendsButton.SetEnabled(false);
	}
	
	//Clean up the UI
	public virtual void EndScene()
	{
		// Releases the page arrays and texture references, destroys this component, and asks Unity
		// to unload assets that are no longer referenced; callers then navigate away.
		buttonRemovePlayer = null;
		buttonPlay = null;
		
		for(var iCount = 0; iCount < 3; iCount++)
		{
			pPages[iCount].friendNames = null;
			pPages[iCount].friendInfo = null;
			pPages[iCount].friendIDs = null;
		}
		
		
		buttonRemovePlayer = null;
		buttonPlay = null;
		editActionTexture = null;
		cancelActionTexture = null;
		boostsWhiteBGBox = null;
		
		jengaFriendsTexture = null;
		facebookFriendsTexture = null;
		gameCenterFriendsTexture = null;		
		
		statusMessageText = null;
		backButton = null;

		friendsListScreenCollection = null;
		// Unity carries out Destroy at the end of the current frame, so the line after it still
		// runs.
		Destroy(this);
		
		Resources.UnloadUnusedAssets();
	}
	
	//Asset Loading
	public virtual void LoadUIAssetFriendsList()
	{
		// Loaded in Awake before SetupScreen and the row builder use these textures; EndScene
		// drops the references again.
		buttonRemovePlayer = TextureUtil.LoadTexture("Button_Flag");
        buttonPlay = TextureUtil.LoadTexture("Button_LobbyPlay");
		editActionTexture = TextureUtil.LoadTexture("Button_Edit");
		cancelActionTexture = TextureUtil.LoadTexture("Button_Cancel");
		boostsWhiteBGBox = TextureUtil.LoadTexture("Flashes");
		jengaFriendsTexture = TextureUtil.LoadTexture("jenga_friends_tab");
		facebookFriendsTexture = TextureUtil.LoadTexture("fb_friends_tab");
		gameCenterFriendsTexture = TextureUtil.LoadTexture("gc_friends_tab");
	}
	
	/// <summary>
	/// Draws only on Repaint and Layout events, and draws nothing while the interstitial is
	/// visible. The selected tab is drawn after the paper and the other tabs before it, so the
	/// selected tab lies over the paper. Rows are drawn only for a loaded page, and the popup is
	/// drawn last.
	/// </summary>
	public virtual void OnGUI()
	{
		if(ChartboostExample.IsInterstitialVisible())
			return;
		
		UITextObject.ApplyGUIShift();
		
		if(Event.current.type.Equals(EventType.Repaint) || Event.current.type.Equals(EventType.Layout))
		{
			sideBlocks.Draw(TaskManagerScript.uiSmallWindowWidth, taskMgrScript.currentUIStage);

			if(iCurrentPage == 0)
			{
				if(!taskMgrScript.disableFacebook)
					facebookFriendsButton.Draw();
				gameCenterFriendsButton.Draw();
				paperBackground.Draw();
				jengaFriendsButton.Draw();
			}
			else if(iCurrentPage == 1)
			{
				jengaFriendsButton.Draw();
				gameCenterFriendsButton.Draw();
				paperBackground.Draw();
				if(!taskMgrScript.disableFacebook)
					facebookFriendsButton.Draw();
			}
			else if(iCurrentPage == 2)
			{
				jengaFriendsButton.Draw();
				if(!taskMgrScript.disableFacebook)
					facebookFriendsButton.Draw();
				paperBackground.Draw();
				gameCenterFriendsButton.Draw();
			}
			friendsTitle.Draw();
			
			editActionButton.Draw();
			
			statusMessageText.Draw();
			if((pPages[iCurrentPage].eState == EFriendPageState.AVAILABLE) && (pPages[iCurrentPage].friendsPageScreenCollection != null))
				pPages[iCurrentPage].friendsPageScreenCollection.Draw();
			
			backButton.Draw();
			
			if(parentScript.GetDisplayPopup())
				parentScript.DisplayPopup();
		}
	}

	/// <summary>
	/// Only the NONE and EDIT_WAITING_CANCEL states respond; a press during EDIT or CANCEL is
	/// ignored until that animation finishes. The button texture swaps between the edit and cancel
	/// images.
	/// </summary>
	public virtual void ToggleEditActionButton()
	{
		slideXOffset = 80 * TaskManagerScript.uiScaleFactor.x;
		if(editState == EFriendPageEditState.NONE)
		{
			editState = EFriendPageEditState.EDIT;
			editActionButton.m_textureObject.m_texture = cancelActionTexture;
			InitialiseEditActionAnimation();
		}
		else if(editState == EFriendPageEditState.EDIT_WAITING_CANCEL)
		{
			editState = EFriendPageEditState.CANCEL;
			editActionButton.m_textureObject.m_texture = editActionTexture;
			InitialiseCancelEditActionAnimation();
		}
	}
	
	/// <summary>
	/// Enters edit mode on the current page. Remove buttons are enabled with their transition reset
	/// so they grow in, and play buttons are set to transition out. Name and info text move right
	/// by the remove button width plus 10 scaled units to make room.
	/// </summary>
	public virtual void InitialiseEditActionAnimation()
	{
		Vector2 newPosition = new Vector2();
		float xShiftAmount = (buttonRemovePlayer.width + 10) * TaskManagerScript.uiScaleFactor.x;
		int iCount;

		newPosition.x = paperBackground.m_position.x + rowXOffset + xShiftAmount;
		for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
		{
			if(pPages[iCurrentPage].friendsList[iCount].m_removeButton != null)
			{
				pPages[iCurrentPage].friendsList[iCount].m_removeButton.SetEnabled(true);
				pPages[iCurrentPage].friendsList[iCount].m_removeButton.m_transitionState = 0;
				pPages[iCurrentPage].friendsList[iCount].m_removeButton.m_transitionTime = 0.0f;
				pPages[iCurrentPage].friendsList[iCount].m_removeButton.SetTransitioningOut(false);
			}
			
			if(pPages[iCurrentPage].friendsList[iCount].m_playButton != null)
				
				pPages[iCurrentPage].friendsList[iCount].m_playButton.SetTransitioningOut(true);
			
			if(pPages[iCurrentPage].friendsList[iCount].m_friendText != null)
			{
				newPosition.y = pPages[iCurrentPage].friendsList[iCount].m_friendText.m_position.y;
				pPages[iCurrentPage].friendsList[iCount].m_friendText.MoveTo(newPosition);
				newPosition.y = pPages[iCurrentPage].friendsList[iCount].m_infoText.m_position.y;
				pPages[iCurrentPage].friendsList[iCount].m_infoText.MoveTo(newPosition);
				pPages[iCurrentPage].friendsList[iCount].SetText(pPages[iCurrentPage].friendNames[iCount], pPages[iCurrentPage].friendInfo[iCount]);
			}
		}
	}
	
	/// <summary>
	/// Reverses the edit animation: remove buttons transition out, and play buttons are re-enabled
	/// with reset transitions. The text moves back only when UpdateCloseEditActionAnimation sees
	/// every animation complete.
	/// </summary>
	public virtual void InitialiseCancelEditActionAnimation()
	{
		int iCount;
		
		for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
		{
			if(pPages[iCurrentPage].friendsList[iCount].m_removeButton != null)
				pPages[iCurrentPage].friendsList[iCount].m_removeButton.SetTransitioningOut(true);
			
			if(pPages[iCurrentPage].friendsList[iCount].m_playButton != null)
			{
				pPages[iCurrentPage].friendsList[iCount].m_playButton.SetEnabled(true);
				pPages[iCurrentPage].friendsList[iCount].m_playButton.m_transitionState = 0;
				pPages[iCurrentPage].friendsList[iCount].m_playButton.m_transitionTime = 0.0f;
				pPages[iCurrentPage].friendsList[iCount].m_playButton.SetTransitioningOut(false);
			}
		}
	}
	
	/// <summary>
	/// Called each frame from Update while editState is CANCEL. Once both buttons of every row
	/// report complete, editState returns to NONE and the text returns to the row's left inset.
	/// </summary>
	public virtual void UpdateCloseEditActionAnimation()
	{
		int completeCount = 0;
		int iCount;
		
		for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
		{
			if(pPages[iCurrentPage].friendsList[iCount].m_removeButton != null)
			{
				pPages[iCurrentPage].friendsList[iCount].m_removeButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
				pPages[iCurrentPage].friendsList[iCount].m_removeButton.PerformShrinkAnimation();
			}

			if(pPages[iCurrentPage].friendsList[iCount].m_playButton != null)
			{
				pPages[iCurrentPage].friendsList[iCount].m_playButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
				pPages[iCurrentPage].friendsList[iCount].m_playButton.PerformShakeAnimation();
			}
			
			if(pPages[iCurrentPage].friendsList[iCount].m_removeButton.GetAnimationComplete() 
					&& pPages[iCurrentPage].friendsList[iCount].m_playButton.GetAnimationComplete())
				completeCount++;
		}
		if(completeCount >= pPages[iCurrentPage].numberFriends)
		{
			editState = EFriendPageEditState.NONE;
			
			Vector2 newPosition = new Vector2();			
			newPosition.x = paperBackground.m_position.x + rowXOffset;
			for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
			{
				if(pPages[iCurrentPage].friendsList[iCount].m_friendText != null)
				{
					newPosition.y = pPages[iCurrentPage].friendsList[iCount].m_friendText.m_position.y;
					pPages[iCurrentPage].friendsList[iCount].m_friendText.MoveTo(newPosition);
					newPosition.y = pPages[iCurrentPage].friendsList[iCount].m_infoText.m_position.y;
					pPages[iCurrentPage].friendsList[iCount].m_infoText.MoveTo(newPosition);
					pPages[iCurrentPage].friendsList[iCount].SetText(pPages[iCurrentPage].friendNames[iCount], pPages[iCurrentPage].friendInfo[iCount]);
				}
			}
		}
	}

	/// <summary>
	/// Called each frame from Update while editState is EDIT. Once both buttons of every row
	/// finish, editState becomes EDIT_WAITING_CANCEL, so the next edit press cancels; with zero
	/// friends the count check passes at once.
	/// </summary>
	public virtual void UpdateOpenEditActionAnimation()
	{
		int completeCount = 0;
		int iCount;
		
		for(iCount = 0; iCount < pPages[iCurrentPage].numberFriends; iCount++)
		{
			if(pPages[iCurrentPage].friendsList[iCount].m_removeButton != null)
			{
				pPages[iCurrentPage].friendsList[iCount].m_removeButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
				pPages[iCurrentPage].friendsList[iCount].m_removeButton.PerformShakeAnimation();
			}

			if(pPages[iCurrentPage].friendsList[iCount].m_playButton != null)
			{
				pPages[iCurrentPage].friendsList[iCount].m_playButton.Update(uiInput, friendsListScreenCollection.GetScrolling());
				pPages[iCurrentPage].friendsList[iCount].m_playButton.PerformShrinkAnimation();
			}
			
			if(pPages[iCurrentPage].friendsList[iCount].m_removeButton.GetAnimationComplete() && 
				pPages[iCurrentPage].friendsList[iCount].m_playButton.GetAnimationComplete())
				completeCount++;
		}

		if(completeCount >= pPages[iCurrentPage].numberFriends)
		{
			editState = EFriendPageEditState.EDIT_WAITING_CANCEL;
		}
	}
	
	//Callbacks
	public virtual void OnlineConfirmUserExistCallback(bool userFound)
	{
		// Receives whether the chosen opponent was found. With no error, it logs the stat and
		// starts the task manager's tutorial scene coroutine. Each handled error is mapped to a
		// popup and cleared from the online manager. A not-found user with no error, or any other
		// error, does nothing.
		string errorMsg;
		
		DebugUtil.Log("Calling OnlineConfirmUserExistCallback");
		if(userFound && (onlineMgrScript.GetError() == OnlineMgrErrorCodes.None))
		{
			StatLog.LogStat(EStatItem.CREATE_FRIEND_GAME);
			taskMgrScript.ResetRecentlyUnlockedItem();
			StartCoroutine(taskMgrScript.StartTutorialScene());
		}
		else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerError)
		{
			parentScript.DefinePopup(PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL);
			onlineMgrScript.ClearError();
		}
		else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.UserMaxNumberGamesReached)
		{
			errorMsg = onlineMgrScript.GetCurrentGameOpponentDisplayName() + " has no more free game slots.";
			parentScript.DefinePopup(PopupMessageType.MAX_NUMBER_GAMES_REACHED, errorMsg, PopupType.OKAY, PopupSize.SMALL);
			onlineMgrScript.ClearError();
		}
		else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.AccountDoesNotExist)
		{
			// Uses the name text of the row whose index was stored in selectedFriendIndex when
			// play was pressed.
			errorMsg = pPages[iCurrentPage].friendsList[pPages[iCurrentPage].selectedFriendIndex].m_friendText.m_text + " is not a user anymore.";
			parentScript.DefinePopup(PopupMessageType.USER_DOES_NOT_EXIST, errorMsg, PopupType.OKAY, PopupSize.SMALL);
			onlineMgrScript.ClearError();
		}
		else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.AppVersionOutdated)
		{
			onlineMgrScript.ClearError();
			parentScript.DefinePopup(PopupMessageType.APPLICATION_OUTDATED, null, PopupType.YES_NO, PopupSize.SMALL);
		}
		else if (onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerDownForMaintenance)
		{
			onlineMgrScript.ClearError();
			parentScript.DefinePopup(PopupMessageType.SERVER_DOWN_MAINTENANCE, null, PopupType.OKAY, PopupSize.SMALL);
		}
	}	
}

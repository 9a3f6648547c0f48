/// <summary>
/// Holds one friends-list page's state: arrays of friend names, alternate names, info, IDs and type
/// IDs, the row entries, a web request, processing indices and flags. The constructor fixes the
/// page type and resets the request, indices, timer, count and flags.
/// </summary>
[System.Serializable]
public class FriendsListPage : System.Object
{
	public int numberFriends;
	
	public string[] friendNames;
	
	public string[] friendAlternateNames;
	
	public string[] friendInfo;
	
	public int[] friendIDs;
	
	public int[] friendTypeIDs;
	
	public FriendsListEntry[] friendsList;
	
	public ScreenCollection friendsPageScreenCollection;
	
	public UnityEngine.WWW friendDataWWW;
	
	public int iProcessStartIndex;
	
	public int iProcessIndex;
	
	public int iProcessEndIndex;
	
	public int selectedFriendIndex;
	
	public bool updateButtons;
	
	public EFriendPageType eType;
	
	public EFriendPageState eState;
	
	public float fInfoTickerTimer;
	
	public bool bUpdatePage;
	
	/// <summary>
	/// The arrays, rows and screen collection are not assigned here, so they stay null, and
	/// selectedFriendIndex stays 0.
	/// </summary>
	public  FriendsListPage( EFriendPageType ePageType  )
	{
		this.eType = ePageType;
		this.fInfoTickerTimer = 0;
		this.eState = EFriendPageState.INACTIVE;
		this.friendDataWWW = null;
		this.iProcessStartIndex = 0;
		this.iProcessIndex = 0;
		this.iProcessEndIndex = 0;
		this.updateButtons = false;
		this.bUpdatePage = true;
		this.numberFriends = 0;
	}
}

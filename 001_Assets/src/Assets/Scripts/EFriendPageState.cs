// Loading state of a friends list page.
public enum EFriendPageState { INACTIVE, GETTING_FRIEND_IDS, GETTING_FRIEND_NAMES, AVAILABLE }

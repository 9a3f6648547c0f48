// Pages of the friends list.
public enum EFriendPageType { JENGA, FACEBOOK, GAMECENTER }

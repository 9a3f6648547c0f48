// Edit state of the friends list.
public enum EFriendPageEditState { NONE, EDIT, EDIT_WAITING_CANCEL, CANCEL }

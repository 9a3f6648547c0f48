/// <summary>
/// Groups the UI objects of one friends-list row. Copy takes over only the two texts of another
/// row, and SetEnable switches all five objects on or off together unless the remove button is to
/// be skipped.
/// </summary>
[System.Serializable]
public class FriendsListEntry
{
	public UITextObject m_friendText;
	
	public UITextObject m_infoText;
	
	public UIButtonObject m_playButton;
	
	public UIButtonObject m_removeButton;
	
	public UILineObject m_divisionLine;
	
	public FriendsListEntry(){}
	public virtual  void  Copy( FriendsListEntry friendInfo  ){
		m_friendText.SetText(friendInfo.m_friendText.m_text);
	    m_infoText.SetText(friendInfo.m_infoText.m_text);
	}
	
	public virtual  void  SetEnable( bool flag , bool ignoreRemoveButton  ){
		((UIObject)(m_friendText)).SetEnabled(flag);
	    ((UIObject)(m_infoText)).SetEnabled(flag);
	    ((UIObject)(m_playButton)).SetEnabled(flag);
	    if(!ignoreRemoveButton)
	    	((UIObject)(m_removeButton)).SetEnabled(flag);
	    ((UIObject)(m_divisionLine)).SetEnabled(flag);
	}
	
	public virtual  void  SetText( string name , string infoText  ){
		// The name goes through SetTextWithinBounds, while the info text is stored directly rather
		// than through the SetText call that Copy uses.
		this.m_friendText.SetTextWithinBounds(name);
	    this.m_infoText.m_text = infoText;
	}
}

/*
 * Stacks identical-size items (textures, or text lines) in a column with fixed spacing. They are
 * then moved, updated and drawn as one unit. Drawing relies on items being in top-to-bottom order
 * and stops at the first item whose top is below the screen.
 */
using UnityEngine; 
 
 [System.Serializable]
public class VerticalScrollList : UIObject {

	public int 		m_totalNumberItems; 
	 
	public UIObject[] items; 

    /// <summary>
    /// Every texture item gets the same rect; SetupItems then spreads them down.
    /// </summary>
    public VerticalScrollList(Texture2D[] textures, Rect itemDimensions, float itemSpacing) 
    { 
        items = new UIObject[textures.Length]; 
         
        m_totalNumberItems = textures.Length; 
         
        for(int i = 0; i < m_totalNumberItems; ++i) 
        { 
           items[i] = new UITextureObject( itemDimensions, textures[i]); 
        } 
        SetupItems(itemSpacing);  
    }
     
    // A list of text lines (Leaderboard, the credits): one UITextObject per text, itemDimensions being the first line's area.
    public VerticalScrollList(Rect listArea, string[] texts, TextStyle style, TextAnchor anchor, Rect itemDimensions, float itemSpacing)
    {
        m_position = Controls.ConvertRectToScreenResolution(listArea);
        items = new UIObject[texts.Length];
        m_totalNumberItems = texts.Length;
        for (int i = 0; i < m_totalNumberItems; ++i)
        {
            UITextObject text = new UITextObject(itemDimensions, texts[i], style);
            text.m_anchor = anchor;
            items[i] = text;
        }
        SetupItems(itemSpacing);
    }
     
 /// <summary>
 /// Item i moves down by i times (its height plus spacing). With height 40 and spacing 10, item 2
 /// lands 100 px below item 0.
 /// </summary>
 void SetupItems (float itemSpacing)  
    {  
        for( int i = 0; i < m_totalNumberItems; ++i) 
        { 
          items[i].m_position.y +=  (i * (items[i].m_position.height + itemSpacing)); 
        } 
    }
 
 public override void Move(Vector2 offset) 
    {  
        m_position.x += offset.x; 
        m_position.y += offset.y; 
         
        for( int i = 0; i < m_totalNumberItems; ++i) 
        { 
            items[i].Move( offset); 
        } 
    }
	 
	 public override void Update (UIInputData inputData, bool scrolling) 
	    { 
	        if (m_enabled) 
	        { 
	            for( int i = 0; i < m_totalNumberItems; ++i)  
		        { 
		            items[i].Update (inputData, scrolling); 
		        }       
	        } 
	    }
	 
	 public virtual void SetItemEnabled (int index, bool flag) { items[index].SetEnabled(flag); }
		 
     /// <summary>
     /// The cast below works only for lists built from texts. On a texture list it throws
     /// InvalidCastException, as do SetItemText and SetAllTextScale.
     /// </summary>
     public virtual string GetItemText (int index) 
	    { 
	        UITextObject textObj = (UITextObject)items[index]; 
	        return textObj.GetText(); 
	    }
	 
	 public virtual void SetItemText (int index, string text) 
	    { 
	        UITextObject textObj = (UITextObject)items[index]; 
	        textObj.SetTextWithinBounds( text); 
	    }
	 
	 public virtual void SetAllTextScale (Vector2 scale) 
	    { 
	        for(int i = 0; i < m_totalNumberItems; ++i) 
	        { 
	            UITextObject uiTextObj = (UITextObject)items[i]; 
	            uiTextObj.SetScale(scale); 
	        } 
	    }
	 
	 public override void Draw () 
	    {  
	        if(m_enabled) 
	        { 
		        int count = items.Length; 
		        if (count < 1) 
		            return; 
		         
		        for (int i = 0; i < count; ++i) 
		        { 
		          Rect itemRect = items[i].m_position; 
	              float minY = itemRect.y; 
	              float maxY = minY + itemRect.height; 
	               
	              bool f1 = minY <= Screen.height; 
	              bool f2 = maxY >= 0; 
	               
	              // Items above the screen are skipped but the loop continues, since later items
	              // may still be visible.
	              if( f1 ) 
	              { 
	                  if(f2) 
	                  { 
	                      items[i].Draw(); 
	                  } 
	              } 
	              //items further down the list are below the screen as well
	              else  
	              { 
	                // SetupItems orders items by increasing y, so every later item is further down
	                // and also off screen.
	                return; 
	              } 
		        } 
	        }
	    }
}

/*
 * Builds a strip of paper from textures stacked top to bottom (an optional top, any number of
 * middle sections and a bottom) held as items of a ScreenCollection, and draws the strip rotated
 * about a centre point. The constructors and ReSize fill the collection in that order and record
 * m_haveTop, m_haveBottom and m_numberMiddleSections. SetMidSectionHeight and ReSize later use
 * these to find each section by index. m_totalHeight grows as sections are added. Draw temporarily
 * nudges items and swaps GUI.matrix, then restores both, so the positions other code reads stay
 * unrotated.
 */
using UnityEngine; 
 
 
  
[System.Serializable]
    public class UIPaperObject : UIObject 
    { 
     
     
     
    public ScreenCollection m_screenCollection = null; 
     
    /// <summary>
    /// Pivot for the rotation in Draw. x is the horizontal middle of m_position, and y is worked
    /// out as the sections are stacked.
    /// </summary>
    public Vector2 m_centre; 
    public float m_rotation; 
    /// <summary>
    /// -1 when the paper is rotated, else 0. Draw shifts item i by i times this value while
    /// drawing.
    /// </summary>
    public float m_yItemsOffset; 
     
    public int m_numberMiddleSections; 
     
    /// <summary>
    /// Sum of the scaled heights of all sections added by the constructors or ReSize.
    /// </summary>
    public float m_totalHeight; 
     
    /// <summary>
    /// Whether item 0 is a top section and the last item a bottom section. The index arithmetic in
    /// SetMidSectionHeight and ReSize depends on both flags.
    /// </summary>
    public bool m_haveTop; 
    public bool m_haveBottom; 
     
	 /// <summary>
	 /// Creates a disabled, empty paper whose screen-sized collection has capacity 0. With all
	 /// three counts and flags cleared, a later ReSize takes every size from the textures it is
	 /// given.
	 /// </summary>
	 public UIPaperObject() 
	    { 
	   	 
	        m_enabled = false; 
	        m_position = new Rect(0,0,0,0); 
			 
			m_haveBottom = false; 
			m_haveTop = false; 
			m_numberMiddleSections = 0; 
			 
	        m_screenCollection = new ScreenCollection( position:new Rect(0,0,Screen.width, Screen.height), maxItems:0); 
	    }
			
	 /// <summary>
	 /// paperMiddle and paperBottom are always read, so neither may be null. paperTop is read only
	 /// when hasPaperTop is true, and the capacity of 2 + numMidSections leaves room for a top
	 /// either way.
	 /// </summary>
	 public UIPaperObject( Rect position, int numMidSections, float rotation, Texture2D paperTop, Texture2D paperMiddle, Texture2D paperBottom, bool hasPaperTop ) 
		    { 
		   	 
		        UITextureObject tex = null; 
		         
		        m_yItemsOffset = 0; 
		        // Any non-zero rotation, of either sign, turns on the per-item nudge in Draw.
		        if (Mathf.Abs(rotation) > 0) 
		            m_yItemsOffset = -1.0f; 
		         
		        m_totalHeight = 0; 
		         
		        m_screenCollection = new ScreenCollection( new Rect(0,0,Screen.width, Screen.height), 2 + numMidSections); 
		        m_position  = position; 
				m_rotation  = rotation; 
		        m_numberMiddleSections = numMidSections; 
		         
				m_haveBottom = true; 
				 
				m_centre.x = position.x + (position.width/2);  
				m_centre.y = 0; 
				 
		        if (hasPaperTop) { 
		        tex = new UITextureObject( position, paperTop ); 
		        m_screenCollection.AddItem( tex); 
		         
		        // position now marks the next free y below the top, and the centre starts from
		        // there.
		        position.y += (paperTop.height * Controls.uiScaleFactor.y); //yoffset of the item 
				m_centre.y 					 = position.y;    
		            m_totalHeight = paperTop.height * Controls.uiScaleFactor.y; 
					 
					m_haveTop = true; 
		        } 
				else 
					m_haveTop = false; 
				 
				// Centre y ends halfway down the part below the top. With position.y 100, a top 50
				// high, two middles of 40 and a bottom of 20 at scale 1, y = 150 + (80 + 20) / 2 =
				// 200. Without a top it starts from 0 instead of position.y.
				m_centre.y += (numMidSections * paperMiddle.height  + paperBottom.height) * Controls.uiScaleFactor.y/2; 
				 
		        //the middle sections of the paper 
		         
		        position.width  = (paperMiddle.width  * Controls.uiScaleFactor.x); 
		        position.height = (paperMiddle.height * Controls.uiScaleFactor.y); 
		 
		        // Each middle section takes its texture's scaled size and is placed directly below
		        // the previous one.
		        for (int i = 0; i < numMidSections; i++) 
		        { 
		            tex = new UITextureObject( position, paperMiddle ); 
		            m_screenCollection.AddItem( tex); 
		             
		            position.y      += (paperMiddle.height * Controls.uiScaleFactor.y); //yoffset of the item 
		            m_totalHeight   += (paperMiddle.height * Controls.uiScaleFactor.y); 
		        } 
		         
		        //bottom of the paper 
		        position.width  = (paperBottom.width  * Controls.uiScaleFactor.x); 
		        position.height = (paperBottom.height * Controls.uiScaleFactor.y); 
		         
		        // The bottom starts where the last middle ended and uses the bottom texture's own
		        // scaled size.
		        tex = new UITextureObject( position, paperBottom ); 
		        m_screenCollection.AddItem( tex); 
		         
		        m_totalHeight += (paperBottom.height * Controls.uiScaleFactor.y); 
		         
		    }
		 
		 /// <summary>
		 /// Middle-only paper with no top or bottom, so every item is a middle section. The
		 /// capacity still counts two extra slots.
		 /// </summary>
		 public UIPaperObject( Rect position, int numMidSections, float rotation, Texture2D paperMiddle ) 
		    { 
		   	 
		        UITextureObject tex = null; 
		         
		        m_yItemsOffset = 0; 
		        if (Mathf.Abs(rotation) > 0) 
		            m_yItemsOffset = -1.0f; 
		         
		        m_totalHeight = 0; 
		         
		        m_screenCollection = new ScreenCollection( new Rect(0,0,Screen.width, Screen.height), 2 + numMidSections); 
		        m_position  = position; 
				m_rotation  = rotation; 
		        m_numberMiddleSections = numMidSections; 
		         
				m_haveTop    = false; 
				m_haveBottom = false; 
				 
				m_centre.x = position.x + (position.width/2);  
				m_centre.y = 0; 
				 
				// Centre y is half the stacked middle height, measured from 0 rather than from
				// position.y.
				m_centre.y 					 = (numMidSections * paperMiddle.height * Controls.uiScaleFactor.y)/2;   
		        //the middle sections of the paper 
		         
		        position.width  = (paperMiddle.width  * Controls.uiScaleFactor.x); 
		        position.height = (paperMiddle.height * Controls.uiScaleFactor.y); 
		 
		        for (int i = 0; i < numMidSections; i++) 
		        { 
		            tex = new UITextureObject( position, paperMiddle ); 
		            m_screenCollection.AddItem( tex); 
		             
		            position.y      += (paperMiddle.height * Controls.uiScaleFactor.y); //yoffset of the item 
		            m_totalHeight   += (paperMiddle.height * Controls.uiScaleFactor.y); 
		        } 
		    }
		 
		 public virtual float GetTotalHeight () 
		    { 
		        return m_totalHeight; 
		    }
		 
		 /// <summary>
		 /// Only m_position shifts here, and m_centre stays as it was. The sections move through
		 /// the collection.
		 /// </summary>
		 public override void Move (Vector2 positionOffset) 
		    { 
		        //move the rect 
		        m_position.x += positionOffset.x; 
		        m_position.y += positionOffset.y; 
		        //move the items in the collection - handled by the screen collection 
		        m_screenCollection.Move( positionOffset); 
		    }
		 
		 /// <summary>
		 /// Restacks every item as one column at position.x: item 0 goes to position, and each
		 /// later item is placed at the previous item's bottom edge, keeping its own width and
		 /// height. Every item must be a UITextureObject for the casts to succeed. m_position and
		 /// m_centre are not changed.
		 /// </summary>
		 public virtual void SetPosition (Vector2 position) 
		    { 
		        //set the position of the screen collection items  
		 
		        int j=0; 
		        for(; j < m_screenCollection.m_numItems; ++j) 
		        { 
		            UITextureObject uiTex = null;  
		            uiTex = (UITextureObject)m_screenCollection.GetItem(j); 
		             
		            Rect newPos = uiTex.GetPosition(); 
		             
		            if (j == 0) 
		            { 
		                newPos.x = position.x; 
		                newPos.y = position.y; 
		            } 
		            else 
		            { 
		                UITextureObject uiTexTmp = null; 
		                uiTexTmp = (UITextureObject)m_screenCollection.GetItem(j-1); 
		                Rect tmpPos = uiTexTmp.GetPosition(); 
		                 
		                newPos.x = position.x; 
		                newPos.y = tmpPos.y + tmpPos.height; 
		            } 
		            uiTex.m_position = newPos; 
		        } 
		    }
		 
		 /// <summary>
		 /// Sets the middle sections to fHeight and restacks them, plus the bottom, under the first
		 /// middle, which keeps its y. With a top, two middles and a bottom, startIndex is 1 and
		 /// maxIndex is 4: items 1 and 2 get fHeight, item 3 keeps its height, and items 2 and 3 go
		 /// under their predecessors. Without a bottom the last middle keeps its height.
		 /// m_totalHeight is not updated.
		 /// </summary>
		 public virtual void SetMidSectionHeight (float fHeight) 
		    { 
		        if(m_numberMiddleSections > 0) 
		        { 
		         
		            //just get item ranges for the body of the middle sections.  
		            int startIndex; 
		            int maxIndex; 
		        
		            // A top occupies item 0, so the middles start at item 1.
		            if(m_haveTop) 
		                startIndex = 1; 
		            else 
		                startIndex = 0;  
		         
		            if(m_haveBottom) 
		                maxIndex = (startIndex + m_numberMiddleSections + 1); 
		            else 
		                maxIndex = (startIndex + m_numberMiddleSections); 
		        
		            int j = startIndex; 
		            for(; j < maxIndex; ++j) 
		            { 
		                UITextureObject uiTex = null; 
		                UITextureObject uiTex2 = null; 
		                 
		                uiTex2 = (UITextureObject)m_screenCollection.GetItem(j); 
		                 
		                Rect newPos = uiTex2.GetPosition(); 
		                 
		                //dont move the top section.  
		                if(j != startIndex) 
		                { 
		                    uiTex = (UITextureObject)m_screenCollection.GetItem(j-1); 
		                     
		                    Rect tmpPos = uiTex.GetPosition(); 
		                     
		                    newPos.y  = tmpPos.y + tmpPos.height; 
		                } 
		                 
		                //dont resize the final section 
		                if(j != (maxIndex - 1) ) 
		                    newPos.height = fHeight; 
		                 
		                uiTex2.m_position = newPos; 
		            } 
		        } 
		    }
		 
		 /// <summary>
		 /// Rebuilds the stack with numMidSections middles. Each kind of section keeps its current
		 /// on-screen size when one already exists and otherwise uses the new texture's scaled
		 /// size, or 0 for a null texture. A null paperTop or paperBottom leaves that section out.
		 /// The old sizes are read first, using the old flags to index the old items.
		 /// </summary>
		 public virtual void ReSize (Texture2D paperTop, Texture2D paperMiddle, Texture2D paperBottom, int numMidSections) 
		    { 
		        UITextureObject tex;  
		        Rect pos = m_position; 
		        float rotation = m_rotation; 
		        float topWidth 		= 0;  
		        float midWidth 		= 0;  
		        float botWidth 		= 0;  
		     
		        float topHeight 	= 0;  
		        float midHeight 	= 0; 
		        float botHeight 	= 0;  
		     
		         
		//remember the width and positioning of all the ui items. we dont want to change that at all. 
		         
		        if(m_haveTop) 
		        { 
		            UITextureObject uiTex = null; 
		            uiTex = (UITextureObject)m_screenCollection.GetItem(0); 
		            Rect tmpPos = uiTex.GetPosition(); 
		             
		            topHeight = tmpPos.height; 
		             
		            topWidth = tmpPos.width; 
		        } 
		        else 
		        { 
		            topHeight = (paperTop != null) ? (paperTop.height * Controls.uiScaleFactor.y) : 0; 
		            topWidth = (paperTop != null) ? (paperTop.width * Controls.uiScaleFactor.x) : 0; 
		        } 
		         
		        if( m_haveBottom) 
		        { 
		            UITextureObject uiTex = null; 
		            // When a bottom exists it is the last item in the collection.
		            uiTex = (UITextureObject)m_screenCollection.GetItem(m_screenCollection.m_numItems - 1); 
		            Rect tmpPos = uiTex.GetPosition(); 
		             
		            botHeight = tmpPos.height; 
		             
		            botWidth = tmpPos.width; 
		        } 
		        else 
		        { 
		            botHeight = (paperBottom != null) ? (paperBottom.height * Controls.uiScaleFactor.y) : 0; 
		            botWidth = (paperBottom != null) ? (paperBottom.width * Controls.uiScaleFactor.x) : 0; 
		        } 
		         
		        if(m_numberMiddleSections > 0) 
		        { 
		            UITextureObject uiTex = null; 
		            // The first middle follows the top when there is one.
		            if(m_haveTop) 
		                uiTex = (UITextureObject)m_screenCollection.GetItem(1); 
		            else 
		                uiTex = (UITextureObject)m_screenCollection.GetItem(0); 
		             
		            Rect tmpPos = uiTex.GetPosition(); 
		             
		            midHeight = tmpPos.height; 
		             
		            midWidth = tmpPos.width; 
		        } 
		        else 
		        { 
		            midHeight = (paperMiddle != null) ? (paperMiddle.height * Controls.uiScaleFactor.y) : 0; 
		            midWidth = (paperMiddle != null) ? (paperMiddle.width * Controls.uiScaleFactor.x) : 0; 
		        } 
		         
		         
		         
		         
		        //recalc the yItemsOffset. 
		        m_yItemsOffset = 0; 
		        // Recomputed from the stored rotation, since ReSize takes no rotation argument.
		        if (Mathf.Abs(rotation) > 0) 
		            m_yItemsOffset = -1.0f; 
		         
				 
		        m_totalHeight = 0;  
				m_screenCollection.Resize( maxItems:2 + numMidSections); 
		        m_numberMiddleSections = numMidSections; 
		         
		        // The flags are replaced from the new textures before building, so the stack below
		        // and later index arithmetic follow the new layout.
		        if( paperBottom != null)  
		            m_haveBottom = true; 
		        else 
		            m_haveBottom = false; 
		         
		        if(paperTop != null) 
		            m_haveTop = true;  
		        else 
		            m_haveTop = false; 
		         
		        m_centre.x = pos.x + (pos.width/2); 
		        m_centre.y = 0;  
		         
		        if( m_haveTop) 
		        { 
		            // The top goes at the unchanged m_position, keeping its old height for the
		            // offset below.
		            tex = new UITextureObject( pos, paperTop ); 
		            m_screenCollection.AddItem( tex); 
		             
		            pos.y      += topHeight; 
		            m_centre.y  = pos.y; 
		             
		            m_totalHeight = topHeight; 
		        } 
		         
		        // Same centre rule as the constructor, using the kept sizes.
		        m_centre.y += (numMidSections * midHeight + botHeight)/2; 
		         
		        //the middle sections of the paper 
		        pos.width  = midWidth; 
		        pos.height = midHeight; 
		 
		        // Middles are stacked with the kept size, one below the other, each adding to
		        // m_totalHeight.
		        for (int i = 0; i < numMidSections; i++) 
		        { 
		            tex = new UITextureObject( pos, paperMiddle ); 
		            m_screenCollection.AddItem( tex); 
		             
		            pos.y      += midHeight; 
		            m_totalHeight   += midHeight; 
		        } 
		         
		        if(m_haveBottom) 
		        { 
		            // The bottom keeps its old size when it had one and starts where the last
		            // middle ended.
		            pos.width   = botWidth; 
		            pos.height  = botHeight; 
		             
		            tex = new UITextureObject( pos, paperBottom ); 
		            m_screenCollection.AddItem( tex); 
		             
		            m_totalHeight += botHeight; 
		        } 
		    }
		 
		 /// <summary>
		 /// Saves GUI.matrix, rotates by m_rotation around m_centre, draws, then puts the matrix
		 /// back so later GUI drawing is unrotated.
		 /// </summary>
		 public override void Draw () 
		    { 
		        if ( m_enabled) 
		        { 
		            int i=0; 
		            Matrix4x4 oldMatrix = new Matrix4x4(); 
		            oldMatrix = GUI.matrix; 
		             
		             
		            GUIUtility.RotateAroundPivot(m_rotation, m_centre); 
		             
		            // True only when the offset is -1: item 1 moves up 1, item 2 up 2, and so on,
		            // while item 0 stays put.
		            if (!(m_yItemsOffset >= 0)) 
		            { 
		                //offsets the items so that they are rotated to the correct positions 
		                for(i=1; i < m_screenCollection.m_numItems; ++i) 
		                { 
		                    m_screenCollection.m_items[i].m_position.y += i * m_yItemsOffset; 
		                } 
		            } 
		             
		            m_screenCollection.Draw(); 
		            //unrotate positions, so that the items appear in the correct positions to their controls 
		            if (!(m_yItemsOffset >= 0)) 
		            { 
		                //puts the items back in the correct positions, because we don't actually want to move them, just rotate them. 
		                for(i=1; i < m_screenCollection.m_numItems; ++i) 
		                { 
		                    // Undoes the same per-item shift, so stored positions match what the
		                    // controls expect.
		                    m_screenCollection.m_items[i].m_position.y -= i * m_yItemsOffset; 
		                } 
		            } 
		             
		            GUI.matrix = oldMatrix;  
		        } 
		    }
    }

/*
 * Holds a fixed-capacity array of UI items that scroll vertically together as one screen. Touch
 * input enters through Move(UIInputData), which turns the pointer delta into a velocity. That
 * velocity decays after release and is pulled back when the content overshoots either end. Each
 * result ends in Move(Vector2), which rounds the step to whole pixels, adds it to m_positionOffset
 * and shifts every item by the same amount. UpdateItems passes the scrolling flag on, so items can
 * ignore touches while the list is being flung.
 */
using UnityEngine; 
 

 [System.Serializable]
public class ScreenCollection  { 
 
    /// <summary>
    /// Count of filled slots. Slots from here up to m_maxItemCount stay null.
    /// </summary>
    public int        m_numItems; 
    public int        m_maxItemCount; 
     
    public UIObject[]  m_items; 
     
    /// <summary>
    /// Screen-resolution rect of the whole collection. Its height decides whether scrolling is
    /// allowed at all, and its y is the reference for the clamping bounds.
    /// </summary>
    public Rect         m_position; 
     
    /// <summary>
    /// Total whole-pixel distance the items have been moved so far. Clamping compares it against
    /// the collection's own bounds.
    /// </summary>
    public Vector2      m_positionOffset; 
     
    public Vector2      m_screenVelocity; 
    public bool         m_scrolling; 
     
    public bool         m_clamping; 
    /// <summary>
    /// Only y is used. It starts at the overshoot distance when clamping begins and then
    /// accumulates each frame's step while the content stays out of bounds.
    /// </summary>
    public Vector2      m_clampingInputDelta; 
     
    /// <summary>
    /// Set on any frame without touch. It lets the next low-velocity frame end the scroll.
    /// </summary>
    public bool         m_released; 
     
 
 public ScreenCollection( Rect position, int maxItems ) 
    { 
        // SetSize applies the same conversion, so both paths keep m_position in screen pixels.
        m_position = Controls.ConvertRectToScreenResolution(position); 
        m_maxItemCount = maxItems; 
        m_items =new UIObject[maxItems];  
 
        m_screenVelocity   = new Vector2(0, 0); 
        m_scrolling        = false; 
        m_released         = false;  
         
        m_clamping             = false; 
        m_clampingInputDelta   = new Vector2(0, 0); 
         
        m_numItems = 0; 
        m_positionOffset = new Vector2 (0, 0);  
    }
 
 
 /// <summary>
 /// Discards every stored item. Callers must add them again with AddItem.
 /// </summary>
 public virtual void  Resize ( int maxItems ) //use to resize collection 
    {  
        m_maxItemCount = maxItems;  
        m_items = new UIObject[maxItems]; 
        m_numItems = 0; 
    }
 
 /// <summary>
 /// Precondition: m_numItems must be below m_maxItemCount. The array is never grown, so one more
 /// call throws IndexOutOfRangeException.
 /// </summary>
 public virtual void AddItem ( UIObject item )  
    {  
        m_items[m_numItems] = item; 
        m_numItems++;  
    }
 
 public virtual Vector2 GetSize ( int itemIndex ) 
    {  
        var size = new Vector2(); 
        // An index outside the filled range returns a zero size instead of reading a null slot.
        if (itemIndex >= 0 && itemIndex < m_numItems)  
        {  
            size.x = m_items[itemIndex].m_position.width;  
            size.y = m_items[itemIndex].m_position.height; 
        } 
        return size;  
    }
 
 /// <summary>
 /// There is no range check. An index at or past m_numItems returns null, and one past capacity
 /// throws.
 /// </summary>
 public virtual UIObject GetItem ( int itemIndex )  
    { 
        return m_items[itemIndex];  
    }
 
 public virtual void Draw () 
    {   
        for( int i = 0; i < m_numItems; ++i ) 
        { 
            Rect itemRect = m_items[i].m_position; 
            float minY = itemRect.y; 
            float maxY = minY + itemRect.height; 
             
            bool f1 = minY <= Screen.height; 
            bool f2 = maxY >= 0; 
             
            if( f1 || f2) 
            { 
                m_items[i].Draw(); 
            } 
        }   
    }
    
    
    public virtual bool GetScrolling () { return m_scrolling; }
 
 public virtual void Move ( Vector2 offset)  
    {  
        //only scroll if our vertical screen space, and our height are bigger than the actual screen 
        if( m_position.height >= Screen.height * 0.8f ) 
        { 
            //since you cant move fractions of a pixel, and the player must always be at the correct position, we just floor/ceil a pixel value. 
             
             
            offset.x = (offset.x <= 0) ? Mathf.Ceil(offset.x) : Mathf.Floor( offset.x); 
            // Both axes are rounded toward zero, so -3.7 becomes -3 and 3.7 becomes 3. Any step
            // smaller than one pixel is dropped.
            offset.y = (offset.y <= 0) ? Mathf.Ceil(offset.y) : Mathf.Floor( offset.y); 
             
             
             
            m_positionOffset   += offset; 
             
            for( int i = 0; i < m_numItems; ++i)  
            {
                m_items[i].Move( offset);
            }
        }
    }
 
 /// <summary>
 /// Unlike Move, this ignores the height check and always applies the step.
 /// </summary>
 public virtual void MoveTo (Vector2 vPosition )  
    {   
        //since you cant move fractions of a pixel, and the player must always be at the correct position, we just floor/ceil a pixel value. 
        Vector2 offset = new Vector2(); 
         
        // The target is turned into a relative step and then rounded toward zero. From an offset
        // of 0, a target of 10.6 moves everything by 10.
        offset = vPosition - m_positionOffset; 
         
        offset.x = (offset.x <= 0) ? Mathf.Ceil(offset.x) : Mathf.Floor( offset.x); 
        offset.y = (offset.y <= 0) ? Mathf.Ceil(offset.y) : Mathf.Floor( offset.y); 
         
        m_positionOffset   += offset; 
         
        for( int i = 0; i < m_numItems; ++i)  
        { 
            m_items[i].Move( offset);  
        } 
    }
 
 public virtual void Move ( UIInputData inputData ) 
    {  
        //only scroll if our vertical screen space, and our height are bigger than the actual screen 
        if( m_position.height >= Screen.height * 0.8f ) 
        {   
            // 400 is the overshoot range passed to Interpclamp. 80 caps the per-frame velocity in
            // pixels.
            float clampingFactor = 400.0f; 
            float velocityLimit = 80.0f; 
             
            Vector3 d; 
             
            if (inputData.m_touching) 
            {  
                //Get our pointer delta, and use that as our basis for setting scrolling velocities 
                d = inputData.m_pointerDelta; 
                // Only the vertical part of the drag is kept, limited to ±80.
                m_screenVelocity.y =  Mathf.Clamp(d.y, -velocityLimit, velocityLimit ); 
            } 
             
            else 
            { 
                // Released momentum decays by 10% per call. From 80 it drops below 1 after 42
                // calls, which is when the release check below ends the scroll.
                m_screenVelocity *= 0.9f; 
            } 
             
            // The content moves opposite to the velocity's sign.
            Vector2 offsetStatic = new Vector2(0, -m_screenVelocity.y); 
             
             
            if( Mathf.Abs( m_screenVelocity.y) > 2 ) 
            { 
                m_scrolling = true; 
            } 
             
            // This check runs before m_released is set for the current frame, so a scroll ends on
            // a later untouched frame. Zeroing the velocity exactly here is what the ==0 tests in
            // the clamping code rely on.
            if( m_released && Mathf.Abs( m_screenVelocity.y) < 1) 
            { 
                m_released = false; 
                m_scrolling = false; 
                m_screenVelocity.y = 0; 
            } 
             
            if( !inputData.m_touching) 
            { 
                m_released = true; 
            } 
             
            //clamping 
            float ySafeOffsetMin = m_position.y; 
            float ySafeOffsetMax = ySafeOffsetMin + clampingFactor; 
             
            // Lowest allowed offset: the content's bottom edge lines up with the screen bottom.
            // With y 0, height 1500 and a 1000 px screen, this is -500.
            float ySafeOffsetMin2 = (m_position.y + Screen.height) - m_position.height; 
            float ySafeOffsetMax2 =  ySafeOffsetMin2 - clampingFactor; 
             
            Vector2 offset = offsetStatic; 
             
            float scroll = 0; //our velocity change, and position change adjustments 
            float clampDistance = 0; 
             
                // Offset above m_position.y means the content has been pulled past its top. scroll
                // adds a correction to this frame's step.
                if (m_positionOffset.y > ySafeOffsetMin) 
                { 
                 
                    clampDistance = m_positionOffset.y - ySafeOffsetMin; 
                     
                    if (!m_clamping) 
                    { 
                 
                        m_clamping = true; 
                     
                        m_clampingInputDelta.y = clampDistance; 
                    } 
                    else  
                    { 
                        // While still out of bounds, the accumulated delta follows the content,
                        // feeding Interpclamp the total drag past the edge.
                        m_clampingInputDelta.y += offset.y; 
                    } 
                 
                    if (!inputData.m_touching) 
                    { 
                        //clamp to zero 
                        scroll = Controls.Interpclamp( 0, -velocityLimit,  clampDistance, 0, clampingFactor); 
                     
                        // Once momentum is fully zeroed, a correction weaker than one pixel is
                        // replaced by an exact 1 px step back. This keeps the return from stalling
                        // at sub-pixel steps that Move would round away.
                        if( m_screenVelocity.y == 0 ) 
                        { 
                            if( scroll > -1) 
                            { 
                                offset.y = 0; 
                                scroll = -1;  
                            } 
                        }  
                    } 
                    else 
                    { 
                        scroll = Controls.Interpclamp( 0, -offset.y,  m_clampingInputDelta.y, 0, clampingFactor); 
                    } 
                     
                    offset.y = offset.y + scroll; 
                } 
                else if( m_positionOffset.y < ySafeOffsetMin2 ) 
                { 
                     
                    // This mirrors the top case for overshoot past the bottom bound, with the
                    // signs reversed.
                    clampDistance = ySafeOffsetMin2 - m_positionOffset.y; 
                     
                    if (!m_clamping) 
                    { 
                 
                        m_clamping = true; 
                     
                        m_clampingInputDelta.y = clampDistance; 
                    } 
                    else  
                    { 
                        m_clampingInputDelta.y -= offset.y; 
                    } 
                 
                    if (!inputData.m_touching) 
                    { 
                        //clamp to zero 
                        scroll = Controls.Interpclamp(0, velocityLimit,   clampDistance, 0, clampingFactor); 
                     
                        if( m_screenVelocity.y == 0 ) 
                        { 
                            if( scroll < 1) 
                            { 
                                offset.y = 0; 
                                scroll = 1;  
                            } 
                        }  
                    } 
                    else 
                    { 
                        scroll = Controls.Interpclamp( 0, -offset.y, m_clampingInputDelta.y, 0, clampingFactor); 
                    } 
                     
                    offset.y = offset.y + scroll; 
                } 
                else 
                { 
                    // Inside both bounds, so the next overshoot starts a fresh clamp.
                    m_clamping = false;  
                } 
             
            // Passes through the same height check and pixel rounding as a direct call.
            Move( offset); 
        } 
    }
 
 public virtual void SetPosition ( int itemIndex, Rect position )  
    {  
        if ( itemIndex >= 0 && itemIndex < m_numItems)  
        {  
            m_items[itemIndex].m_position = position; 
        } 
    } 
     
 public virtual void Update (UIInputData inputData ) 
    {  
         
    } 
     
    /// <summary>
    /// Passes the current scrolling state so items can tell a fling from a tap.
    /// </summary>
    public virtual void UpdateItems(UIInputData inputData)
    {
        for (int i = 0; i < m_numItems; ++i)
        {
            m_items[i].Update(inputData, GetScrolling());
        }
    }
 public virtual void SetSize ( Rect position ) 
    {  
        m_position = Controls.ConvertRectToScreenResolution(position); 
    } 
     
}

/*
 * Shows an on/off setting as a slider whose thumb sits at 25 for on and 75 for off on a 0–100
 * scale, with a label above each half. Touching inside the control selects it. While held, the
 * touch's horizontal position picks the state: the left half is on, the right half is off. Each
 * Update then eases the slider toward the chosen value, even while the parent list is scrolling,
 * when input is ignored.
 */
using UnityEngine; 
 
 [System.Serializable]
public class UIToggleSliderObject : UIObject { 

	public UISliderObject        m_slider; 
	public UITextObject            m_onText; 
	public UITextObject            m_offText; 
	public bool       m_on; 
	public bool       m_sliderSelected; 
	 
	/// <summary>
	/// m_position is the hit area: the bar's width by the thumb's height.
	/// </summary>
	public UIToggleSliderObject ( Rect position, bool defaultValue, string onText, string offText, 
                                  Texture2D sliderBar, Texture2D sliderThumb ) 
	{
		int        actualY     = 0; 
		int        orignialY     = 0; 

		m_position   = Controls.CreateRect(orignialY, actualY,   sliderBar.width,   sliderThumb.height); 

		m_position.x = position.x; 
		// Raises the area by half the thumb's extra height, so a taller thumb stays centred on the
		// bar. A 60 px thumb on a 20 px bar shifts it up 20 px times the scale.
		m_position.y = position.y - ( sliderThumb.height - sliderBar.height ) * 0.5f * Controls.uiScaleFactor.y; 
		m_position   = Controls.ConvertRectToScreenResolution( m_position); 

		m_on = defaultValue; 
		m_sliderSelected = false; 
		// The starting value matches m_on, so no easing runs on the first frame.
		m_slider = new UISliderObject( position, m_on ? 25.0f : 75.0f, 0, 100.0f, sliderBar, sliderThumb ); 
		 
		Rect onTextPosition  = position; 
		// The on label spans 10%–50% of the width and the off label spans 50%–90%. Both are placed
		// 50 scaled units above the slider.
		onTextPosition.x += position.width * 0.1f; 
		onTextPosition.width = position.width * 0.4f; 
		onTextPosition.y       -=     50 * Controls.uiScaleFactor.y; 
		m_onText    = new UITextObject( onTextPosition, onText, TextStyle.BLACK, false, 0 ); 
		 
		Rect offTextPosition  = position; 
		offTextPosition.x += position.width * 0.5f; 
		offTextPosition.width = position.width * 0.4f; 
		offTextPosition.y       -=     50 * Controls.uiScaleFactor.y; 
		m_offText  = new UITextObject( offTextPosition, offText, TextStyle.BLACK, false, 0 ); 
	}
	
	 bool SliderSelected( Vector2 position) 
	    {  
	    		        // Bounds are inclusive on all four edges, in the same screen coordinates
	    		        // as m_position.
	    		        if (   position.x >= m_position.x 
	    		            && position.x <= m_position.x + m_position.width 
	    		            && position.y >= m_position.y 
	    		            && position.y <= m_position.y + m_position.height) 
	    		        { 
	    		            return true; 
	    		        } 
	    		
	    		        return false; 
	    }
	
	 public override void Update (UIInputData inputData, bool scrolling) 
	    { 
	    		        if (m_enabled) 
	    		        { 		            	 
	    		        	if( scrolling == false ) 
	    		        	{		        		  
	    		        		// Selection is re-tested on every touching frame, so dragging
	    		        		// outside the area drops it.
	    		        		if       ( inputData.m_touching  ) m_sliderSelected = this.SliderSelected(inputData.m_position); 
				                if ( inputData.m_released  ) m_sliderSelected = false;  
	    		        	 
		        				bool updateSound = false; 
				                float    scale;         
				                if(m_sliderSelected && inputData.m_touching == true ) 
								{ 
									// Fraction of the width under the pointer. At 0.7 the state
									// becomes off, and below 0.5 it becomes on.
									scale = (inputData.m_position.x - m_position.x)/m_position.width;  
									if(scale >= 0.5f) 
									{ 
										// The sound is flagged only when the state actually flips,
										// not on every frame the thumb is held.
										updateSound = m_on; 		
										m_on = false; 
									} 
									else 
									{ 
										updateSound = !m_on; 										 
										m_on = true; 									
									} 
								} 
															
								if(updateSound) 
								{ 
									AudioManager.StopSoundEffect(1); 
									AudioManager.Play(AudioTag.SOUNDFX, 1, 1.0f, 1.0f, false);					 
								} 
							} 

				            float value = m_slider.GetValue(); 
	    		            // Moves 20% of the remaining distance each call, so 75 goes to 65,
	    		            // then 57, then 50.6, approaching 25 without a fixed end frame.
	    		            value       = Mathf.Lerp( value, m_on ? 25.0f : 75.0f, 0.2f ); 
	    				
	    		            m_slider.SetValue( value ); 
				        }  
					}
		
	 public override void Draw () 
	    { 
	    		        if ( m_enabled ) 
	    		        { 
	    		            m_slider.Draw(); 
	    		            m_onText.Draw(); 
	    		            m_offText.Draw();  
	    		        } 
	    }
	 
	 public override void Move(Vector2 offset) 
	    { 
	    		        m_position.x += offset.x; 
	    		        m_position.y += offset.y; 
	    		        m_slider.Move( offset ); 
	    		        m_onText.Move( offset ); 
	    		        m_offText.Move( offset );
	    }
	 /// <summary>
	 /// Returns the logical state, not the animated slider value.
	 /// </summary>
	 public virtual bool GetValue () { return m_on; }

}

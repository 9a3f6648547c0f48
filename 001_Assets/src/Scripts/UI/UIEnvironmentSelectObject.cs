/*
 * Shows one environment at a time as a tappable image, with its name above it, back and forward
 * arrows on either side, and a lock overlay plus an unlock message when that environment is
 * locked. The constructor builds every environment's button, name and message up front and places
 * each one relative to the given rect. Draw renders only the entry at m_currentEnvironmentIndex.
 * Update reads touch input to set hover highlights and, on release, moves the index by one step.
 * Move shifts every part so the hidden entries stay aligned with the visible one, and callers read
 * the choice back through GetEnvironmentIndex.
 */
using UnityEngine; 
 
 [System.Serializable]
public class UIEnvironmentSelectObject : UIObject { 
		 
		    public UIButtonObject      m_backButton; 
		    public UIButtonObject      m_forwardButton; 
		 
			public UIButtonObject[]    m_environments; //set them all up as normal, just hide them all except one  
			public UITextureObject[]   m_environmentsNamesTexture; 
			public UITextureObject[]   m_environmentsUnlockMessage; 
			public UITextureObject     m_lockedTexture; 
		 
			public int                 m_numEnvironments; 
		 
		    /// <summary>
		    /// Index into the three per-environment arrays, kept within 0..m_numEnvironments-1 by
		    /// the constructor, SetEnvironmentIndex and the bounds and wrap checks in Update.
		    /// </summary>
		    public int                 m_currentEnvironmentIndex; 
			 
		    /// <summary>
		    /// While true, Update plays the arrows' shrink animation instead of the shake; it is
		    /// set through SetTransitioningOut.
		    /// </summary>
		    public bool                m_transitioningOut; 
			 
		    public UIEnvironmentSelectObject( Rect position, 
				                              int defaultEnvironmentIndex, 
											  Texture2D[] environmentTextures, 
                                              Texture2D[] environmentNameTextures, 
				                              Texture2D[] environmentUnlockMessageTextures, 
				                              Texture2D lockedTexture, 
		                                      Texture2D backButtonTexture, 
		                                      Texture2D forwardButtonTexture ) 
		    { 
		   	 
		        m_position = position; 
				// The count comes from environmentTextures alone, so the name and unlock-message
				// arrays must hold at least this many entries for the loop below.
				m_numEnvironments = environmentTextures.Length; 
				m_transitioningOut = false; 
				 
				// An out-of-range default falls back to the first environment.
				if( defaultEnvironmentIndex >= 0 && defaultEnvironmentIndex < m_numEnvironments ) 
				    m_currentEnvironmentIndex = defaultEnvironmentIndex; 
				else 
					m_currentEnvironmentIndex = 0;  
				 
				//initialize all buttons based on number of environments.   
		                                   
				Rect backButtonPosition = Controls.CreateRect(0, 0, backButtonTexture); //make based off dimensions  
		        // Offsets are reference pixels multiplied by the UI scale: the back arrow sits at
		        // the left edge and the forward arrow 450 across, both 67 down.
		        backButtonPosition.x = position.x + Controls.uiScaleFactor.x * 0;  
		        backButtonPosition.y = position.y + (Controls.uiScaleFactor.y * 67);  
		        m_backButton = new UIButtonObject( backButtonPosition, backButtonPosition, 0.0f, string.Empty, TextStyle.WHITE, backButtonTexture, 12.0f, 0.385f, new Vector2(0.1f, 0.1f) );  
				
				Rect forwardButtonPosition = Controls.CreateRect(0, 0, forwardButtonTexture); //make based off dimensions  
		        forwardButtonPosition.x = position.x + (Controls.uiScaleFactor.x * 450);       
		        forwardButtonPosition.y = position.y + (Controls.uiScaleFactor.y * 67);  
		         
		        m_forwardButton = new UIButtonObject( forwardButtonPosition, forwardButtonPosition, 0.0f, string.Empty, TextStyle.WHITE, forwardButtonTexture, 12.0f, 0.385f, new Vector2(0.1f, 0.1f) );  
				 
		        m_environments = new UIButtonObject[ m_numEnvironments ]; 
				m_environmentsNamesTexture = new UITextureObject[ m_numEnvironments ];  
				m_environmentsUnlockMessage = new UITextureObject[ m_numEnvironments ];  
				 
				for( int i = 0; i < m_numEnvironments; ++i ) 
				{ 
					// Every environment image sits at the same spot, 74 scaled units in from the
					// left, because only one is drawn at a time.
					Rect envPosition = Controls.CreateRect(0, 0, environmentTextures[i]); //make based off dimensions 
			        envPosition.x = position.x + (Controls.uiScaleFactor.x * 74);       
			        envPosition.y = position.y + (Controls.uiScaleFactor.y * 0); 
					 
					m_environments[i] = new UIButtonObject( envPosition, envPosition, 0.0f, string.Empty, TextStyle.WHITE, environmentTextures[i], 0.0f, 0.0f, new Vector2(1.0f, 1.0f) ); 
					 
					Rect environmentNamePosition = Controls.CreateRect(0, 0, environmentNameTextures[i]); 
					// Centres the name over the image: with the image at x 74 and width 300 and a
					// name 100 wide, x = 74 + 150 - 50 = 174. The name sits 40 scaled units above
					// the image.
					environmentNamePosition.x = m_environments[i].m_position.x + (0.5f * m_environments[i].m_position.width - (0.5f * environmentNamePosition.width));                     
					environmentNamePosition.y = m_environments[i].m_position.y - (40 * Controls.uiScaleFactor.y); 
					 
					m_environmentsNamesTexture[i] = new UITextureObject( environmentNamePosition, environmentNameTextures[i] ); 
					 
					environmentNamePosition = Controls.CreateRect(0, 0, environmentUnlockMessageTextures[i]); 
					environmentNamePosition.x = m_environments[i].m_position.x + (0.5f * m_environments[i].m_position.width - (0.5f * environmentNamePosition.width));                     
					// The unlock message uses the same centring but sits 170 scaled units below
					// the image's top.
					environmentNamePosition.y = m_environments[i].m_position.y + (170 * Controls.uiScaleFactor.y); 
					 
					m_environmentsUnlockMessage[i] = new UITextureObject( environmentNamePosition, environmentUnlockMessageTextures[i] ); 
					 
				} 
				 
				Rect lockedTexturePosition = Controls.CreateRect(0, 0, lockedTexture); 
				// The lock overlay is centred on the whole control's width and placed 36 scaled
				// units down.
				lockedTexturePosition.x = position.x + (position.width * 0.5f) - (lockedTexturePosition.width  * 0.5f); 
				lockedTexturePosition.y = position.y + (Controls.uiScaleFactor.y * 36); 
				 
				m_lockedTexture = new UITextureObject( lockedTexturePosition, lockedTexture ); 
		    } 
				
				
				
		 public override void Update (UIInputData inputData, bool scrolling) 
		    { 
		        if ( m_enabled) 
		        {       
		            m_backButton.Update( inputData, scrolling); 
		            m_forwardButton.Update( inputData, scrolling); 
					 
					// Both arrows update every enabled frame and play either the shrink or the
					// shake animation, depending on m_transitioningOut.
					if( m_transitioningOut ) 
					{ 
						m_backButton.PerformShrinkAnimation(); 
						m_forwardButton.PerformShrinkAnimation(); 
					}	 
					else 
					{ 
						m_backButton.PerformShakeAnimation(); 
						m_forwardButton.PerformShakeAnimation(); 
					} 
					 
					//enviroment arrows & button hightlights  
					 
					if( inputData.m_touching || inputData.m_released ) 
					{ 
						//check if the environment itself is pressed 
						bool hover = false; 
						for( int i = 0; i < m_numEnvironments; ++i ) 
						{ 
							// Only the currently shown environment is tested. Its highlight stays
							// true only while the touch is held, so it clears on the release
							// frame.
							if( m_environments[m_currentEnvironmentIndex].GetHoverOver(inputData.m_position) )  
							{   
								m_environments[m_currentEnvironmentIndex].m_hoveredOver = !inputData.m_released; 
								hover = true;  
							} 
							else 
								m_environments[m_currentEnvironmentIndex].m_hoveredOver = false;  
						} 
						 
						// A hit on the environment takes priority and removes the arrows'
						// highlight. Otherwise each arrow is highlighted only while a touch is
						// held inside it.
						if( !hover ) 
						{ 
							m_forwardButton.m_hoveredOver = m_forwardButton.GetHoverOver( inputData.m_position ) && !inputData.m_released;  
							m_backButton.m_hoveredOver = m_backButton.GetHoverOver( inputData.m_position ) && !inputData.m_released;  
						} 
						else 
						{ 
							m_forwardButton.m_hoveredOver = false; 
							m_backButton.m_hoveredOver = false; 
						} 
					} 
					 
					// A release that happens while scrolling is true is ignored, so a drag does
					// not change the selection.
					if( inputData.m_released && !scrolling ) 
					{ 
						// transitionCamera guards the three checks below, so one release moves the
						// index by at most one step. The checks run in the order environment,
						// back, forward.
						bool transitionCamera = false;  
						if( m_environments[m_currentEnvironmentIndex].GetHoverOver(inputData.m_position) && !transitionCamera ) 
						{   
								m_currentEnvironmentIndex++; 
								 
								// Tapping the image advances and wraps: with 3 environments, index
								// 2 becomes 3, and then 3 % 3 = 0.
								m_currentEnvironmentIndex %= m_numEnvironments;  
		                    
				                transitionCamera = true;  
								 
								// Sound effect 3 is stopped before it is played again, so each
								// step starts it afresh.
								AudioManager.StopSoundEffect(3); 
								AudioManager.Play(AudioTag.SOUNDFX, 3, 1.0f, 1.0f, false);					 
						} 
						 
						//back 
						if( m_currentEnvironmentIndex > 0 && m_backButton.GetHoverOver(inputData.m_position) && !transitionCamera ) 
						{ 
							// The back arrow acts only above index 0, which matches Draw hiding it
							// there.
							m_currentEnvironmentIndex--;  
							 
							transitionCamera = true; 
							 
							AudioManager.StopSoundEffect(3); 
							AudioManager.Play(AudioTag.SOUNDFX, 3, 1.0f, 1.0f, false);					 
						}  
						//forward    
						if( m_currentEnvironmentIndex < m_numEnvironments - 1 && !transitionCamera )  
						{  
							if( m_forwardButton.GetHoverOver(inputData.m_position) ) 
							{ 
								m_currentEnvironmentIndex++;   
		                    
				                transitionCamera = true; 

								AudioManager.StopSoundEffect(3); 
								AudioManager.Play(AudioTag.SOUNDFX, 3, 1.0f, 1.0f, false);					 
							} 
						} 
					} 
		        }           
		    }
		 
		 /// <summary>
		 /// Shifts every environment, name and message, not just the one shown, so switching the
		 /// index after a move still lands in place.
		 /// </summary>
		 public override void Move (Vector2 offset) 
		    { 
		        m_forwardButton.Move( offset);
		        m_backButton.Move( offset);
		        
		        for( int i = 0; i < m_numEnvironments; ++i)  
		        { 
		            m_environments[i].Move( offset); 
		            m_environmentsNamesTexture[i].Move( offset); 
		            m_environmentsUnlockMessage[i].Move( offset); 
		        } 
		        m_lockedTexture.Move( offset); 
		    }
		 
		 public override void Draw () 
		    { 
		        if ( m_enabled) 
		        {   
		           // Guards the array reads when no environments were given.
		           if( m_numEnvironments > 0 ) 
		           { 
		               m_environments[m_currentEnvironmentIndex].Draw();  
				       m_environmentsNamesTexture[m_currentEnvironmentIndex].Draw(); 
					    
					   // A locked environment is still shown and can still be stepped past in
					   // Update. Only the overlay and its message are added on top.
					   if( !GetEnvironmentUnlocked(m_currentEnvironmentIndex) ) 
					   { 
						   m_lockedTexture.Draw(); 
						   m_environmentsUnlockMessage[m_currentEnvironmentIndex].Draw(); 
					   } 
		           }	 
		           
		           if ( m_currentEnvironmentIndex > 0)  
		           {  
		            m_backButton.Draw(); 
		           }
		           if ( m_currentEnvironmentIndex < m_numEnvironments - 1)  
		           {  
		            m_forwardButton.Draw();
		           }
		        }
		    }
		 
		 public virtual void SetTransitioningOut (bool flag) 
		    { 
		        //Disable things so that they animate out 
		        m_transitioningOut = flag;     
		        // Passes the flag on so that both arrows animate out together with this control.
		        m_backButton.SetTransitioningOut(flag); 
		        m_forwardButton.SetTransitioningOut(flag); 
		    }
		 
		 public virtual int GetEnvironmentIndex () { return m_currentEnvironmentIndex; }
		 public virtual void SetEnvironmentIndex (int index) 
		    { 
		        // Out-of-range indices are ignored, leaving the selection as it was.
		        if( index >= 0 && index < m_numEnvironments ) 
		        { 
		            m_currentEnvironmentIndex = index; 
		        } 
		    }
		 
		 public virtual bool GetEnvironmentUnlocked (int index) 
		    { 
				
				// Only index 1 is gated, by ProfileManager item 0. Every other index counts as
				// unlocked.
				if( index == 1 ) 
				{ 
					return ProfileManager.IsItemUnlocked( 0 ); 
				} 
				
				return true; 
		    }

}

using UnityEngine;
using System;

[Serializable]
public class UIButtonObject : UIObject {
	public static Material s_additiveMaterial;	///< Material used for the highlight
	public static Material s_outlineMaterial;	///< Material used for the outline
	public static Texture2D s_highlightTexture;	///< Highlight texture

	public Rect m_hotSpot;			///< Button bounds
	public float m_hotSpotRotation;
	public int m_transitionState;	///< Button state
	public UITextObject m_textObject;
	
	public float m_transitionSpeed;	///< How quickly the button transitions between states
	public float m_transitionTime;	///< Current time
	public float m_transitionDelayTimer;	///< Delay timer
	
	public Vector2 m_scale;			///< Button scale
	public UITextureObject m_textureObject; ///< Button texture
	public UITextureObject m_highlightTextureObject;
	
	private bool m_transitioning;	///< Is still transitioning
	public bool m_hoveredOver;		///< Is the input over the button
	private bool m_transitioningOut;///< Is the button transitioning out
	
	public bool m_bPulse;			///< Is the button currently pulsing
	public float m_fPulseTimer;		///< Timer for pulse animation
	public float m_fPulseDuration;	///< Duration of pulse
	public Vector2 m_vPulseScale;	///< Scale factor when pulsing
	public float m_fPulseSize;		///< Size of pulse animation
	public bool m_inputAllowed;		///< Can the button take input?
	public static class TransitionState { public const int IDLE = 0; }	///< m_transitionState: 0 out, 4 fully in
	
	public UIButtonObject() : base() {
		m_enabled = false;
		m_position = new Rect(0,0,0,0);
	}
	
	public UIButtonObject(Rect position, Rect hotspot, float hotSpotRoation, 
	string text, TextStyle textStyle, Texture2D normalTexture, 
	float speed, float delayTimer, Vector2 scale) {
		m_textureObject = new UITextureObject(position, normalTexture);
		m_textureObject.m_rotation = hotSpotRoation;
		m_textObject = new UITextObject(position, text, textStyle, false, 0);
		
		m_position = Controls.ConvertRectToScreenResolution(position);
		m_hotSpot = Controls.ConvertRectToScreenResolution(hotspot);
		m_hotSpotRotation = hotSpotRoation;
		
		//Add highlight
		Rect hightLightPos = new Rect();
		hightLightPos.x = hotspot.x+hotspot.width/2-s_highlightTexture.width/2;
		hightLightPos.y = hotspot.y+hotspot.height/2-s_highlightTexture.height/2;
		hightLightPos.width = s_highlightTexture.width;
		hightLightPos.height = s_highlightTexture.height;
		
		m_highlightTextureObject = new UITextureObject(hightLightPos, s_highlightTexture);
		
		
		m_transitionSpeed = speed;
		m_transitionDelayTimer = delayTimer;
		
		m_scale = scale;
		m_transitionState = 0;
		m_transitionTime = 0;
		m_transitioning = false;
		m_hoveredOver = false;

		m_bPulse = false;
		m_fPulseTimer = 0;
		m_fPulseDuration = 1;
		m_vPulseScale = new Vector2(1,1);

		SetAllowInput(true);

		SetTransitioningOut(false);
	}
	
	public static Vector2 s_startScale = new Vector2(.01f, .01f);
	public static Vector2 s_endScale = new Vector2(1.3f, 0.8f);
	
	public static Vector2 s_shakeScaleLarger = new Vector2(.8f, 1.3f);
	public static Vector2 s_shakeScaleSmaller = new Vector2(1f, 1f);

	/*!	\brief Change the width
		\param width New width
		*/
	public virtual void SetWidth(float width) {
		m_position.width = width;
		m_textureObject.m_position.width = width;
		m_textObject.m_position.width = width;
	}
	/*!	\brief Change the height
		\param width New height
		*/
	public virtual void SetHeight(float height){
		m_position.height = height;
		m_textureObject.m_position.height = height;
		m_textObject.m_position.height = height;
	}
	/*!	\brief Change the scale
		\param width New scale
		*/
	public virtual void SetScale(Vector2 scale) {
		m_scale = scale;
	}
	/*!	\brief Change whether the button accepts input
		\param width True to accept input
		*/
	public virtual void SetAllowInput(bool flag) {
		m_inputAllowed = flag;
	}
	/*!	\brief Reset the delay and scale of the button and set it back to hidden state
		\param delayTimer Effect delay time
		\param scale Effect scale
		*/
	public virtual void ResetAnimationSettings(float delayTimer, Vector2 scale) {
		m_transitionDelayTimer = delayTimer;
		m_scale = scale;
		m_transitionState = 0;
		m_transitionTime = 0;
		m_transitioning = false;
	}
	/*!	\return True if animation complete
		*/
	public virtual bool GetAnimationComplete() {
		return (m_transitionState == 4 || m_transitionState == 0) && !m_transitioning;
	}
	/*!	\return Graph coordinates of button center
		*/
	public virtual Vector2 GetCenter() {
		return new Vector2(m_position.x + (m_position.width / 2), m_position.y + (m_position.height / 2));
	}
	/*!	\param position Input position
		* \return True if the input position is over the button (and its not transitioning)
		*/
	public virtual bool GetHoverOver(Vector3 position) {
		return !m_transitioning && Controls.PointInsidePosition(position, m_hotSpot) ? true : false;
	}
	/*!	\param position Mark button as transitioning out to be removed or not.
		*/
	public virtual void SetTransitioningOut(bool isTransitioningOut) {
		m_transitioningOut = isTransitioningOut;
		if (isTransitioningOut) {
			m_transitionDelayTimer = 0;
		}
	}
	// Called once per frame
	public override void Update(UIInputData inputData, bool scrolling) {
		m_transitionDelayTimer -= Time.deltaTime;
		if ( m_transitionDelayTimer <= 0 && m_transitioning) {
			m_transitionTime += m_transitionSpeed * Time.deltaTime;
			if (m_transitionTime >= 1) {
				//Reached next state
				m_transitionTime = 0;
				if (m_transitioningOut == true) {
					//In the case of transitioning out, we need to remove the button
					m_transitionState--;
					if (m_transitionState < 1) {
						//Transitioned out
						m_transitionState = 0;
						SetEnabled(false);
						m_transitioningOut = false;
						m_transitioning = false;
					}
				} else {
					//Else, we are in animating in
					m_transitionState++;
					if(m_transitionState == 1 && m_enabled == true) {
						AudioManager.StopSoundEffect((int)SNDID.SND_FX_BUTTON_PRESS);
						AudioManager.Play(AudioTag.SOUNDFX, (int)SNDID.SND_FX_BUTTON_PRESS, 1.0f, 0.2f, false);
					}
					if (m_transitionState > 3) {
						//Reached the end
						m_transitionState = 4;
						m_transitioning = false;
					}
				}
			}
		}
		//Perform pulsing
		if(m_bPulse && GetAnimationComplete()) {
			m_fPulseTimer += Time.deltaTime;

			if(m_fPulseTimer >= m_fPulseDuration/2) {
				m_vPulseScale.x = 1+(((1)-((1*(m_fPulseTimer))-m_fPulseDuration/2)/(m_fPulseDuration/2))*m_fPulseSize);
				m_vPulseScale.y = 1+(((1)-((1*(m_fPulseTimer))-m_fPulseDuration/2)/(m_fPulseDuration/2))*m_fPulseSize);
			} else {
				m_vPulseScale.x = 1+((m_fPulseTimer/(m_fPulseDuration/2))*m_fPulseSize);
				m_vPulseScale.y = 1+((m_fPulseTimer/(m_fPulseDuration/2))*m_fPulseSize);
			}

			if(m_fPulseTimer >= m_fPulseDuration) {
				m_fPulseTimer -= m_fPulseDuration;
			}
		}
	}
	/*!	\param destination Where to slide to
		*/
	public virtual void PerformSlideAnimation(Vector2 destination) {
		Vector2 offsetAmount;
		float transitionAmount = 0.9f * m_transitionTime;
		//Animate the position offset
		offsetAmount = new Vector2((destination.x - m_position.x)*transitionAmount, (destination.y - m_position.y)*transitionAmount);
		if (Mathf.Abs(m_position.x - destination.x) >= .0001f || Mathf.Abs(m_position.y - destination.y) >= .0001f) {
			m_transitioning = true;
			Move(offsetAmount);
		} else {
			m_position.x = destination.x;
			m_position.y = destination.y;
		}
	}
	
	public virtual void PerformShakeAnimation() {
		if (m_transitionState == 0) {
			m_transitioning = true;
			m_scale = s_startScale + (s_shakeScaleLarger - s_startScale)*m_transitionTime;
		} else if (m_transitionState == 1) {
			m_scale = s_shakeScaleLarger + (s_shakeScaleSmaller - s_shakeScaleLarger)*m_transitionTime;
		} else if (m_transitionState == 2) {
			m_scale = s_shakeScaleSmaller + (s_shakeScaleLarger - s_shakeScaleSmaller)*m_transitionTime;
		} else if (m_transitionState == 3) {
			m_scale = s_shakeScaleLarger + (s_endScale - s_shakeScaleLarger)*m_transitionTime;
		} else if (m_transitionState == 4 && m_transitioning == true) {
			m_scale = s_endScale;
			m_transitioning = false;
		}
	}
	
	public virtual void PerformShrinkAnimation() {
		if (m_transitionState == 4) {
			m_transitioning = true;
			m_scale = s_endScale + (s_startScale - s_endScale)*m_transitionTime;
		} else {
			m_scale = s_startScale;
			if (m_transitionState == 0) {
				m_transitioning = false;
			}
		}
	}
	
	public virtual void GoToFullSize() {
		m_transitionDelayTimer = 0;
		m_transitionState = 4;
		m_scale = s_endScale;
		m_transitioning = false;
	}
	
	public static void SetShakeAnimationScales(Vector2 startScale, Vector2 endScale, Vector2 shakeScaleLarger, Vector2 shakeScaleSmaller) {
		s_startScale = startScale;
		s_endScale = endScale;
		s_shakeScaleLarger = shakeScaleLarger;
		s_shakeScaleSmaller = shakeScaleSmaller;
	}
	
	public override void Move(Vector2 offset) {
		//Move the button
		m_position.x += offset.x;
		m_position.y += offset.y;
		m_hotSpot.x += offset.x;
		m_hotSpot.y += offset.y;
		
		//Move texture
		m_textureObject.Move(offset);	
		m_highlightTextureObject.Move(offset);
		m_textObject.Move(offset);		
	}
	/*!	Draws the button with the graphical text
		*/
	public override void Draw() {
		//Check it the button is hidden
		bool drawTexture = m_transitionDelayTimer<=0;
		
		// Hide if off screen
		if(m_position.x + m_position.width < 0 || m_position.y + m_position.height < 0
			|| m_position.x > Screen.width || m_position.y > Screen.height) {
			drawTexture = false;
		}
		
		// Draw if needed
		if(m_enabled && drawTexture) {
			Matrix4x4 oldMatrix = GUI.matrix;
			Vector2 texturePosition = new Vector2();
			Rect highSpotPos = new Rect();
			Vector2 tempScale;
				
			if (m_bPulse) {
				tempScale.x = m_vPulseScale.x * m_scale.x;
				tempScale.y = m_vPulseScale.y * m_scale.y;
			} else {
				tempScale.x = m_scale.x;
				tempScale.y = m_scale.y;
			}

			if(tempScale.magnitude < 0.1f) {
				return;
			}

			highSpotPos.x = m_hotSpot.x+m_hotSpot.width/2-s_highlightTexture.width/2;
			highSpotPos.y = m_hotSpot.y+m_hotSpot.height/2-s_highlightTexture.height/2;
			highSpotPos.width = s_highlightTexture.width;
			highSpotPos.height = s_highlightTexture.height;
			
			
			texturePosition.x = m_position.x + m_position.width/2;
			texturePosition.y = m_position.y + m_position.height/2;
			
			GUIUtility.ScaleAroundPivot(tempScale, texturePosition);
						
			if (Event.current.type.Equals(EventType.Repaint) == true) {	
				//Draw texture
				m_textureObject.Draw();
				
				texturePosition.x = m_hotSpot.x + m_hotSpot.width/2;
				texturePosition.y = m_hotSpot.y + m_hotSpot.height/2;
				
				GUIUtility.RotateAroundPivot(m_hotSpotRotation, texturePosition);
				//Draw the text
				if (m_hoveredOver == true) {
					if (s_highlightTexture != null) {
						m_highlightTextureObject.Draw(s_additiveMaterial);
					}
				}
				m_textObject.Draw();
			}
			
			GUI.matrix = oldMatrix;
		}
	}
	
	
	public virtual void DrawTextureOutline(Color outlineColor) {
		
		Matrix4x4 oldMatrix = GUI.matrix;
		Vector2 texturePosition = new Vector2();
		Rect highSpotPos = new Rect();
		Vector2 tempScale;
	
	
		if (m_bPulse) {
			tempScale.x = m_vPulseScale.x * m_scale.x;
			tempScale.y = m_vPulseScale.y * m_scale.y;
		} else {
			tempScale.x = m_scale.x;
			tempScale.y = m_scale.y;
		}
		
			
		texturePosition.x = m_position.x + m_position.width/2;
		texturePosition.y = m_position.y + m_position.height/2;
		
		GUIUtility.ScaleAroundPivot(tempScale, texturePosition);
		
				
		texturePosition.x = m_hotSpot.x + m_hotSpot.width/2;
		texturePosition.y = m_hotSpot.y + m_hotSpot.height/2;
			
		GUIUtility.RotateAroundPivot(m_hotSpotRotation, texturePosition);
				
		if( Event.current.type.Equals(EventType.Repaint) == true)
		{						
			s_outlineMaterial.SetColor("_Color", outlineColor); 
			
			m_textureObject.Draw(s_outlineMaterial);
			
			if(m_hoveredOver == true  && s_highlightTexture != null ) {
				m_highlightTextureObject.Draw(s_additiveMaterial);
			}
			
			m_textObject.Draw();
		}
		GUI.matrix = oldMatrix;
	}
	/*!	\param inputPosition Input position
		*	Checks if the input is over the button, and if its clicked
		*/
	public virtual bool Check(Vector3 inputPosition, bool clicked) {
		bool val = false;
		
		if (m_enabled == true && m_inputAllowed == true) {
			m_hoveredOver = GetHoverOver(inputPosition);
			if (m_transitioning == false && m_hoveredOver == true ) {
				
				if(clicked == true) {
					//play the button pressed sound discretely
					AudioManager.StopSoundEffect((int)SNDID.SND_FX_MENU_BUTTON_PRESS);
					AudioManager.Play(AudioTag.SOUNDFX, (int)SNDID.SND_FX_MENU_BUTTON_PRESS, 1.0f, 1.0f, false);
					m_hoveredOver = false;
					val = true;
				}
			}
		}
		
		return val;
	}
	/*!	\brief Change button text
		\param text Button text
		*/
	public virtual void SetText(string text) {
		m_textObject.SetText(text);
	}
}

// Other names callers give the transitioned-out m_transitionState.
public static class ButtonTransitionState { public const int OFF_SCREEN = 0; }
public enum ETransitionStates { DONE = 0 }

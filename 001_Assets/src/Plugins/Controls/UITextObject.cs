using UnityEngine;

[System.Serializable]
public class UITextObject : UIObject
{
	public string      m_text;
	public TextStyle   m_style;
	public TextAnchor  m_anchor;
	public bool        m_isEditable;

	public bool        m_isEmailField;
	public bool        m_openKeyboardTypeEmail;
	
	[System.NonSerialized]
	static TouchScreenKeyboard s_sharedKeyboard;
	
	// it initializes itself in its first Constructor ... but that is fine,
	//  as each UITextObject is created the array retains its props :) rather universal
	
	// This is an array, but instead in each of the UITextObjects, it keeps a shared copy of the text across them.
	[System.NonSerialized]
	static string [] s_keyboardText = null;
	
	// Any class can click on a keyboard, and then will be checked for the keyboardInUse matching this
	// If to open the Keyboard, then mark s_keyboardText[] to the member text as the default
	// Otherwise, unclick it
	[System.NonSerialized]
	static bool [] s_keyboardFieldClicked = null;
	[System.NonSerialized]
	static bool [] s_keyboardIsEmail = null;
	
	// Which keyboard this instance is using
	int m_keyboardInUse;
	[System.NonSerialized]
	static int s_currentLiveKeyboard = -1;
	
	[System.NonSerialized]
	static int maxTextFields = 16;
	
	public Vector2     m_scale;
	public float       m_rotation;
	public int         m_maxCharacters;
	
	[System.NonSerialized]
	public static float KH_t;
	[System.NonSerialized]
	public static int KH_target;
	[System.NonSerialized]
	public static int KH_height;
	[System.NonSerialized]
	public static int KH_d = 1;
	
	[System.NonSerialized]
	public static bool deferred_needs;
	[System.NonSerialized]
	public static int deferred_frames;
	[System.NonSerialized]
	public static int deferred_id;
	[System.NonSerialized]
	public static bool deferred_isEmail;
	
	//***********************************
	//***     INITIALISATION          ***
	//***********************************
	
	public UITextObject()
	{
		m_enabled      = false;
		m_position     = new Rect( 0,0,0,0 );
		m_isEditable   = false;
	}
	
	
	[System.NonSerialized]
	public static string deferred_text = string.Empty;
	
	public UITextObject( Rect position, string text, TextStyle style, bool editable = false, int keyboardInUse = 0 )
	{
		m_position   = Controls.ConvertRectToScreenResolution(position);
		
		// if null, set it up
		if (s_keyboardText == null)
		{
			s_sharedKeyboard = null;
			
			s_keyboardText = new string [ maxTextFields ];
			s_keyboardFieldClicked = new bool [ maxTextFields ];
			s_keyboardIsEmail = new bool [ maxTextFields ];

			for (int i = 0; i < maxTextFields; i ++)
			{	
				s_keyboardText [ i ] = string.Empty;
				s_keyboardFieldClicked [ i ] = false;
				s_keyboardIsEmail[ i ] = false;
			}
		}
		
		m_style      = style;
		m_isEditable = editable;

		m_keyboardInUse = keyboardInUse % maxTextFields;

		m_scale      = new Vector2( 1.0f, 1.0f );
		m_rotation   = 0;
		m_maxCharacters = 80;
		
		m_isEmailField = false;
		
		if( m_isEditable )
			m_anchor   = TextAnchor.MiddleLeft;
		else
			m_anchor   = TextAnchor.MiddleCenter;
		
		SetText( text );
		
	}
	
	public virtual void SetEditable( bool editable )
	{
		m_isEditable = editable;
		
		if( m_isEditable )
			m_anchor   = TextAnchor.MiddleLeft;
		else
			m_anchor   = TextAnchor.MiddleCenter;
	}
	
	public virtual void SetStyle( TextStyle style )
	{
		m_style = style;
	}

	public virtual void SetPropertyEmailText( bool flag)
	{
		m_isEmailField = flag;
	}
	
	public virtual Vector2 GetCentre()
	{
		Vector2 centre = new Vector2( m_position.x, m_position.y );
		
		if( m_anchor == TextAnchor.LowerCenter   ||
		    m_anchor == TextAnchor.MiddleCenter  ||
		    m_anchor == TextAnchor.UpperCenter)
			centre.x = m_position.x + m_position.width*0.5f;
		else if( m_anchor == TextAnchor.LowerRight   ||
		         m_anchor == TextAnchor.MiddleRight  ||
		         m_anchor == TextAnchor.UpperRight)
			centre.x = m_position.x + m_position.width;
		
		if( m_anchor == TextAnchor.MiddleLeft   ||
		    m_anchor == TextAnchor.MiddleCenter  ||
		    m_anchor == TextAnchor.MiddleRight)
			centre.y = m_position.y + m_position.height*0.5f;
		else if( m_anchor == TextAnchor.LowerLeft   ||
		         m_anchor == TextAnchor.LowerCenter  ||
		         m_anchor == TextAnchor.LowerRight)
			centre.y = m_position.y + m_position.height;
		
		return centre;
	}
	
	public override void Draw()
	{		
		if( m_enabled )
		{
			// Keep a copy of the original matrix, as we're going to apply special translate/scales to it to draw it different to normal
			Matrix4x4 storeOldMatrix = GUI.matrix;
			Vector2 scalePivot = GetCentre();
			
			Rect resultPos = m_position;
			
			// Apply the scaling and rotation to each of the objects to draw
			GUIUtility.ScaleAroundPivot( m_scale, scalePivot );
			GUIUtility.RotateAroundPivot( m_rotation, scalePivot );
			
			Controls.guiStyle_BlackText.alignment 		= m_anchor;
			Controls.guiStyle_BlueText.alignment  		= m_anchor;
			Controls.guiStyle_SmallBlueText.alignment	= m_anchor;
			Controls.guiStyle_WhiteText.alignment 		= m_anchor;
			Controls.guiStyle_BlackTextField.alignment 	= m_anchor;
			Controls.guiStyle_WhiteTextField.alignment 	= m_anchor;
			Controls.guiStyle_SmallWhiteText.alignment 	= m_anchor;
			Controls.guiStyle_SmallBlackText.alignment 	= m_anchor;

			Controls.guiStyle_BlackText.wordWrap 		= true;
			Controls.guiStyle_BlueText.wordWrap 		= true;
			Controls.guiStyle_SmallBlueText.wordWrap 		= true;
			Controls.guiStyle_WhiteText.wordWrap 		= true;
			Controls.guiStyle_BlackTextField.wordWrap 	= true;
			Controls.guiStyle_WhiteTextField.wordWrap 	= true;
			Controls.guiStyle_SmallWhiteText.wordWrap 	= true;
			Controls.guiStyle_SmallBlackText.wordWrap 	= true;
			
			if( m_isEditable )
			{
				Controls.guiStyle_BlackText.padding.left = Controls.bigFontPadding;
				Controls.guiStyle_BlueText.padding.left  = Controls.bigFontPadding;
				Controls.guiStyle_SmallBlueText.padding.left = Controls.bigFontPadding;
				Controls.guiStyle_WhiteText.padding.left = Controls.bigFontPadding;
				Controls.guiStyle_BlackTextField.padding.left = Controls.bigFontPadding;
				Controls.guiStyle_WhiteTextField.padding.left = Controls.bigFontPadding;
				
				Controls.guiStyle_BlackTextField.padding.right = Controls.bigFontPadding;
				Controls.guiStyle_WhiteTextField.padding.right = Controls.bigFontPadding;
				
				Controls.guiStyle_SmallWhiteText.padding.left = Controls.smallFontPadding;
				Controls.guiStyle_SmallBlackText.padding.left = Controls.smallFontPadding;
				
				Controls.guiStyle_SmallWhiteText.wordWrap = false;
				Controls.guiStyle_SmallBlackText.wordWrap = false;
				
				Controls.guiStyle_BlackText.wordWrap = false;
				Controls.guiStyle_BlueText.wordWrap = false;
				Controls.guiStyle_SmallBlueText.wordWrap = false;
				Controls.guiStyle_WhiteText.wordWrap = false;
				Controls.guiStyle_BlackTextField.wordWrap = false;
				Controls.guiStyle_WhiteTextField.wordWrap = false;
			}
			
			
			if( m_style == TextStyle.DROP_SHADOW )
			{
				resultPos.x += 2;
				resultPos.y += 2;
				if( m_isEditable )
					GUI.Label( resultPos, m_text, Controls.guiStyle_BlackTextField );
				else
					GUI.Label( resultPos, m_text, Controls.guiStyle_BlackText );
			}
			else if( m_style == TextStyle.DROP_SHADOW_SMALL )
			{
				resultPos.x += 1;
				resultPos.y += 1;
				GUI.Label( resultPos, m_text, Controls.guiStyle_SmallBlackText );
			}
			
			if( m_style == TextStyle.DROP_SHADOW )
				GUI.Label( m_position, m_text, Controls.guiStyle_WhiteText );
			else if( m_style == TextStyle.DROP_SHADOW_SMALL )
				GUI.Label( m_position, m_text, Controls.guiStyle_SmallWhiteText  );
			else if( m_style == TextStyle.WHITE )
				if( m_isEditable )
				{
					GUI.Label( resultPos, m_text, Controls.guiStyle_WhiteTextField );
				}
				else
					GUI.Label( m_position, m_text, Controls.guiStyle_WhiteText );
			else if( m_style == TextStyle.BLACK )
				if( m_isEditable )
				{
					GUI.Label( resultPos, m_text, Controls.guiStyle_BlackTextField );
				}
				else
					GUI.Label( m_position, m_text, Controls.guiStyle_BlackText );
			else if( m_style == TextStyle.BLACK_SMALL )
				GUI.Label( m_position, m_text, Controls.guiStyle_SmallBlackText );
			else if( m_style == TextStyle.WHITE_SMALL )
				GUI.Label( m_position, m_text, Controls.guiStyle_SmallWhiteText );
			
			
			if( m_isEditable )
			{
				
				Controls.guiStyle_BlackText.padding.left = 0;
				Controls.guiStyle_WhiteText.padding.left = 0;
				Controls.guiStyle_BlackTextField.padding.left = 0;
				Controls.guiStyle_WhiteTextField.padding.left = 0;
				Controls.guiStyle_SmallWhiteText.padding.left = 0;
				Controls.guiStyle_SmallBlackText.padding.left = 0;
				
				Controls.guiStyle_BlackText.wordWrap = true;
				Controls.guiStyle_WhiteText.wordWrap = true;
				Controls.guiStyle_BlackTextField.wordWrap = true;
				Controls.guiStyle_WhiteTextField.wordWrap = true;
				Controls.guiStyle_SmallWhiteText.wordWrap = true;
				Controls.guiStyle_SmallBlackText.wordWrap = true;
				
				m_text = m_text.Replace( ",", string.Empty );
				m_text = m_text.Replace( "\n", string.Empty );
				m_text = m_text.Replace( "\r", string.Empty );
			}
			
			Controls.guiStyle_BlackText.alignment = TextAnchor.MiddleCenter;
			Controls.guiStyle_WhiteText.alignment = TextAnchor.MiddleCenter;
			Controls.guiStyle_BlackTextField.alignment = TextAnchor.MiddleCenter;
			Controls.guiStyle_WhiteTextField.alignment = TextAnchor.MiddleCenter;
			Controls.guiStyle_SmallWhiteText.alignment = TextAnchor.MiddleCenter;
			Controls.guiStyle_SmallBlackText.alignment = TextAnchor.MiddleCenter;
			
			// Restore the original matrix
			GUI.matrix = storeOldMatrix;
		}
	}
	
	public virtual void SetMaxCharacters( int maxCharacters )
	{
		m_maxCharacters = maxCharacters;
	}
	
	public virtual void SetScale( Vector2 scale )
	{
		m_scale = scale;
	}
	
	public virtual string GetText()
	{
		return m_text;
	}
	
	public virtual Vector2 GetTextSize()
	{
		Vector2 sizeOfText = default(Vector2);
		if( m_style == TextStyle.BLACK || m_style == TextStyle.WHITE ||
		   m_style == TextStyle.DROP_SHADOW )
			sizeOfText = Controls.guiStyle_WhiteText.CalcSize( new GUIContent( m_text ) );
		else if( m_style == TextStyle.BLACK_SMALL || m_style == TextStyle.WHITE_SMALL ||
		        m_style == TextStyle.DROP_SHADOW_SMALL )
			sizeOfText = Controls.guiStyle_SmallWhiteText.CalcSize( new GUIContent( m_text ) );
		
		return sizeOfText;
	}
	
	// this is the text-chopping function that attempts to fit the text within the specified bounds
	public static string BoundTextToLength( string text, int maxLength, TextStyle style)
	{
		float min = 0;
		float max = 0;
		
		bool balancedText = false;
		int slashCounter = 1;
		
		string shortenedText = text;
		
		while (!balancedText)
		{
			if( style == TextStyle.BLACK || style == TextStyle.WHITE ||
			   style == TextStyle.DROP_SHADOW )
				Controls.guiStyle_WhiteText.CalcMinMaxWidth( new GUIContent(shortenedText), out min, out max);
			else if( style == TextStyle.BLACK_SMALL || style == TextStyle.WHITE_SMALL ||
			        style == TextStyle.DROP_SHADOW_SMALL )
				Controls.guiStyle_SmallWhiteText.CalcMinMaxWidth( new GUIContent(shortenedText), out min, out max);
			
			if (max >= maxLength)
			{
                if (shortenedText.Length > slashCounter)
                {
				    shortenedText = shortenedText.Substring(0, shortenedText.Length - slashCounter);

				    // Force trigger the cutting of the string
				    shortenedText += "..";
				    slashCounter = 3;
                }
                else
                    balancedText = true;
			}
			else
				balancedText = true;
		}
		
		// Finally return the shortened text
		return shortenedText;
	}
	
	// Shortens the text to fit within the width of this object before setting it
	public virtual void SetTextWithinBounds(string text)
	{
		float min = 0;
		float max = 0;
		
		bool balancedText = false;
		int slashCounter = 1;
		
		string shortenedText = text;
		
		while (!balancedText)
		{
			if (m_style == TextStyle.BLACK || m_style == TextStyle.WHITE ||
				m_style == TextStyle.DROP_SHADOW)
				Controls.guiStyle_WhiteText.CalcMinMaxWidth(new GUIContent(shortenedText), out min, out max);
			else if (m_style == TextStyle.BLACK_SMALL || m_style == TextStyle.WHITE_SMALL ||
					 m_style == TextStyle.DROP_SHADOW_SMALL)
				Controls.guiStyle_SmallWhiteText.CalcMinMaxWidth(new GUIContent(shortenedText), out min, out max);
			
			if (max >= m_position.width)
			{
                if (shortenedText.Length > slashCounter)
                {
				    shortenedText = shortenedText.Substring(0, shortenedText.Length - slashCounter);
				
				    // Force trigger the cutting of the string
				    shortenedText += "..";
				    slashCounter = 3;
                }
                else
                    balancedText = true;
			}
			else
				balancedText = true;
		}
		
		SetText(shortenedText);
	}
	
	public virtual void SetText( string text )
	{
		// we still need the string to be in this object if required, but otherwise the shared array value takes priority
		m_text = text;
		
		if( m_isEditable )
			s_keyboardText[ m_keyboardInUse ] = text;
	}

	public virtual void SetPosition( Rect position )
	{
		m_position = Controls.ConvertRectToScreenResolution(position);
	}

	public virtual bool GetHoverOver( Vector3 position )
	{
		return ( Controls.PointInsidePosition( position, m_position ) == true );
	}
	
	public static bool GetAnyKeyboardsShown()
	{
		return ( s_sharedKeyboard != null );
	}
	
	public static void HideAllKeyboards()
	{
		if( s_sharedKeyboard != null && s_currentLiveKeyboard >= 0)
		{
			Debug.Log( "HIDING KEYBOARDS, s_keyboardText[i] (" + s_keyboardText[s_currentLiveKeyboard] + ") <- s_keyboard[i].text (" + s_sharedKeyboard.text + ")" );
			
			s_keyboardText[ s_currentLiveKeyboard ] = s_sharedKeyboard.text;
			s_sharedKeyboard.active = false;
		}
		
		s_sharedKeyboard = null;
		s_currentLiveKeyboard = -1;
	}
	
	// To make keyboard animation and everything work together, I need to add the multiplication to the matrix at all times instead of
	//  using the scaled height. Luckily, shifting isnt supposed to interfere with the scaling process.
	
	[System.NonSerialized]
	public static bool hasOriginalGUImatrix = false;
	[System.NonSerialized]
	public static Matrix4x4 originalGUImatrix = new Matrix4x4();
	
	public static void ApplyGUIShift()
	{
		if (!hasOriginalGUImatrix)
		{
			hasOriginalGUImatrix = true;
			originalGUImatrix = GUI.matrix;
		}
		
		ProcessAnimatedHeight();
		
		float shiftUp = UITextObject.GetAnimatedKeyboardHeight();
		
		UnityEngine.Vector3 translatePos = new Vector3(0, shiftUp, 0);
		UnityEngine.Quaternion rotation = Quaternion.identity;
		UnityEngine.Vector3 scale = new Vector3(1, 1, 1);
		
		Matrix4x4 translateMatrix = originalGUImatrix * Matrix4x4.TRS(translatePos, rotation, scale);
		GUI.matrix = translateMatrix;
	}
	
	// Slowly animate the height of the keyboard up and down
	[System.NonSerialized]
	public static float animated_height = 0;
	
	public static float GetAnimatedKeyboardHeight()
	{
		return animated_height;
	}
	
	public static void ProcessAnimatedHeight()
	{
		int targetHeight = 0;
		
		for (int i=0; i<maxTextFields; i++)
		{
			// we want to close/destroy the keyboards here too
			if (s_sharedKeyboard != null && s_currentLiveKeyboard >= 0)
			{
				// Closing the keyboard from this space is done by checking for
				//  done (enter pressed) or active (back pressed) or canceled
				
				if (s_sharedKeyboard.done ||
				    !s_sharedKeyboard.active ||
				    s_sharedKeyboard.wasCanceled)
				{
                    // Because we have a shared keyboard as the editor, the only retained value is the new one :D
					s_keyboardText[ s_currentLiveKeyboard ] = s_sharedKeyboard.text;

					s_sharedKeyboard.active = false;
					s_sharedKeyboard = null;
					s_currentLiveKeyboard = -1;
					
					// continue with the other UITextObjects updating and asking for box opening/transfers
					continue;
				}
			}
			
			// Since this is called once per frame, we can check for each frame (so to speak) when the mouse gets down then run it here
			//  this allows us to access the touchscreenkeyboard to kill it from here.
			if (s_keyboardFieldClicked[i])
			{
				// Reset click status
				s_keyboardFieldClicked[i] = false;
				
				if (s_currentLiveKeyboard == i)
				{
					Debug.Log("[KB]Active: " + i);
				}
				else
				{
					// If it is requesting open a single keyboard at a time, close the existing one first
					//   creating a new keyboard does not read thesaved text so the procedure is: destroy and hide the keyboard if its currently
					//   open, save previous text, and then open the keyboard with previous text so that the scroll is the same.
						
					if (s_sharedKeyboard != null && s_currentLiveKeyboard >= 0)
					{
						Debug.Log("[KB]Saving, reopening: " + i);

						// Closing the keyboard from the other space is done internally, by destroying it completely
						// Then we mark the current live keyboard's text value
						s_keyboardText[ s_currentLiveKeyboard ] = s_sharedKeyboard.text;
						
						// we need to update the text to the one in this object, as its a different one
						s_sharedKeyboard.text = s_keyboardText[ i ];
					}
					else
					{
						Debug.Log("[KB]Opening: " + i);

						// Otherwise its a clean start, we can open the keyboard using the member text
						
						// Select TouchScreenKeyboard variant of the input
						TouchScreenKeyboardType KBType;
						
						if (!s_keyboardIsEmail[i])
							KBType = TouchScreenKeyboardType.ASCIICapable;
						else
							KBType = TouchScreenKeyboardType.EmailAddress;
						
						TouchScreenKeyboard.hideInput = false;
						s_sharedKeyboard = TouchScreenKeyboard.Open( s_keyboardText[ i ], KBType, false, false, false, false, "Type something");
						Debug.Log("OPEN!! A s_keyboard["+i+"].text:"+s_sharedKeyboard.text);
					}

					s_currentLiveKeyboard = i;
				}
			}
		}
		
		if ( UITextObject.GetAnyKeyboardsShown() )
			targetHeight = -200;
		
		animated_height += 0.3f * (targetHeight - animated_height);
	}
	
	public virtual bool Check( Vector3 inputPosition, bool clicked )
	{
		if( deferred_frames > 0 )
		{
			deferred_frames--;
			return false;
		}
		
        if( m_enabled )
		{            
			if( m_isEditable )
			{
				if( m_keyboardInUse != s_currentLiveKeyboard )
					m_text = s_keyboardText[ m_keyboardInUse ];
				else
					m_text = s_sharedKeyboard.text;
			}

			if( GetHoverOver( inputPosition ) )
			{				
				if( clicked )
				{
					AudioManager.StopSoundEffect( 1 );
                	AudioManager.Play( AudioTag.SOUNDFX, 1, 1.0f, 1.0f, false );
					
					// Show keyboard on tap
					if( m_isEditable )
					{
						Debug.Log("[KB]Clicked: " + m_keyboardInUse);
						
						s_keyboardFieldClicked[ m_keyboardInUse ] = true;
						s_keyboardIsEmail[ m_keyboardInUse ] = m_isEmailField;
					}
				}

                return true;
			}
		}
		
		return false;
	}
}

/*
 * Draws a progress spinner that fades and rotates over a background texture. Update moves
 * fDisplayLevel toward 1 while the spinner is enabled, or for fMinimumDisplayTime seconds after it
 * is disabled, and toward 0 otherwise; the rotation keeps advancing in both cases. Draw does
 * nothing once the level is 0. The constructor starts fDisplayTime at the minimum, so a newly
 * created, disabled spinner stays hidden.
 */
using UnityEngine;

[System.Serializable]
public class UIProgressSpinner : UIObject
{
	// Positioning
	public float fDispX;
	public float fDispY;
	public float fDispSize; 	
	
	// Textures
	public Texture2D pSpinnerBackground;
	public Texture2D pSpinner;	

	// States and additional info;
	public float fRotation;
	public float fRotationSpeed = 600;
	
	public float fDisplayLevel;
	public float fDisplaySpeed = 10;
	
	public float fDisplayTime;
	public float fMinimumDisplayTime = 2;
	
	//-----------------------------------------------------
	// Name : Constructor
	//-----------------------------------------------------		
	public UIProgressSpinner( Vector2 vPosition, float fSize )
	{
		pSpinnerBackground	= TextureUtil.LoadTexture("ProgressSpinnerBG");
		pSpinner			= TextureUtil.LoadTexture("ProgressSpinner");

		fDisplayTime		= fMinimumDisplayTime;
		
		SetPosition( vPosition );
		SetSize( fSize );		
		m_enabled			= false;
	}

	public virtual void SetPosition( Vector2 vPosition )
	{
		fDispX  = vPosition.x;
		fDispY  = vPosition.y;
	}
	
	public virtual void SetSize( float fSize )
	{
		fDispSize = fSize;
	}

	public override void Update( UIInputData uiInput )
	{
		bool bDisplaying = m_enabled || fDisplayTime < fMinimumDisplayTime;
		
		// The level is clamped to 0..1. With fDisplaySpeed 10, a full fade in or out takes 0.1
		// seconds, which is about 0.167 per frame at 60 fps.
		fDisplayLevel	= Mathf.Clamp( bDisplaying ? fDisplayLevel + Time.deltaTime * fDisplaySpeed : fDisplayLevel - Time.deltaTime * fDisplaySpeed, 0, 1 );
	
		// The rotation grows by 600 degrees per second and is never wrapped.
		fRotation	   += fRotationSpeed * Time.deltaTime;
		
		fDisplayTime += Time.deltaTime;
	}
	
	public virtual void OnDestroy()
	{
		pSpinnerBackground	= null;
		pSpinner			= null;
	}
	
	public override void SetEnabled( bool bEnabled )
	{
		if ( m_enabled != bEnabled )
		{		
			// The timer restarts only when switching from enabled to disabled, which starts the
			// minimum display period.
			if ( m_enabled )
				fDisplayTime = 0;
				
			m_enabled = bEnabled;
		}
	}
	
	public override void Draw()
	{
		if ( fDisplayLevel > 0 )
		{
			Color vColor	 = new Color();	
			Rect rDest	 = new Rect();
			Matrix4x4 pPrevious;
		
			// Controls how large the spinner is..
			float fSizePercent = 0.8f;
			Vector2 vPivotPos = new Vector2();
			
			// Origin...
			rDest.x = fDispX;
			rDest.y = fDispY;
			rDest.width	 = fDispSize;
			rDest.height = fDispSize;
		
			// White for now...
			vColor.r = 0.5f;
			vColor.g = 0.5f;
			vColor.b = 0.5f;
			
			// Our display Level sets our alpha component...
			vColor.a = fDisplayLevel * 0.5f;

			// Draw our background texture..
			Graphics.DrawTexture( rDest, pSpinnerBackground, new Rect( 0, 0, 1, 1 ), 0, 0, 0, 0, vColor, null );
			
			// Alpha Now..
			vColor.a = fDisplayLevel * 0.8f;
			
			// Our Spinner...
			rDest.x = fDispX + fDispSize / 2 - fDispSize * fSizePercent / 2;
			// The spinner is 80% of the full size and centred in it; with size 100 at (0, 0) it
			// gets the rect (10, 10, 80, 80).
			rDest.y = fDispY + fDispSize / 2 - fDispSize * fSizePercent / 2;			
			rDest.width	 = fDispSize * fSizePercent;
			rDest.height = fDispSize * fSizePercent;
		
			// Store the entire Matrix..		
			pPrevious = GUI.matrix;
			
			// Determine our pivot position...
			vPivotPos.x = rDest.x + rDest.width/2;
			vPivotPos.y = rDest.y + rDest.height/2;
			
			// Rotate around our spinners center...
			GUIUtility.RotateAroundPivot( fRotation, vPivotPos );
			
			// Bam goes the Spinner...
			Graphics.DrawTexture( rDest, pSpinner, new Rect( 0, 0, 1, 1 ), 0, 0, 0, 0, vColor, null );
		
			// Restore the entire Matrix...
			GUI.matrix = pPrevious;
		}
	}
}

/*
 * Draws a texture inside a screen rectangle, with an optional rotation about the rectangle's
 * centre, a tint, and flipping through the texture-coordinate rect. Positions from the constructor
 * and SetPosition pass through Controls.ConvertRectToScreenResolution first. The four Draw
 * overloads share one pattern: they draw only on Repaint with a live texture, rotate GUI.matrix
 * when m_rotation is nonzero, draw, then restore the saved matrix.
 */
using UnityEngine;

[System.Serializable]
public class UITextureObject : UIObject
{
	public Texture2D		m_texture;
	public Rect            m_textureCoords;
	public Color           m_color;
	public float           m_rotation;
	
	//***********************************
	//***     INITIALISATION          ***
	//***********************************
	
	public UITextureObject( Rect position, Texture2D texture )
	{
		m_position = Controls.ConvertRectToScreenResolution(position);
		
		m_texture     = texture;
		// This is the default tint. Draw(Color) substitutes its argument for one call, and
		// Draw(Material) passes white instead.
		m_color       = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
		m_rotation    = 0;
		
		m_textureCoords = new Rect( 0.0f, 0.0f, 1.0f, 1.0f );
	}
	
	//***********************************
	//***       FUNCTIONS             ***
	//***********************************
	
	public virtual void SetTexture( Texture2D texture )
	{
		m_texture = texture;
	}	

	public virtual void SetColor( Color color )
	{
		m_color = color;
	}
	
	public virtual void SetPosition( Rect position )
	{
		m_position = Controls.ConvertRectToScreenResolution(position);
	}
	
	public virtual Rect GetPosition()
	{
		return m_position;
	}
	
	public virtual void FlipH()
	{
		// This toggles the sign of the horizontal coordinate extent. Any width other than exactly
		// 1, including one set directly on the public field, resets to 1 rather than flipping.
		if( m_textureCoords.width == 1 )
			m_textureCoords.width = -1.0f;
		else
			m_textureCoords.width = 1.0f;
	}
	
	public virtual void FlipV()
	{
		if( m_textureCoords.height == 1 )
			m_textureCoords.height = -1.0f;
		else
			m_textureCoords.height = 1.0f;
	}
	
	public virtual void FlipHV()
	{
		// Each axis toggles on its own, so calling FlipHV twice restores the original coordinates.
		FlipH();
		FlipV();
	}
	
	public override void Draw()
	{
		Vector2 rotationPivot = new Vector2();
		
		if( m_enabled )
		{
			Matrix4x4 storeOldMatrix = GUI.matrix;
			
			if( Event.current.type.Equals( EventType.Repaint ) && m_texture )
			{                
				if( m_rotation > 0 || m_rotation < 0 )
				{
					rotationPivot.x = m_position.x + (m_position.width * 0.5f);
					rotationPivot.y = m_position.y + (m_position.height * 0.5f);
					GUIUtility.RotateAroundPivot( m_rotation, rotationPivot );
				}
				
				Graphics.DrawTexture( m_position, m_texture, m_textureCoords, 0, 0, 0, 0, m_color );
				// Restoring here undoes the rotation before any later GUI call draws.
				GUI.matrix = storeOldMatrix;
			}
		}
	}
	
	public override void Draw( Rect position )
	{
		Vector2 rotationPivot = new Vector2();
		
		if( m_enabled )
		{
			Matrix4x4 storeOldMatrix = GUI.matrix;
			
			if( Event.current.type.Equals( EventType.Repaint ) && m_texture )
			{
				if( m_rotation > 0 || m_rotation < 0 )
				{
					// The pivot and draw rect come from the argument, so the texture can be drawn
					// somewhere else without changing m_position.
					rotationPivot.x = position.x + (position.width * 0.5f);
					rotationPivot.y = position.y + (position.height * 0.5f);
					GUIUtility.RotateAroundPivot( m_rotation, rotationPivot );
				}
				
				Graphics.DrawTexture( position, m_texture, m_textureCoords, 0, 0, 0, 0, m_color );
				GUI.matrix = storeOldMatrix;
			}
		}
	}
	
	public override void Draw( Material material )
	{
		Vector2 rotationPivot = new Vector2();
		
		if( m_enabled )
		{
			Matrix4x4 storeOldMatrix = GUI.matrix;
			
			if( Event.current.type.Equals( EventType.Repaint ) && m_texture )
			{
				if( m_rotation > 0 || m_rotation < 0 )
				{
					rotationPivot.x = m_position.x + (m_position.width * 0.5f);
					rotationPivot.y = m_position.y + (m_position.height * 0.5f);
					GUIUtility.RotateAroundPivot( m_rotation, rotationPivot );
				}
				
				Graphics.DrawTexture( m_position, m_texture, m_textureCoords, 0, 0, 0, 0, Color.white, material );
				GUI.matrix = storeOldMatrix;
			}
		}
	}
	
	public override void Draw( Color color )
	{
		Vector2 rotationPivot = new Vector2();
		
		if( m_enabled )
		{
			Matrix4x4 storeOldMatrix = GUI.matrix;
			
			if( Event.current.type.Equals( EventType.Repaint ) && m_texture )
			{
				if( m_rotation > 0 || m_rotation < 0 )
				{
					rotationPivot.x = m_position.x + (m_position.width * 0.5f);
					rotationPivot.y = m_position.y + (m_position.height * 0.5f);
					GUIUtility.RotateAroundPivot( m_rotation, rotationPivot );
				}
				
				Graphics.DrawTexture( m_position, m_texture, m_textureCoords, 0, 0, 0, 0, color );
				GUI.matrix = storeOldMatrix;
			}
		}
	}
}

/*
 * A horizontal slider built from a bar texture and a thumb texture that holds a float clamped to
 * [min, max]. SetValue clamps the value and places the thumb from the selectable region. Update
 * turns a press inside that region into a drag, and Move shifts everything together so the thumb
 * keeps its place on the bar.
 */
using UnityEngine;

// Slider component for bars, that can keep track of the bar's displaying value
[System.Serializable]
public class UISliderObject : UIObject
{	
	private float              m_value;
	private float              m_minValue;
	private float              m_maxValue;

	private float              m_thumbHalfWidth;
	private Rect               m_sliderSelectableRegion;

	private UITextureObject    m_sliderBar;
	private UITextureObject    m_sliderThumb;

	private bool               m_sliderSelected;
	
	//***********************************
	//***     INITIALISATION          ***
	//***********************************
	
	public UISliderObject( Rect position, float defaultValue, float minValue, float maxValue, Texture2D sliderBar, Texture2D sliderThumb )
	{
		int originX = 0;
		int originY = 0;
		
		m_position = Controls.ConvertRectToScreenResolution( position );
		
		m_value    = 0;
		m_minValue = minValue;
		m_maxValue = maxValue;
		
		m_sliderSelected = false;

		Rect sliderBarRect = Controls.CreateRect( originX, originY, sliderBar );
		sliderBarRect.x = position.x;
		sliderBarRect.y = position.y;
		
		Rect sliderThumbRect = Controls.CreateRect( originX, originY, sliderThumb );
		sliderThumbRect.x = position.x;
		sliderThumbRect.y = position.y;
		m_thumbHalfWidth = sliderThumbRect.width * 0.5f;
		
		// This centres the thumb vertically on the bar: with a 40-high bar and a 60-high thumb, y
		// moves up by 10.
		sliderThumbRect.y += ( sliderBarRect.height - sliderThumbRect.height ) * 0.5f;
		
		m_sliderBar   = new UITextureObject( position, sliderBar );
		m_sliderThumb = new UITextureObject( sliderThumbRect, sliderThumb );
		
		// The region is the path of the thumb's centre. It starts half a thumb in from the bar's
		// left edge and is one thumb narrower than the bar, so the thumb never overhangs either
		// end.
		m_sliderSelectableRegion.width  = m_sliderBar.m_position.width - m_sliderThumb.m_position.width;
		m_sliderSelectableRegion.height = m_sliderThumb.m_position.height;
		m_sliderSelectableRegion.x = m_sliderBar.m_position.x + m_thumbHalfWidth;
		m_sliderSelectableRegion.y = m_sliderThumb.m_position.y;

		// This must come after the region is set, because SetValue places the thumb from it.
		SetValue( defaultValue );
	}
	
	//***********************************
	//***       FUNCTIONS             ***
	//***********************************
	
	public virtual void SetValue( float value )
	{
		m_value = Mathf.Clamp( value, m_minValue, m_maxValue );
		
		// The value is mapped to the thumb's centre, then half the thumb width is subtracted. For
		// example, min 0, max 10, value 5, region x 110, width 180 and half width 10 give x = 110
		// + 90 - 10 = 190.
		m_sliderThumb.m_position.x = m_sliderSelectableRegion.x +
			( ( m_sliderSelectableRegion.width ) * Mathf.InverseLerp( m_minValue, m_maxValue, m_value ) ) -
				m_thumbHalfWidth;
	}

	public override void Draw()
	{
		if( m_enabled )
		{
			m_sliderBar.Draw();
			m_sliderThumb.Draw();
		}
	}
	
	public override void Move( Vector2 offset )
	{
		m_position.x += offset.x;
		m_position.y += offset.y;
		
		m_sliderSelectableRegion.x += offset.x;
		m_sliderSelectableRegion.y += offset.y;
		
		m_sliderBar.Move( offset );
		m_sliderThumb.Move( offset );
	}
	
	private bool SliderSelected( Vector2 position )
	{
		// The test is widened by half a thumb on each side, so a press anywhere along the bar at
		// thumb height selects the slider.
		if( position.x >= m_sliderSelectableRegion.x - m_thumbHalfWidth &&
		   position.x <= m_sliderSelectableRegion.x + m_sliderSelectableRegion.width + m_thumbHalfWidth &&
		   position.y >= m_sliderSelectableRegion.y &&
		   position.y <= m_sliderSelectableRegion.y + m_sliderSelectableRegion.height )
			return true;
		else
			return false;
	}
	
	public override void Update( UIInputData inputData, bool scrolling )
	{
		if( m_enabled )
		{
			if( inputData.m_pressed )
				m_sliderSelected = SliderSelected( inputData.m_position );
			
			if( inputData.m_released )
				m_sliderSelected = false;
			
			if( m_sliderSelected && inputData.m_touching )
			{
				float requiredPos = ( inputData.m_position.x - m_sliderSelectableRegion.x ) /
					m_sliderSelectableRegion.width;
				// The value moves only 20% toward the finger per call: from 0 toward 10 it goes 2,
				// then 3.6, then 4.88. A finger past either end gives a target outside the range,
				// which SetValue clamps.
				float lerped = Mathf.Lerp(m_value, m_minValue + requiredPos * (m_maxValue - m_minValue), 0.2f);
				SetValue( lerped );
			}
		}
	}

	public virtual float GetValue()
	{
		return m_value;
	}
}

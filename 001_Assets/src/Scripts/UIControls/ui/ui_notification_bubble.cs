/*
 * Draws a notification badge from three textures: an end cap, a stretched middle piece and a
 * flipped end cap, with the value text centred over them. SetNotificationValue rebuilds all four
 * rects from the stored centre position and height whenever the string changes, so longer values
 * give a wider badge. The constructor clears sNotificationValue first, so a non-null initial value
 * is always laid out.
 */
using UnityEngine;

[System.Serializable]
public class NotificationBubble : UIObject
{
	public string				sNotificationValue  = null;
	public UITextObject			pNumberTextObject;
	public UITextureObject[]	pBubbleTextureObjects;
	public float				fBubbleEndPieceWidth;
	public float				fBubbleMidPieceWidth;
	public Vector2				vPosition;
	public float				fHeight;
	
	public NotificationBubble( string sNotifyValue, TextStyle eTextStyle, Vector2 vItemPositionVec, float fObjectHeight, Texture2D pBubbleEnd, Texture2D pBubbleMid )
	{		
		Rect rNULL = new Rect();
		
		vPosition	= vItemPositionVec;
		fHeight		= fObjectHeight;

		pBubbleTextureObjects	= new UITextureObject[3];
		pBubbleTextureObjects[0]= new UITextureObject( rNULL, pBubbleEnd );
		pBubbleTextureObjects[1]= new UITextureObject( rNULL, pBubbleMid );
		pBubbleTextureObjects[2]= new UITextureObject( rNULL, pBubbleEnd );
		pBubbleTextureObjects[2].FlipH();
					
		pNumberTextObject			= new UITextObject( rNULL, string.Empty, eTextStyle, false, 0 );
		pNumberTextObject.m_anchor  = TextAnchor.MiddleCenter;

		sNotificationValue  = null;
		SetNotificationValue( sNotifyValue );
	}
	
	public virtual void SetNotificationValue( string sNotifyValue )
	{
		// An unchanged value skips the layout and the SetText call.
		if (sNotificationValue != sNotifyValue)
		{
			int notificationValueLength = 0;
			Rect iconRect = new Rect();
			float fXOffsetValue = -2;
			float fYOffsetValue = -2;
			float fTotalWidth = 0;

			notificationValueLength		= sNotifyValue.Length;
			// The end caps are half the height wide. The middle piece widens by 1.5 cap widths per
			// character after the first. Example: height 20 with "123" gives caps of 10, a middle
			// of 30 and a total of 50, and the left edge is placed at vPosition.x - 25.
			fBubbleEndPieceWidth		= (fHeight/2); 
			fBubbleMidPieceWidth		= ((notificationValueLength-1)*(fBubbleEndPieceWidth*1.5f));
	
			// A one-character value gives a zero-width middle piece, so it is set to 1.
			if (fBubbleMidPieceWidth == 0)
				fBubbleMidPieceWidth = 1;
			
			fTotalWidth	= (fBubbleEndPieceWidth+fBubbleMidPieceWidth+fBubbleEndPieceWidth);
			
			iconRect.x		= (vPosition.x - fTotalWidth/2);
			iconRect.y		= vPosition.y;
			
			iconRect.width	= fBubbleEndPieceWidth;
			iconRect.height	= fHeight;
			
			pBubbleTextureObjects[0].m_position = iconRect;
			
			iconRect.x		= (iconRect.x + fBubbleEndPieceWidth);
			iconRect.y		= vPosition.y;
			
			iconRect.width	= fBubbleMidPieceWidth;
			iconRect.height	= fHeight;
			
			pBubbleTextureObjects[1].m_position = iconRect;	
			iconRect.x		= (iconRect.x + fBubbleMidPieceWidth);
			iconRect.y		= vPosition.y;
			
			iconRect.width	= fBubbleEndPieceWidth;
			iconRect.height	= fHeight;
			
			pBubbleTextureObjects[2].m_position = iconRect;
		
			sNotificationValue = sNotifyValue;
			
			// The text rect spans the whole badge and is nudged 2 units left and up, with the text
			// centred by its MiddleCenter anchor.
			iconRect.x		= (vPosition.x - fTotalWidth/2) + fXOffsetValue;
			iconRect.y		= vPosition.y + fYOffsetValue;
			
			iconRect.width	= ( fBubbleEndPieceWidth + fBubbleMidPieceWidth + fBubbleEndPieceWidth );
			iconRect.height	= fHeight;
			
			pNumberTextObject.m_position = iconRect;
			pNumberTextObject.SetText( sNotificationValue );
		}
	}
	
	public virtual string GetNotificationValue()
	{	
		return sNotificationValue;
	}
		
	public override void Draw()
	{		
		if (m_enabled)
		{
			pBubbleTextureObjects[0].Draw();
			pBubbleTextureObjects[1].Draw();
			pBubbleTextureObjects[2].Draw();
			pNumberTextObject.Draw();
		}
	}
}

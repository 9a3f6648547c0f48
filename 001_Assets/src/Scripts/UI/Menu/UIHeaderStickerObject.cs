using System;
using UnityEngine;

/*! \brief Menu header 
	*/
[Serializable]
public class UIHeaderStickerObject : UIObject {

	// Instance variables

	public float m_rotation; ///<     Bar angle
	public Rect m_headerTextRect; ///< Header text bounds 
	public UITextObject m_text;	///< Title textobject  
	public Texture2D m_texture; ///<	Background texture  
	
	/*!	Construct and empty header 
		*/
    public UIHeaderStickerObject()
    {
        m_enabled = false;
        m_position = new Rect(0,0,0,0);
    }
	/*!	Create the header 
		* \param headerBarRect Position
		* \param rotation Header rotation
		* \param headerTexture Background texture
		* \param headerText Title text
		*/
    public UIHeaderStickerObject(Rect headerBarRect, float rotation, Texture2D headerTexture, string headerText)
    {
        m_position = Controls.ConvertRectToScreenResolution(headerBarRect);
        m_rotation = rotation;
        m_headerTextRect.x = m_position.x + 24 * Controls.uiScaleFactor.x;
        m_headerTextRect.y = m_position.y;
        m_headerTextRect.width = m_position.width - 48 * Controls.uiScaleFactor.x;
        m_headerTextRect.height = m_position.height - 10 * Controls.uiScaleFactor.y;
        m_texture = headerTexture;
        m_text = new UITextObject(headerBarRect, headerText, TextStyle.DROP_SHADOW, false, 0);
    }
	/*!	Move the header 
		* \param offset Offset to move
		*/
	public override void Move(Vector2 offset) {
		m_position.x += offset.x;
		m_position.y += offset.y;
		m_headerTextRect.x += offset.x;
		m_headerTextRect.y += offset.y;
		
		m_text.m_position = m_headerTextRect;
	}
	/*!	Display the header 
		*/
    public override void Draw() {
		//Only draw if enabled
        if (m_enabled == true) {
            Vector2 texturePosition = new Vector2();
            texturePosition.x = m_position.x + m_position.width/2;
            texturePosition.y = m_position.y + m_position.height/2;
            Matrix4x4 oldMatrix = GUI.matrix;
			//Rotate around center 
            GUIUtility.RotateAroundPivot(m_rotation, texturePosition);
            if (Event.current.type.Equals(EventType.Repaint) == true) {		//Draw the texture and text
                Graphics.DrawTexture(m_position, m_texture); 
                m_text.Draw();
            }
            GUI.matrix = oldMatrix;
        }
    }
	/*!	\return Position of the text center 
		*/
    public virtual Vector2 GetCenter() {
        return new Vector2(m_position.x + m_position.width/2, m_position.y + m_position.height/2);
    }
}

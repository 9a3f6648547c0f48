using UnityEngine;
using System;

/*! \brief Abstract base class for UI items.
 */
[Serializable]
public class UIObject {
	public Rect m_position; ///< Position of UI object origin (top left) in screen coordinates
	public bool m_enabled; ///< Enabled flag
	/*! \brief Construct empty UI object.
	 */
	public UIObject() {
		// SetEnabled is virtual, so a subclass override runs here, before that subclass's own
		// constructor body.
		SetEnabled(true);
		m_position = new Rect(0, 0, 0, 0);
	}
	#region  Virtual func
	/*! \brief Draw object.
	 */
	public virtual void Draw() {
	}
	/*! \brief Update object with time information.
	 */
	public virtual void Update(UIInputData inputData, bool scrolling) { }
	public virtual void Update(UIInputData inputData) { }
	public virtual void Draw(Rect position) { }
	public virtual void Draw(Material material) { }
	public virtual void Draw(Color color) { }
	public virtual void Draw(int uiSmallWindowWidth, UIStage currentUIStage) { }
    /*! \brief Move object to new position.
	\param newPosition New position
     */
	public virtual void MoveTo(Vector2 newPosition) {
		// Goes through Move so that an override of Move also covers MoveTo. For example, moving
		// from (10,20) to (30,5) gives an offset of (20,-15).
		Vector2 offset = new Vector2(newPosition.x - m_position.x,  newPosition.y - m_position.y);
		Move(offset);
	}
	/*! \brief Move object by offset amount.
	\param offset Amount to move object.
     */
	public virtual void Move(Vector2 offset) {
		m_position.x += offset.x;
		m_position.y += offset.y;
	}
	/*! \brief Set if the widget is drawn.
	\param flag True to draw
	 */
	public virtual void SetEnabled(bool flag) {
		m_enabled = flag;
	}
	#endregion
	}

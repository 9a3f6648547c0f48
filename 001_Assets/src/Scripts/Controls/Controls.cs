/*
 * Holds UI state shared across screens as statics: materials, GUI styles, screen size, offsets and
 * scale factors. It also provides helpers that turn fixed layout coordinates into scaled screen
 * rectangles. CreateRect, CreateToolbarButtonRect and CreateBackButton all read uiPlatformOffsetX,
 * positionOffset and uiScaleFactor, so those statics have to be set before any rect is built.
 * Nothing in this class assigns them. PointInsidePosition hit-tests a touch point against such
 * rects after shifting the point by the current keyboard height.
 */
using UnityEngine;
[System.Serializable]
public class Controls : MonoBehaviour
{
	
	/* "Shared" static variables */
	static public Material additiveMaterial;
	static public Material outlineMaterial;
	static public GUIStyle guiStyle_WhiteText;
	static public GUIStyle guiStyle_BlackText;
	static public GUIStyle guiStyle_BlueText;
	static public GUIStyle guiStyle_SmallBlueText;
	static public GUIStyle guiStyle_WhiteTextField;
	static public GUIStyle guiStyle_BlackTextField;
	static public GUIStyle guiStyle_SmallWhiteText;
	static public GUIStyle guiStyle_SmallBlackText;
	static public ScreenSize screenSize;
	static public Vector2 positionOffset;
	static public float uiPlatformOffsetX;
	static public Vector2 uiScaleFactor;
	static public int bigFontPadding;
	static public int smallFontPadding;
	static public UITextObject s_keyboard = null;
	
	// Popup related functions
	public static bool Popup(float posX, float posY, float screenWidth, float screenHeight, string message, bool showOKButton) {
		// The same rect gets a box twice, first empty and then with the message, so two box
		// backgrounds are layered under the text.
		GUI.Box(new Rect(posX, posY, screenWidth, screenHeight), "");
		GUI.Box(new Rect(posX, posY, screenWidth, screenHeight), message);
		
		// The OK button is placed from screenWidth and screenHeight alone, without posX or posY;
		// for 1024x768 it lands at (462, 404). When showOKButton is false, short-circuiting skips
		// GUI.Button, so no button is drawn and the method returns false.
		return (showOKButton && GUI.Button(new Rect(screenWidth/2 - 50, screenHeight/2 + 20, 100, 50), "OK"));
	}
	
	// Create back button
	public static UIButtonObject CreateBackButton(Texture2D backButtonTexture) {
		
		// Layout position (4, 865) and the texture size pass through CreateRect, which adds the
		// offsets and applies the scale.
		Rect backRect = CreateRect(4,865, backButtonTexture.width, backButtonTexture.height);
		
		UIButtonObject backButtonObject = new UIButtonObject(backRect, backRect, 0, "", TextStyle.WHITE,
			backButtonTexture, 12, 0.423f, new Vector2(0.1f, 0.1f));

		// The button is moved to the scaled x of backRect while keeping the y already held in its
		// own m_position.
		Vector2 backButtonPosition = new Vector2(backRect.x, backButtonObject.m_position.y);
		backButtonObject.MoveTo(backButtonPosition);
		
		return backButtonObject;
	}
	
	/// <summary>
	/// Only the position gets the offsets, added before scaling; the size is scaled alone. Example:
	/// x=4, uiPlatformOffsetX=0, scale 1.5 gives x=6; y=865, positionOffset.y=10, scale 0.5 gives
	/// y=437.5.
	/// </summary>
	public static Rect CreateRect(int x, int y, int width, int height) {
		Rect rect = new Rect();
		rect.x = (x+uiPlatformOffsetX) * uiScaleFactor.x;
		rect.y = (y+positionOffset.y) * uiScaleFactor.y;
		rect.width = width * uiScaleFactor.x;
		rect.height = height * uiScaleFactor.y;
		return rect;
	}
	
	public static Rect CreateRect(int x, int y, Texture2D texture) {
		return CreateRect(x, y, texture.width, texture.height);
	}
	
	public static Rect CreateToolbarButtonRect(Texture2D buttonTexture, TextAnchor buttonAlignment) {	
		// The reference point is (320, 887.5) in layout units. Unlike CreateRect, positionOffset.y
		// is added here after scaling, so it is not multiplied by the scale.
		Vector2 buttonPositionReferencePoint = new Vector2(320*uiScaleFactor.x, (842+45.5f)*uiScaleFactor.y+positionOffset.y);
		Vector2 buttonPadding = new Vector2((225*uiScaleFactor.x)+(positionOffset.x/4), 20*uiScaleFactor.y);
		Rect buttonRect = new Rect();
		buttonRect.width = buttonTexture.width*uiScaleFactor.x;
		buttonRect.height = buttonTexture.height*uiScaleFactor.y;
		// Every TextAnchor value is handled, so x is always set. Left and right anchors move the
		// centred button by the horizontal padding; centre anchors leave it centred on the
		// reference point.
		switch (buttonAlignment)
		{
			case TextAnchor.LowerLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.UpperLeft:
				buttonRect.x = (buttonPositionReferencePoint.x-0.5f*buttonRect.width + uiScaleFactor.x*uiPlatformOffsetX) - buttonPadding.x;
				break;
			case TextAnchor.LowerCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.UpperCenter:
				buttonRect.x = (buttonPositionReferencePoint.x-0.5f*buttonRect.width + uiScaleFactor.x*uiPlatformOffsetX);
				break;
			case TextAnchor.LowerRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.UpperRight:
				buttonRect.x = (buttonPositionReferencePoint.x-0.5f*buttonRect.width + uiScaleFactor.x*uiPlatformOffsetX) + buttonPadding.x;
				break;
		}
		// Lower anchors move the button up by the vertical padding and upper anchors move it down.
		// Example with scale 1, zero offsets and a 100x50 texture: LowerLeft gives x = 320-50-225
		// = 45 and y = 887.5-25-20 = 842.5.
		switch (buttonAlignment)
		{
			case TextAnchor.LowerLeft:
			case TextAnchor.LowerCenter:
			case TextAnchor.LowerRight:
				buttonRect.y = (buttonPositionReferencePoint.y-0.5f*buttonRect.height) - buttonPadding.y;
				break;
			case TextAnchor.MiddleLeft:
			case TextAnchor.MiddleCenter:
			case TextAnchor.MiddleRight:
				buttonRect.y = (buttonPositionReferencePoint.y-0.5f*buttonRect.height);
				break;
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
			case TextAnchor.UpperRight:
				buttonRect.y = (buttonPositionReferencePoint.y-0.5f*buttonRect.height) + buttonPadding.y;
				break;
				
		}
		return buttonRect;
	}
	
	/// <summary>
	/// t is mapped from [tmin, tmax] onto 0..1 and clamped, then used to lerp from a to b. Example:
	/// a=0, b=10, t=5, tmin=0, tmax=20 gives 2.5; any t past 20 gives 10.
	/// </summary>
	public static float Interpclamp(float a, float b, float t, float tmin, float tmax) {
		return Mathf.Lerp(a, b, Mathf.Clamp((t-tmin)/(tmax-tmin), 0, 1));
	}
	
	/// <summary>
	/// Rect is a struct, so only the local copy changes. The offset is added without scaling.
	/// </summary>
	public static Rect ConvertRectToScreenResolution(Rect rect) {
		rect.x = rect.x + positionOffset.x;
		rect.y = rect.y + positionOffset.y;
		return rect;
	}

	public static Vector2 ConvertVectorToScreenResolution(Vector2 vec) {
		vec.x = vec.x + positionOffset.x;
		vec.y = vec.y + positionOffset.y;
		return vec;
	}
	
	/// <summary>
	/// The edges count as inside. The point's y is lowered by the animated keyboard height before
	/// the comparison, so the rects are tested where they appear while the keyboard moves.
	/// </summary>
	public static bool PointInsidePosition(Vector3 point, Rect position) {
		//This code changes the position of touch boxes to account for the vanishing of the search bar
		float keyboardAdjust = UITextObject.GetAnimatedKeyboardHeight();
		return !(point.x < position.x || point.x > position.x+position.width || point.y-keyboardAdjust < position.y || point.y-keyboardAdjust > position.y+position.height);
	}
}

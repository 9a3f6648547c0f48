using UnityEngine;

/// <summary>
/// Draws the on-screen display quads, the message paper and the caution pulse. Initialise must run
/// before any other method, since the arrays are null until then.
/// </summary>
[System.Serializable]
public class OSDElements : MonoBehaviour
{
	// To access all the in game I guess.
	TaskManagerScript taskMgr;
	
	// Soooo hacky but it'll have to do for now!
	int OSDLayer = 9;
	
	// Elements count for all the things.
	const int iNumOSDElements = 38;
	
	/// New Text Elements
	public Font OSDFont;					// Need to load in the font.	
	public Material OSDFontMaterial;

	// Circle texture.
	public Texture circleTexture;
	
	// Main Elements used for the OSD.
	public static OSD_Elements[] eles;
	public static Vector2[] eleDims;	// Dimensions taken from the texture coordinates above.
	public Material material;
	
	// Scaling factor for hardcoded screen Size values.. BAD!
	public static float fScale = 1.0f;
	
	// PN P Message Elements.
	OSD_TextElement[] messageElements = null;
	OSD_ImageElement[] messagePaperOSDImages = null;
	
	// Caution pulse element.
	public Texture2D pCautionImage;
	public OSD_ImageElement pCautionElement;

	public Vector2 vCautionElementDestPos = new Vector2(10, 340);
	public Vector2 vCautionElementCurPos;
	public Vector2 vCautionWobbleFactor = new Vector2(0.0f, 0.0f);
		
	///===================================================///
	/// Main OSD Initializer
	///===================================================///
	/// Stuff to use in our program.
	GameFlow gameFlow;
	BrickSelect brickSelect;
	ExtractPhase extract;
	TowerSetUp towerSetUpScript;
	
	///===================================================///
	/// Initialise quad data for use by goodies.
	/// All in one this time captain! Splits into quads
	/// at the beginning and scales them to the size we want.
	///===================================================///
	public virtual void Init_ODSQuadElements()
	{
		// Temp var.
		int c = 0;
		
		// New way.. Allocate pointers to each element.
		eles = OSDMeshUtils.CreateElements(iNumOSDElements);
						
		// Texture coordinates of each element.
		eles[(int)EHE.eTOWERFRAME1      ].uvBL = new Vector2(0,210);
		eles[(int)EHE.eTOWERFRAME1      ].uvTR = new Vector2(204,296);
		eles[(int)EHE.eTOWERFRAMEGLASS1 ].uvBL = new Vector2(0,123);
		eles[(int)EHE.eTOWERFRAMEGLASS1 ].uvTR = new Vector2(204,210);
		eles[(int)EHE.eTOWERFRAMEGLASS2 ].uvBL = new Vector2(204,210);
		eles[(int)EHE.eTOWERFRAMEGLASS2 ].uvTR = new Vector2(512,296);
		eles[(int)EHE.eWEIGHTGLASS      ].uvBL = new Vector2(249,187);
		eles[(int)EHE.eWEIGHTGLASS      ].uvTR = new Vector2(268,206);
		eles[(int)EHE.eWEIGHT1          ].uvBL = new Vector2(280,187);
		eles[(int)EHE.eWEIGHT1          ].uvTR = new Vector2(299,206);
		eles[(int)EHE.eWEIGHT2          ].uvBL = new Vector2(313,187);
		eles[(int)EHE.eWEIGHT2          ].uvTR = new Vector2(332,206);
		eles[(int)EHE.eMOVEGLASS        ].uvBL = new Vector2(280,123);
		eles[(int)EHE.eMOVEGLASS        ].uvTR = new Vector2(356,178);
		eles[(int)EHE.ePOINTERBAR       ].uvBL = new Vector2(280,68);
		eles[(int)EHE.ePOINTERBAR       ].uvTR = new Vector2(356,123);
		eles[(int)EHE.ePOINTERSHADE     ].uvBL = new Vector2(204,123);
		eles[(int)EHE.ePOINTERSHADE     ].uvTR = new Vector2(280,178);
		eles[(int)EHE.ePOINTER          ].uvBL = new Vector2(356,68);
		eles[(int)EHE.ePOINTER          ].uvTR = new Vector2(512,210);
		eles[(int)EHE.ePLAYER1AVATAR    ].uvBL = new Vector2(0,40);
		eles[(int)EHE.ePLAYER1AVATAR    ].uvTR = new Vector2(80,122);
		eles[(int)EHE.ePLAYER2AVATAR    ].uvBL = new Vector2(80,40);
		eles[(int)EHE.ePLAYER2AVATAR    ].uvTR = new Vector2(160,122);
		eles[(int)EHE.ePLAYERTURNGLASS  ].uvBL = new Vector2(202,42);
		eles[(int)EHE.ePLAYERTURNGLASS  ].uvTR = new Vector2(282,122);
		eles[(int)EHE.eCIRCLE1          ].uvBL = new Vector2(0,360);
		eles[(int)EHE.eCIRCLE1          ].uvTR = new Vector2(96,454);
		eles[(int)EHE.eCIRCLE2          ].uvBL = new Vector2(103,360);
		eles[(int)EHE.eCIRCLE2          ].uvTR = new Vector2(199,454);
		eles[(int)EHE.eCIRCLE3          ].uvBL = new Vector2(208,360);
		eles[(int)EHE.eCIRCLE3          ].uvTR = new Vector2(304,454);
		eles[(int)EHE.eCIRCLE4          ].uvBL = new Vector2(312,360);
		eles[(int)EHE.eCIRCLE4          ].uvTR = new Vector2(408,454);
		eles[(int)EHE.eCIRCLE5          ].uvBL = new Vector2(416,360);
		eles[(int)EHE.eCIRCLE5          ].uvTR = new Vector2(511,454);
		eles[(int)EHE.eNUMBERC          ].uvBL = new Vector2(0,296);
		eles[(int)EHE.eNUMBERC          ].uvTR = new Vector2(64,360);
		eles[(int)EHE.eNUMBER0          ].uvBL = new Vector2(64,296);
		eles[(int)EHE.eNUMBER0          ].uvTR = new Vector2(128,360);
		eles[(int)EHE.eNUMBER1          ].uvBL = new Vector2(128,296);
		eles[(int)EHE.eNUMBER1          ].uvTR = new Vector2(192,360);
		eles[(int)EHE.eNUMBER2          ].uvBL = new Vector2(192,296);
		eles[(int)EHE.eNUMBER2          ].uvTR = new Vector2(256,360);
		eles[(int)EHE.eNUMBER3          ].uvBL = new Vector2(256,296);
		eles[(int)EHE.eNUMBER3          ].uvTR = new Vector2(320,360);
		eles[(int)EHE.eNUMBER4          ].uvBL = new Vector2(320,296);
		eles[(int)EHE.eNUMBER4          ].uvTR = new Vector2(384,360);
		eles[(int)EHE.eNUMBER5          ].uvBL = new Vector2(384,296);
		eles[(int)EHE.eNUMBER5          ].uvTR = new Vector2(448,360);
		eles[(int)EHE.eNUMBER6          ].uvBL = new Vector2(448,296);
		eles[(int)EHE.eNUMBER6          ].uvTR = new Vector2(512,360);
		eles[(int)EHE.eNUMBER7          ].uvBL = new Vector2(455,453);
		eles[(int)EHE.eNUMBER7          ].uvTR = new Vector2(503,512);
		eles[(int)EHE.eNUMBER8          ].uvBL = new Vector2(5,453);
		eles[(int)EHE.eNUMBER8          ].uvTR = new Vector2(51,512);
		eles[(int)EHE.eNUMBER9          ].uvBL = new Vector2(54,453);
		eles[(int)EHE.eNUMBER9          ].uvTR = new Vector2(102,512);
		eles[(int)EHE.eNUMBERU          ].uvBL = new Vector2(105,453);
		eles[(int)EHE.eNUMBERU          ].uvTR = new Vector2(153,512);
		eles[(int)EHE.eNUMBERD          ].uvBL = new Vector2(154,453);
		eles[(int)EHE.eNUMBERD          ].uvTR = new Vector2(202,512);
		eles[(int)EHE.eNUMBERO          ].uvBL = new Vector2(204,453);
		eles[(int)EHE.eNUMBERO          ].uvTR = new Vector2(252,512);
		eles[(int)EHE.eNUMBERK          ].uvBL = new Vector2(255,453);
		eles[(int)EHE.eNUMBERK          ].uvTR = new Vector2(303,512);
		eles[(int)EHE.eNUMBERS          ].uvBL = new Vector2(307,453);
		eles[(int)EHE.eNUMBERS          ].uvTR = new Vector2(354,512);
		eles[(int)EHE.eNUMBERV          ].uvBL = new Vector2(354,453);
		eles[(int)EHE.eNUMBERV          ].uvTR = new Vector2(403,512);
		eles[(int)EHE.eNUMBERM          ].uvBL = new Vector2(406,453);
		eles[(int)EHE.eNUMBERM          ].uvTR = new Vector2(454,512);
		eles[(int)EHE.eStickyNote       ].uvBL = new Vector2(299,0);
		eles[(int)EHE.eStickyNote       ].uvTR = new Vector2(455,41);
		eles[(int)EHE.eJengaLogo        ].uvBL = new Vector2(158,0);
		eles[(int)EHE.eJengaLogo        ].uvTR = new Vector2(284,41);
		
		// Work out the dimensions of each quad based on uvBL and uvTR
		eleDims = new Vector2[iNumOSDElements];	
			// The 38 entries set above must cover every index below iNumOSDElements. Any entry
			// left unset keeps whatever uv CreateElements gave it.
			for(c = 0; c < iNumOSDElements ; c++){
			// Half the texture extent. For example, eTOWERFRAME1 (0,210) to (204,296) gives
			// (102,43).
			eleDims[c].x = (eles[c].uvTR.x - eles[c].uvBL.x) * 0.5f;
			eleDims[c].y = (eles[c].uvTR.y - eles[c].uvBL.y) * 0.5f;
		}
		
		material = TextureUtil.LoadMaterial("OSDMaterial");
	}
	
	///===================================================///
	/// Init Font
	///===================================================///
	public virtual void Init_ODSFont()
	{
		OSDFont = (Font)(Resources.Load("Fonts/FuturBol_32", typeof(Font)));	
		OSDFontMaterial = TextureUtil.LoadMaterial("OutLineFont");	
	}
	
	///===================================================///
	/// OSD Apply font.
	///===================================================///
	public virtual void OSD_TextApplyFont(OSD_TextElement tele)
	{
		tele.guiText.font = OSDFont;
		tele.guiText.material = OSDFont.material;
	}
		
	///===================================================///
	/// Init the messase paper Stuff.
	///===================================================///
	public virtual void Init_OSDMessage(){
		// Every message method assumes exactly four text elements.
		messageElements = new OSD_TextElement[4];
		
		messageElements[0] = OSDMeshUtils.CreateText("MESS1", OSDLayer);
		// Needs OSDFont loaded, since the font's own material is applied. Initialise runs
		// Init_ODSFont first for this reason.
		OSD_TextApplyFont(messageElements[0]);
		messageElements[1] = OSDMeshUtils.CreateText("MESS2", OSDLayer);
		OSD_TextApplyFont(messageElements[1]);
		messageElements[2] = OSDMeshUtils.CreateText("MESS3", OSDLayer);
		OSD_TextApplyFont(messageElements[2]);
		messageElements[3] = OSDMeshUtils.CreateText("MESS4", OSDLayer);
		OSD_TextApplyFont(messageElements[3]);
		
		// Starts with every message line hidden.
		OSDMessage_SetUsage(0);
	}
		
	///===================================================///
	/// Init the messase paper Stuff.
	///===================================================///
	public virtual void Init_OSDPaper(){
		// Layout: 0 is the sticker, 1 the top, 2..kTWRSZ the kTWRSZ - 1 middle pieces, and kTWRSZ
		// + 1 the bottom.
		messagePaperOSDImages = new OSD_ImageElement[GameDefs.kTWRSZ + 2];
				
		// Messase paper
		messagePaperOSDImages[0] = OSDMeshUtils.CreateImage(taskMgr.headerSticker, OSDLayer, TaskManagerScript.uiScaleFactor);
		messagePaperOSDImages[0].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(  96, 344, 5));		
		messagePaperOSDImages[1] = OSDMeshUtils.CreateImage(taskMgr.paperTop, OSDLayer, TaskManagerScript.uiScaleFactor);
		messagePaperOSDImages[1].go.transform.position = OSDMeshUtils.FontCoord(new Vector3(  13, 290, 4));
		
		for(int i = 0; i < GameDefs.kTWRSZ - 1; i++){
			messagePaperOSDImages[i+2] = OSDMeshUtils.CreateImage(taskMgr.paperMiddle, OSDLayer, TaskManagerScript.uiScaleFactor);
			// Middle pieces all start one half-height below the top. OSDPaper_Set spaces them out
			// before they are shown.
			messagePaperOSDImages[i+2].go.transform.position = messagePaperOSDImages[1].go.transform.position;
			messagePaperOSDImages[i+2].go.transform.position = messagePaperOSDImages[i+2].go.transform.position - OSDMeshUtils.FontCoord(new Vector3(0, taskMgr.paperMiddle.height / 2, 0));
		}
		
		messagePaperOSDImages[GameDefs.kTWRSZ + 1] = OSDMeshUtils.CreateImage(taskMgr.paperBottom, OSDLayer, TaskManagerScript.uiScaleFactor);
		messagePaperOSDImages[GameDefs.kTWRSZ + 1].go.transform.position = messagePaperOSDImages[1].go.transform.position;
		messagePaperOSDImages[GameDefs.kTWRSZ + 1].go.transform.position = messagePaperOSDImages[GameDefs.kTWRSZ + 1].go.transform.position - OSDMeshUtils.FontCoord(new Vector3(0, taskMgr.paperBottom.height / 2, 0));

		// Hide it all, the OSDPaper_Set will show it.
		OSDPaper_Hide();
	}
	
	///===================================================///
	/// Init OSD Caution pulse
	///===================================================///
	public virtual void Init_OSDCaution()
	{
		// Load the image.
		pCautionImage = TextureUtil.LoadTexture("Caution");
		
		// Init the element.
		pCautionElement = OSDMeshUtils.CreateImage(pCautionImage, OSDLayer, TaskManagerScript.uiScaleFactor);
		
		// When the caution has been seen before, the icon starts at its destination and does not
		// slide. Otherwise it keeps (0,0) until the first show places it.
		if(ProfileManager.GetSeenCautionLink()){
			vCautionElementCurPos.x = vCautionElementDestPos.x;
			vCautionElementCurPos.y = vCautionElementDestPos.y;
		}
		
		// Hide it by default.
		pCautionElement.go.active = false;
	}
	
	///===================================================///
	/// PN P Message Utilities
	///===================================================///
	public virtual void OSDMessage_Hide(int id) { OSDMeshUtils.TextHide(messageElements[id]); }
	public virtual void OSDMessage_Show(int id) { OSDMeshUtils.TextShow(messageElements[id]); }
	public virtual void OSDMessage_Hide() { OSDMeshUtils.TextHide(messageElements[0]); OSDMeshUtils.TextHide(messageElements[1]); OSDMeshUtils.TextHide(messageElements[2]); OSDMeshUtils.TextHide(messageElements[3]); }
	public virtual void OSDMessage_Show() { OSDMeshUtils.TextShow(messageElements[0]); OSDMeshUtils.TextShow(messageElements[1]); OSDMeshUtils.TextShow(messageElements[2]); OSDMeshUtils.TextShow(messageElements[3]); }
	public virtual void OSDPaper_Show()
	{
		// Indices 0 to 6 are fixed here, so this needs kTWRSZ + 2 to be at least 7. It touches
		// every piece only when kTWRSZ is 5.
		messagePaperOSDImages[0].go.active = true;
		messagePaperOSDImages[1].go.active = true;
		messagePaperOSDImages[2].go.active = true;
		messagePaperOSDImages[3].go.active = true;
		messagePaperOSDImages[4].go.active = true;
		messagePaperOSDImages[5].go.active = true;
		messagePaperOSDImages[6].go.active = true;
	}
	public virtual void OSDPaper_Hide()
	{
		messagePaperOSDImages[0].go.active = false;
		messagePaperOSDImages[1].go.active = false;
		messagePaperOSDImages[2].go.active = false;
		messagePaperOSDImages[3].go.active = false;
		messagePaperOSDImages[4].go.active = false;
		messagePaperOSDImages[5].go.active = false;
		messagePaperOSDImages[6].go.active = false;
	}	
	public virtual void OSDPaper_Set(Vector3 pos, EPAPERLENGTH num, bool sticker)
	{
		// Temp data.
		int c = 0;
		float left = 0;
		Vector3 vLine;
		int hasSomethingToAddOn = 0;	
		
		// Scales the per-piece step for each screen size. For example, a paperMiddle height of 32
		// steps 16 * 0.9375 = 15 on iPad before conversion. iPhone 5 also gets one extra middle
		// piece.
		if(taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD || taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3)
			left = 0.9375f;
		else if(taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_IPHONE_5){
			left = 0.6159769f;
			hasSomethingToAddOn = 1;	// Whats on iPhone4 isn't the same on iPhone5
		}
		else
			left = 1.0f;
		
		// Sticker?
		if(sticker)
			messagePaperOSDImages[0].go.active = true;
		else
			messagePaperOSDImages[0].go.active = false;
		
		// Top is default.
		messagePaperOSDImages[1].go.active = true;
		
		// Set the corner of the paper position.
		pos = OSDMeshUtils.FontCoord(pos);
				
		// Set Positions.
		if(taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_MAC && Screen.width != TaskManagerScript.uiSmallWindowWidth)
			messagePaperOSDImages[0].go.transform.position = pos + new Vector3(0.11f, 0.1f, 0);
		else
		messagePaperOSDImages[0].go.transform.position = pos + new Vector3(0.23f, 0.1f, 0);
	 	messagePaperOSDImages[1].go.transform.position = pos;
		
		// Set the height of the lines.
		vLine = OSDMeshUtils.FontCoord(new Vector3(0, (taskMgr.paperMiddle.height/2) * left, 0));
		// Only the vertical part of the converted offset is used, so each step moves the paper
		// straight down.
		vLine.x = 0;		
		
		// Do all pieces of paper up to the bottom piece.
		for(c = 2; c < 2 + ((int)num) + hasSomethingToAddOn; c++){
			pos = pos - vLine;
			
			messagePaperOSDImages[c].go.active = true;
			messagePaperOSDImages[c].go.transform.position = pos;
		}
		
		// Hide the rest.
		for( ; c < GameDefs.kTWRSZ + 1; c++)
			messagePaperOSDImages[c].go.active = false;
		
		// Draw the bottom one.
		vLine = OSDMeshUtils.FontCoord(new Vector3(0, (taskMgr.paperBottom.height/2) * left, 0));
		vLine.x = 0;
		// The bottom piece sits one half bottom-height below the last middle piece, so it tracks
		// how many middle pieces were shown.
		pos = pos - vLine;
		
		// Show it.
		messagePaperOSDImages[c].go.active = true;
		messagePaperOSDImages[c].go.transform.position = pos;
	}
		
	public virtual void OSDMessage_SetUsage(int num)
	{
		int c = 0;
		// Shows the first num lines and hides the rest of the four. num above 4 indexes past the
		// array, and num of 0 or less hides all.
		for(c = 0; c < num; c++){
			OSDMessage_Show(c);
		}
		for( ; c < 4; c++){
			OSDMessage_Hide(c);
		}
	}
		
	public virtual void OSDMessage_SetPosition(int ele, Vector3 pos) { 
		messageElements[ele].go.transform.position = OSDMeshUtils.FontCoord(pos);
	}
	
	///===================================================///
	/// OSD Messages!
	///===================================================///
	
	// Next turn.
	public virtual void OSDMessage_NextTurn(string pname)
	{
		float left = 0;
		
		if(taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD || taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3)
			left = 34;
		else if(taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_MAC)
			left = OSD_GetMacCenteredPosX(taskMgr.paperTop.width);
		else
			left = 10;
		
		// Need two elements.
		OSDMessage_SetUsage(2); 			
		OSDMessage_SetPosition(0, new Vector3(160, 356, 5)); 
		messageElements[0].guiText.text = pname;
		messageElements[0].guiText.anchor = TextAnchor.UpperCenter;
		OSDMessage_SetPosition(1, new Vector3(160, 306, 4)); 
		messageElements[1].guiText.text = "Your turn!";
		messageElements[1].guiText.anchor = TextAnchor.UpperCenter;
			
		// Paper is placed after the text. It shows the sticker and (int)eZERO middle pieces, plus
		// one on iPhone 5.
		OSDPaper_Set(new Vector3(left, 298, 3), EPAPERLENGTH.eZERO, true);
	}
	
	// Custom Message.
	public virtual void OSDMessage_Custom(string header, string _1, string _2, string _3)
	{
		float left = 0;
		// All four lines and the paper are placed relative to top. Lines are 16 apart, and the
		// paper corner is 48 below.
		float top = 50;
		
		if(taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD || taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3)
			left = 34;
		else if(taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_MAC)
			left = OSD_GetMacCenteredPosX(taskMgr.paperTop.width);
		else
			left = 10;

		// Show the paper.
		OSDPaper_Set(new Vector3(left, top - 48, 3), EPAPERLENGTH.eZERO, true);
		
		// Need four elements.
		OSDMessage_SetUsage(4); 
		OSDMessage_SetPosition(0, new Vector3(160, top + 10, 5)); 
		messageElements[0].guiText.text = header;
		messageElements[0].guiText.anchor = TextAnchor.UpperCenter;
		OSDMessage_SetPosition(1, new Vector3(160, top - 16, 4)); 
		messageElements[1].guiText.text = _1;
		messageElements[1].guiText.anchor = TextAnchor.UpperCenter;
		OSDMessage_SetPosition(2, new Vector3(160, top - 16 - 16, 4)); 
		messageElements[2].guiText.text = _2;
		messageElements[2].guiText.anchor = TextAnchor.UpperCenter;
		OSDMessage_SetPosition(3, new Vector3(160, top - 16 - 32, 4)); 
		messageElements[3].guiText.text = _3;
		messageElements[3].guiText.anchor = TextAnchor.UpperCenter;
	}
		
	// PN P Winner.
	public virtual void OSDMessage_PNPWinner(string pname)
	{
		float left = 0;
		
		if(taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD || taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_IPAD3)
			left = 34;
		else if(taskMgr.UIScreenSize == ScreenSize.GAME_SCREEN_MAC)
			left = OSD_GetMacCenteredPosX(taskMgr.paperTop.width);
		else
			left = 10;

		// Need two elements.
		OSDMessage_SetUsage(2); 	
		OSDMessage_SetPosition(0, new Vector3(164, 354, 5)); 
		messageElements[0].guiText.text = pname;
		messageElements[0].guiText.anchor = TextAnchor.UpperCenter;
		OSDMessage_SetPosition(1, new Vector3(160, 314, 4)); 
		messageElements[1].guiText.text = "YOU WON!";
		messageElements[1].guiText.anchor = TextAnchor.UpperCenter;
	
		OSDPaper_Set(new Vector3(left, 314, 3), EPAPERLENGTH.eTHREE, true);
	}
	
	// PN P player is Out.
	public virtual void OSDMessage_PNPIsOut(string pname)
	{
		// Need Three elements.
		OSDMessage_SetUsage(3); 
		OSDMessage_SetPosition(0, new Vector3(160, 354, 5)); 
		messageElements[0].guiText.text = pname;
		messageElements[0].guiText.anchor = TextAnchor.UpperCenter;
		OSDMessage_SetPosition(1, new Vector3(160, 314, 4)); 
		messageElements[1].guiText.text = "You're out!";
		messageElements[1].guiText.anchor = TextAnchor.UpperCenter;
		OSDMessage_SetPosition(2, new Vector3(160, 284, 4)); 
		messageElements[2].guiText.text = "Need a winner, tap to play on!";
		messageElements[2].guiText.anchor = TextAnchor.UpperCenter;
	
		// Show the paper.
		OSDPaper_Show();
	}
	
	///===================================================///
	/// ODS Utilities
	///===================================================///
	
	// Get size of quad.
	public static Vector2 ODSEle_GetSize(EHE index)
	{
		// Returns half the texture extent, not the full size.
		return eleDims[(int)index];
	}

	///===================================================///
	/// Initialise OSD Circle. Mainly for debug purposes.
	///===================================================///
	public virtual void OSD_Circle(Vector3 vPos, float fSize, int frame, Color col)
	{
		// Scale for non iPhone 5s.
		fSize *= fScale;
		
		// Half size.
		float halfSize = fSize * 0.5f;
		
		// Frig to get the right offset.
		vPos.y = Screen.height - vPos.y;
		vPos.x = vPos.x - halfSize;
		vPos.y = vPos.y - halfSize;

		// No more than 5!
		if(frame > 4) frame = 4;
		
		// Make sure we use the right texture and so on.
		Graphics.DrawTexture(new Rect(vPos.x, vPos.y, fSize, fSize), material.mainTexture, OSDMeshUtils.ELEGetRect(material, eles[13+frame]), 0,0,0,0, col);
	}
	
	///===================================================///
	/// Mac specific message windows.
	///===================================================///
	public virtual float OSD_GetMacCenteredPosX(float fWidth)
	{
		// Left edge that centres the scaled width on x = 160, the x used by the message text. For
		// example, width 256 with both scales at 1 gives 160 - 128 = 32.
		float lhs = 160.0f - (fWidth * TaskManagerScript.uiScaleFactor.x * 0.5f) * (TaskManagerScript.resolutionScale.x);
		
		return lhs;
	}
	
	///===================================================///
	/// Initialise
	///===================================================///
	public virtual void Initialise(){
		// Get main controller.
		GameObject taskMgrObj = null;
		taskMgrObj = GameObject.Find("ApplicationController");
		
		// If the controller is missing, taskMgr stays null and fScale keeps its previous value.
		// Init_OSDPaper then dereferences taskMgr.
		if(taskMgrObj){
			taskMgr = (TaskManagerScript)taskMgrObj.GetComponent(typeof(TaskManagerScript));
			
			// Scale yer shit!
			fScale = 1.0f / TaskManagerScript.resolutionScale.y;
		}
		
		// B3 stuff.
		gameFlow = (GameFlow)GameObject.Find("GameControlObj").GetComponent(typeof(GameFlow));
		towerSetUpScript = (TowerSetUp)(GameObject.Find("GameControlObj").GetComponent(typeof(TowerSetUp)));
		brickSelect = (BrickSelect)(GameObject.Find("GameControlObj").GetComponent(typeof(BrickSelect)));
		extract = (ExtractPhase)(GameObject.Find("GameControlObj").GetComponent(typeof(ExtractPhase)));
		
		///=============================================///
		/// Init the quads.
		///=============================================///
		Init_ODSQuadElements();
		
		///=============================================///
		/// Inited fonts.
		///=============================================///
		Init_ODSFont();
		
		/// Paper for messase box.
		Init_OSDPaper();	
		
		/// Init message box.
		Init_OSDMessage();
				
		// Caution stuff.
		Init_OSDCaution();
	}

	///===================================================///
	/// OSD Caution pulse visible
	///===================================================///
	public virtual void OSD_CautionShow()
	{
		// These guards allow calls before Init_OSDCaution. OSD_CautionUpdate has no such guard and
		// needs it to have run.
		if(pCautionElement != null)
			pCautionElement.go.active = true;
	}
	
	///===================================================///
	/// Hide the Caution element.
	///===================================================///
	public virtual void OSD_CautionHide()
	{
		if(pCautionElement != null)
			pCautionElement.go.active = false;
	}
	
	///===================================================///
	/// Check Caution element is visible.
	///===================================================///
	public virtual bool OSD_CautionVisible()
	{
		if(pCautionElement != null)
			return pCautionElement.go.active;
		else
			return false;
	}
	
	///===================================================///
	/// Caution Update! Show, hide etc, So much to do!!
	///===================================================///
	public virtual void OSD_CautionUpdate(Vector3 vTouchPos)
	{		
		// First check if we want to show the icon.
		bool shouldShow = false;
		
		// First check if we should be checking the show condition
		// i.e. we're in the extract selection phase and thus we should be checking
		// a new brick is selected.
		if(	OSDManager.pauseOSD.enabled == true ||
			gameFlow.GetGamePhase() == GamePhases.iCHECKGAMERESULT ||
			gameFlow.GetGamePhase() == GamePhases.iDISPLAYGAMERESULT ||
			gameFlow.GetGamePhase() == GamePhases.iINTRO ||
			gameFlow.GetGamePhase() == GamePhases.iMESSAGE ||
			gameFlow.GetGamePhase() == GamePhases.iTOPPLE ||
			gameFlow.GetGamePhase() == GamePhases.iTRANSITION ||
			gameFlow.GetGamePhase() == GamePhases.iGAMEOVER) 
			shouldShow = false;
		else{

			// We need to know that we're in the world of a brick selection.
			BrickData brickData = brickSelect.GetSelectedBrickData();
			if(brickData != null)
			{
				// If we are and the thing is second time lucky, show the icon.
				if(brickData.load == 3 && gameFlow.GetGamePhase() == GamePhases.iEXTRACT)
					shouldShow = true;
			}
		}
		
		///===================================================================================================///
		/// Check first show condition.
		///===================================================================================================///		
		if(pCautionElement.go.active != shouldShow)
		{	
			// If we need to, switch it on or off.
			pCautionElement.go.active = shouldShow;
			
			// If we want to show it and haven't seen it before.
			if (pCautionElement.go.active && !ProfileManager.GetSeenCautionLink())
			{
				// Set current position to be under finger.
				vCautionElementCurPos.x = vTouchPos.x - 32;
				vCautionElementCurPos.y = vTouchPos.y - 32;
				
				// Seen it, good.
				ProfileManager.SetSeenCautionLink(true);
			}
		}
			
		///===================================================================================================///
		/// OK check we should update the position and wobble if needs be.
		///===================================================================================================///
		if(pCautionElement.go.active == true){
			
			// Stays zero unless the wobble condition below holds.
			float vWobbleAmt = 0;
			
			// Check if we need to move it.
			if(vCautionElementCurPos.x != vCautionElementDestPos.x || 
				vCautionElementCurPos.y != vCautionElementDestPos.y)
			{
				// Yep spaggetee code time!
				Vector2 vDelta = new Vector2();
				float initialDist = 0.0f;
				float newDist = 0.0f;
				float cautionSpeed = 200.0f;
				
				// Find distance.
				vDelta.x = vCautionElementDestPos.x - vCautionElementCurPos.x;
				vDelta.y = vCautionElementDestPos.y - vCautionElementCurPos.y;
				initialDist = vDelta.sqrMagnitude;					
				vDelta.Normalize();
				
				// Update position.
				vCautionElementCurPos.x = vCautionElementCurPos.x + vDelta.x * cautionSpeed * taskMgr.RealTimerDelta();
				vCautionElementCurPos.y = vCautionElementCurPos.y + vDelta.y * cautionSpeed * taskMgr.RealTimerDelta();
				
				// Find distance.
				vDelta.x = vCautionElementCurPos.x - vCautionElementDestPos.x;
				vDelta.y = vCautionElementCurPos.y - vCautionElementDestPos.y;
				newDist = vDelta.sqrMagnitude;
				
				// We're there!
				if(newDist >= initialDist)
				{
					vCautionElementCurPos.x = vCautionElementDestPos.x;
					vCautionElementCurPos.y = vCautionElementDestPos.y;
				}
			}
			
			// Wobble amount.
			vCautionWobbleFactor.x = 0;
			vCautionWobbleFactor.y = 0;
			
			///===================================================================================================///
			/// Check is should wibble.
			///===================================================================================================///
			if(extract.interactMode == 2 && // Don't wobble unless input has already been issued.
				Mathf.Abs(towerSetUpScript.isUnstable) > 0.25f)
			{
				// Amount depending on stability shit.
				vWobbleAmt = Mathf.Min(Mathf.Abs(towerSetUpScript.isUnstable), 5) / 5;
				vWobbleAmt *= 0.66f;

				// Wobble it!
				vCautionWobbleFactor.x = Random.Range(-vWobbleAmt, vWobbleAmt) * taskMgr.RealTimerDelta();
				vCautionWobbleFactor.y = Random.Range(-vWobbleAmt, vWobbleAmt) * taskMgr.RealTimerDelta();
			}
			
			///===================================================================================================///
			/// Set position finally.
			///===================================================================================================///
			Vector3 vCautionPos = new Vector3(vCautionElementCurPos.x, vCautionElementCurPos.y, 5.0f);
			vCautionPos = OSDMeshUtils.FontCoord(vCautionPos);			
			pCautionElement.go.transform.position = vCautionPos;
			// The wobble is added after FontCoord, so it is in converted units, not screen pixels.
			pCautionElement.go.transform.position = pCautionElement.go.transform.position + new Vector3(vCautionWobbleFactor.x, vCautionWobbleFactor.y, 0);
		}
	}
	
	public virtual void Main(){}
}

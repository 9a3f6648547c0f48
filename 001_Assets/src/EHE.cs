// Index into OSDElements.eles / eleDims (38 slots, filled in this order at OSDManager.Init_ODSQuadElements).
// The HUD names OSDClassic and OSDArcade use index the same 38 slots: OSDArcade draws eles[1]..eles[8] with the sizes of
// eClockClassic, eComboScoreBar, eBrickBottom/Mid/Top, ePig, eGyroOff/eGyroOn, and OSDClassic pairs each panel quad with
// the size of its twin (ePanelLeft/eHeight, ePanelRight/eClockClassic, eReportP/ePig, eSettlingBrickBG/eSettlingText);
// the score digits are the number glyphs.
public enum EHE
{
	eTOWERFRAME1, eTOWERFRAMEGLASS1, eTOWERFRAMEGLASS2, eWEIGHTGLASS, eWEIGHT1, eWEIGHT2, eMOVEGLASS,
	ePOINTERBAR, ePOINTERSHADE, ePOINTER, ePLAYER1AVATAR, ePLAYER2AVATAR, ePLAYERTURNGLASS,
	eCIRCLE1, eCIRCLE2, eCIRCLE3, eCIRCLE4, eCIRCLE5,
	eNUMBERC, eNUMBER0, eNUMBER1, eNUMBER2, eNUMBER3, eNUMBER4, eNUMBER5, eNUMBER6, eNUMBER7, eNUMBER8, eNUMBER9,
	eNUMBERU, eNUMBERD, eNUMBERO, eNUMBERK, eNUMBERS, eNUMBERV, eNUMBERM, eStickyNote, eJengaLogo,

	ePanelLeft = 0, eHeight = 0, ePanelRight = 1, eClockClassic = 1, eComboScoreBar = 2,
	eBrickBottom = 3, eBrickMid = 4, eBrickTop = 5, ePig = 6, eReportP = 6, eGyroOff = 7, eGyroOn = 8,
	eTakePicture = 9, eReplayText = 10, eSettlingBrickBG = 12, eSettlingText = 12,
	eNumZero = eNUMBER0, e3 = eNUMBER3, e8 = eNUMBER8
}

// OSDClassic's HUD: quads of its mesh (eNUM of them; eleStatus holds their 16 start states, the touch test treats
// eBrickBottom..eScore2 as the game stats), then its name-line (NM_) and status-line (DM_) modes, 0 meaning not set yet.
// The report buttons (online pig, camera) start "hidden" (eleStatus false at 6, 7), so Init's HideElement calls leave them usable.
public enum EOSD
{
	eGameStatsPanelLeft, eGameStatsPanelRight, eGyro, eBrickBottom, eBrickMid, eBrickTop, eReportP, eReport, eScore1, eScore2,
	ePowerBar, ePowerBarMid, ePowerBarTop, ePowerBarBG, eMoveBar, eBrickWholeTop, eNUM,

	NM_HIDE = 0, NM_MOVE = 1, NM_REPLAY = 2,
	DM_HIDE = 1, DM_MOVE = 2, DM_SETTLING = 3, DM_REPLAY = 4, DM_YOUWIN = 5, DM_YOULOSE = 6
}

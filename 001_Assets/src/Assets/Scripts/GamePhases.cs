// GameFlow's phases. MoveRecorder stores the phase of a move as an int and ReplayMove compares it (its names i6_PULLOUT,
// i7_TRANS, i8_REPLACE, iGYRO_GAMEOVER and raw 4-7, 10), so extract = 6, transition = 7, replace = 8, game over = 10;
// raw 4 replays like a settling tower (WAITFORSTABLE). GroundPlane ends the game on a collapse only in phases below 10.
public enum GamePhases
{
	iIDLE = 0, iINTRO = 1, iMESSAGE = 2, iREPLAYSHOULDTOPPLE = 3, iWAITFORSTABLE = 4, iCAMERAMODE = 5,
	iEXTRACT = 6, iTRANSITION = 7, iREPLACE = 8, iTOPPLE = 9, iGAMEOVER = 10,
	iCHECKGAMERESULT = 11, iDISPLAYGAMERESULT = 12, iPAUSED = 13, iMOVEOK = 14, iMOVEREPLAY = 15, iSTART = 16,
	i6_PULLOUT = iEXTRACT, i7_TRANS = iTRANSITION, i8_REPLACE = iREPLACE, iGYRO_GAMEOVER = iGAMEOVER
}

// Menu background (Background.SetBG); eBGTYPES means none chosen yet.
public enum EBACKGROUND { eEMPTY, eTITLE, eBGTYPES }

// Strip of the OSD_Messages texture OSDArcadeText shows (ArcadeScript passes (int) value); eEleCount means none shown yet.
public enum EHTEXT { eGreat = 0, eOutstanding = 1, eAwesome = 2, eEleCount = 3 }

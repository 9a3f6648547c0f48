// kTWRSZ: middle pieces of the OSD message paper plus one; OSDElements holds kTWRSZ + 2 paper images (sticker, top,
// middles, bottom) and OSDPaper_Show/Hide address all 7 of them; the longest paper (eTHREE + 1 on iPhone 5) uses 4 middles.
public static class GameDefs
{
	public const int kTWRSZ = 5;
}

using UnityEngine;
using System.Collections.Generic;

// Social plug-in. The OS dialogs it stands for (rate-me prompt, mail, browser) are plain stand-ins:
// the rate-me prompt is recorded in Dialogs, the others open their URL through Application.OpenURL.
// Counts persist in PlayerPrefs.
public class SocialLibPlugin : MonoBehaviour
{
	public const string SUPPORT_URL = "mailto:support@gamestudio.example?subject=Jenga%20Support";
	public const string PRIVACY_POLICY_URL = "http://www.gamestudio.example/privacy";
	public const string TERMS_OF_SERVICE_URL = "http://www.gamestudio.example/terms";
	public const string CROSS_SELL_URL = "http://apps.example/artist/more-games";
	const int CROSS_SELL_APPS = 1;		// entries on the more-games page

	public static List<string> Dialogs = new List<string>();

	// The message is for a device whose settings deny Facebook access; the stand-in device never does.
	public static void SL_Init(string sFacebookDisabledMsg) {}
	public static void SL_Shutdown() { PlayerPrefs.Save(); }

	public static int SL_GetRankMeDialogShowCount() { return PlayerPrefs.GetInt("SL_RankMeShowCount"); }

	public static void SL_ShowRankMeDialog()
	{
		Dialogs.Add("RankMe");
		PlayerPrefs.SetInt("SL_RankMeShowCount", SL_GetRankMeDialogShowCount() + 1);
		PlayerPrefs.Save();
	}

	public static void SL_LaunchContactSupport() { Application.OpenURL(SUPPORT_URL); }
	public static void SL_LaunchPrivacyPolicy() { Application.OpenURL(PRIVACY_POLICY_URL); }
	public static void SL_LaunchTermsOfService() { Application.OpenURL(TERMS_OF_SERVICE_URL); }

	// New cross-sell entries until the player has looked at them.
	public static int SL_GetNewCrossSellCount() { return PlayerPrefs.GetInt("SL_CrossSellSeen") != 0 ? 0 : CROSS_SELL_APPS; }

	public static void SL_AcknowledgeCrossSell()
	{
		PlayerPrefs.SetInt("SL_CrossSellSeen", 1);
		PlayerPrefs.Save();
	}

	public static void SL_LaunchCrossSell() { Application.OpenURL(CROSS_SELL_URL); }
}

/*
 * Picks one interstitial ad to show from three sources each time the static entry point is called,
 * and asks every source that is not ready to load an ad for next time. Chartboost is never called
 * from here: its ready state is read from a PlayerPrefs flag, and a load or show request is left
 * under an action key split by multiplayer (MP) and single-player (SP). ChartboostExample.Update
 * then reads that key on a later frame, carries out the request and resets the key to 0. Appsfire
 * and FAN are driven directly through SysInfoLibPlugin calls. A uniform random number decides
 * between sources when more than one counts as ready.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static void Init(bool iPadVersion)
    {
    }

    /// <summary>
    /// Every path ends with exactly one show call or show request, except the one where nothing is
    /// ready. Each source found not ready gets a load: a plugin call for Appsfire and FAN, or an
    /// action value of 1 for Chartboost.
    /// </summary>
    public static void ShowCachedInterstitial(bool MPversion)
    {
        GameObject sceneCB = null;
        bool CBcached = false;
        sceneCB = GameObject.Find("Chartboost");
        // ChartboostExample sets this flag to 1 in didCacheInterstitial and to 0 in
        // didFailToLoadInterstitial. A key that was never written reads as 0, so on first run
        // Chartboost counts as not ready.
        int CBCachedFlag = PlayerPrefs.GetInt(MPversion ? "CBflag_MP" : "CBflag_SP");
        if (CBCachedFlag == 0)
        {
            CBcached = false;
        }
        else
        {
            CBcached = true;
        }

        bool APPSFIREcached = false;
        APPSFIREcached = SysInfoLibPlugin.SI_AppsfireGetIsInterstitialCached();

        // FAN readiness is not queried; it is taken as the opposite of the Chartboost flag, so
        // when Chartboost is ready FAN counts as not ready, and the other way round.
        bool FANcached = !CBcached;

        Debug.Log("CACHED: FAN:" + FANcached + ", CB:" + CBcached + ", APPSFIRE:" + APPSFIREcached);
        // Random.value lies in [0, 1] and the branches below compare with a strict >, so a value
        // exactly on a threshold goes to the later option.
        float randomFloat = UnityEngine.Random.value;

        Debug.Log("randomFloat = " + randomFloat);

        if (CBcached && APPSFIREcached && FANcached)
        {
            // Thirds: above 2/3 picks Chartboost, above 1/3 picks Appsfire, and anything else
            // picks FAN. For example, 0.5 picks Appsfire, and exactly 0.6666667 also picks
            // Appsfire.
            if (randomFloat > 0.6666667f)
            {
                Debug.Log("[ED:CB]AdMan: Interstitial Chartboost selected to show (C A F cached)");
                // Value 2 asks ChartboostExample.Update to call Show for this mode on its next
                // run; it clears the key back to 0 before showing.
                PlayerPrefs.SetInt(MPversion ? "CBaction_MP" : "CBaction_SP", 2);
            }
            else if (randomFloat > 0.33333334f)
            {
                Debug.Log("[ED:APPSFIRE]AdMan: Interstitial Appsfire selected to show (C A F cached)");
                SysInfoLibPlugin.SI_AppsfireShowInterstitial();
            }
            else
            {
                Debug.Log("[ED:FAN]AdMan: Interstitial FAN selected to show (C A F cached)");
                SysInfoLibPlugin.SI_FANShowInterstitial(MPversion);
            }
        }
        else if (CBcached && APPSFIREcached)
        {
            // Even split: 0.72 picks Chartboost, while exactly 0.5 picks Appsfire.
            if (randomFloat > 0.5f)
            {
                Debug.Log("[ED:CB]AdMan: Interstitial Chartboost selected to show (C A cached)");
                PlayerPrefs.SetInt(MPversion ? "CBaction_MP" : "CBaction_SP", 2);
            }
            else
            {
                Debug.Log("[ED:APPSFIRE]AdMan: Interstitial Appsfire selected to show (C A cached)");
                SysInfoLibPlugin.SI_AppsfireShowInterstitial();
            }

            Debug.Log("[ED:FAN]AdMan: FAN not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            // Runs after either choice above, so the source this branch leaves out is asked to
            // load.
            SysInfoLibPlugin.SI_FANCacheInterstitial(MPversion);
        }
        else if (CBcached && FANcached)
        {
            if (randomFloat > 0.5f)
            {
                Debug.Log("[ED:CB]AdMan: Interstitial Chartboost selected to show (C F cached)");
                PlayerPrefs.SetInt(MPversion ? "CBaction_MP" : "CBaction_SP", 2);
            }
            else
            {
                Debug.Log("[ED:FAN]AdMan: Interstitial FAN selected to show (C F cached)");
                SysInfoLibPlugin.SI_FANShowInterstitial(MPversion);
            }

            Debug.Log("[ED:APPSFIRE]AdMan: Appsfire not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            SysInfoLibPlugin.SI_AppsfireCacheInterstitial();
        }
        else if (APPSFIREcached && FANcached)
        {
            Debug.Log("[ED:CB]AdMan: Chartboost not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            // Value 1 makes ChartboostExample.Update call Cache for this mode instead of Show.
            PlayerPrefs.SetInt(MPversion ? "CBaction_MP" : "CBaction_SP", 1);

            if (randomFloat > 0.5f)
            {
                Debug.Log("[ED:APPSFIRE]AdMan: Interstitial Appsfire selected to show (A F cached)");
                SysInfoLibPlugin.SI_AppsfireShowInterstitial();
            }
            else
            {
                Debug.Log("[ED:FAN]AdMan: Interstitial FAN selected to show (A F cached)");
                SysInfoLibPlugin.SI_FANShowInterstitial(MPversion);
            }
        }
        else if (CBcached)
        {
            Debug.Log("[ED:CB]AdMan: Interstitial Chartboost to show (cached)");
            PlayerPrefs.SetInt(MPversion ? "CBaction_MP" : "CBaction_SP", 2);
            Debug.Log("[ED:APPSFIRE]AdMan: Appsfire not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            SysInfoLibPlugin.SI_AppsfireCacheInterstitial();

            Debug.Log("[ED:FAN]AdMan: FAN not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            SysInfoLibPlugin.SI_FANCacheInterstitial(MPversion);
        }
        else if (APPSFIREcached)
        {
            Debug.Log("[ED:CB]AdMan: Chartboost not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            PlayerPrefs.SetInt(MPversion ? "CBaction_MP" : "CBaction_SP", 1);
            Debug.Log("[ED:FAN]AdMan: FAN not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            SysInfoLibPlugin.SI_FANCacheInterstitial(MPversion);
            Debug.Log("[ED:CB]AdMan: Interstitial Appsfire to show (cached)");
            SysInfoLibPlugin.SI_AppsfireShowInterstitial();
        }
        else if (FANcached)
        {
            Debug.Log("[ED:CB]AdMan: Chartboost not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            PlayerPrefs.SetInt(MPversion ? "CBaction_MP" : "CBaction_SP", 1);
            Debug.Log("[ED:APPSFIRE]AdMan: Appsfire not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            SysInfoLibPlugin.SI_AppsfireCacheInterstitial();
            Debug.Log("[ED:FAN]AdMan: Interstitial FAN selected to show (F cached)");
            SysInfoLibPlugin.SI_FANShowInterstitial(MPversion);
        }
        else
        {
            // No ad is shown; all three sources are asked to load so that a later call has
            // something to pick.
            Debug.Log("[ED:CB]AdMan: Interstitial show failed: Nothing cached, (Might have been offline, recaching for next time..");
            Debug.Log("[ED:CB]AdMan: Chartboost not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            PlayerPrefs.SetInt(MPversion ? "CBaction_MP" : "CBaction_SP", 1);

            Debug.Log("[ED:APPSFIRE]AdMan: Appsfire not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            SysInfoLibPlugin.SI_AppsfireCacheInterstitial();
            Debug.Log("[ED:FAN]AdMan: FAN not cached, (Might have been offline / no interstitial returned, recaching for next time..");
            SysInfoLibPlugin.SI_FANCacheInterstitial(MPversion);
        }
    }
}

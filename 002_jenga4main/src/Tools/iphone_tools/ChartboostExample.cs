/*
 * Manages the Chartboost interstitials for the game's two modes: multiplayer (MP) uses the
 * TurnComplete location and single-player (SP) uses GameOver. Awake initialises the SDK, OnEnable
 * subscribes the handlers and requests a load for both locations, and OnDisable removes the same
 * handlers. AdManager reaches this class through PlayerPrefs. Each frame, Update reads the
 * CBaction keys, resets them to 0 and loads or shows an ad, while the load handlers write the
 * CBflag keys that AdManager reads as the ready state. Dismiss, close and click events queue a new
 * load for the same location, and a second startup load goes out after a frame-count delay.
 */
using System;
using UnityEngine;

public class ChartboostExample : MonoBehaviour
{
    /// <summary>
    /// Counts Update calls up to 1001. At 1000 a second load request goes out for both modes, after
    /// which the counter stops changing. The delay is counted in frames, so its length in seconds
    /// depends on the frame rate.
    /// </summary>
    private int firstCache = 0;
    void Awake()
    {
        Debug.Log("[CB2:CBEXAMPLE]AWAKE");
        // Unity runs Awake before OnEnable on the same object, so the SDK is initialised before
        // the handlers subscribe and before the first load requests go out.
        ChartboostSDK.CBExternal.init();
        Debug.Log("[CB2:CBEXAMPLE]INIT");
    }

    /// <summary>
    /// Every handler added here is removed in OnDisable. Adding the same delegate to an event twice
    /// makes it run twice, so keeping the two lists paired stops a disable/enable cycle from
    /// doubling each handler.
    /// </summary>
    void OnEnable()
    {
        // Listen to all impression-related events
        ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;
        ChartboostSDK.Chartboost.didCloseInterstitial += didCloseInterstitial;
        ChartboostSDK.Chartboost.didClickInterstitial += didClickInterstitial;
        ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
        ChartboostSDK.Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        ChartboostSDK.Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        ChartboostSDK.Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
        ChartboostSDK.Chartboost.didDismissMoreApps += didDismissMoreApps;
        ChartboostSDK.Chartboost.didCloseMoreApps += didCloseMoreApps;
        ChartboostSDK.Chartboost.didClickMoreApps += didClickMoreApps;
        ChartboostSDK.Chartboost.didCacheMoreApps += didCacheMoreApps;
        ChartboostSDK.Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
        ChartboostSDK.Chartboost.didDisplayMoreApps += didDisplayMoreApps;
        ChartboostSDK.Chartboost.didFailToRecordClick += didFailToRecordClick;
        ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        ChartboostSDK.Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        ChartboostSDK.Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        ChartboostSDK.Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        ChartboostSDK.Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        ChartboostSDK.Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        ChartboostSDK.Chartboost.didCacheInPlay += didCacheInPlay;
        ChartboostSDK.Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;
        ChartboostSDK.Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
        ChartboostSDK.Chartboost.willDisplayVideo += willDisplayVideo;


        // We want to cache these locations at startup and have the chartboost manager cache them when impressions are dismissed

        Cache(true); //for MP
        // The loads for both modes are requested after subscribing, so their didCacheInterstitial
        // or didFailToLoadInterstitial results reach the handlers that set the CBflag keys.
        Cache(false); //for SP
    }

    void Update()
    {
        //safety timer to make sure we don't cache till the initialization has happened.
        if (firstCache <= 1000)
        {
            // Trace: the counter starts at 0 and is incremented after this check, so the load
            // happens on the 1001st Update. The counter then reads 1001, and the outer test fails
            // from then on.
            if (firstCache == 1000)
            {
                Cache(true); //call here and we can rest assured we will have the ads cached earlier. Seems to work better.
                Cache(false);
            }
            ++firstCache;
        }

        // These keys are polled on every Update, so a request written by AdManager is carried out
        // on this component's next Update. A key that was never written reads as 0 and is ignored.
        int actionFlagMP = PlayerPrefs.GetInt("CBaction_MP");
        int actionFlagSP = PlayerPrefs.GetInt("CBaction_SP");

        if (actionFlagMP > 0)
        {
            // The key is cleared before acting, so each request runs once. Any positive value
            // other than 1 or 2 is also cleared but does nothing, and negative values are neither
            // cleared nor acted on.
            PlayerPrefs.SetInt("CBaction_MP", 0);

            if (actionFlagMP == 1)
            {
                Debug.Log("[CB2:PP]CACHE");
                Cache(true);
            }
            else if (actionFlagMP == 2)
            {
                Debug.Log("[CB2:PP]SHOW");
                Show(true);
            }
        }

        if (actionFlagSP > 0)
        {
            // SP is handled the same way as MP and independently of it, so both modes can be
            // served in the same frame.
            PlayerPrefs.SetInt("CBaction_SP", 0);

            if (actionFlagSP == 1)
            {
                Debug.Log("[CB2:PP]CACHE");
                Cache(false);
            }
            else if (actionFlagSP == 2)
            {
                Debug.Log("[CB2:PP]SHOW");
                Show(false);
            }
        }
    }

    /// <summary>
    /// Asks the SDK directly whether an interstitial is loaded for the mode's location, instead of
    /// reading the CBflag keys that AdManager relies on.
    /// </summary>
    public bool GetCached(bool MPversion)
    {
        if (MPversion)
        {
            Debug.Log("[CB2]GETCACHED - MP");
            return ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.TurnComplete);
        }
        else
        {
            Debug.Log("[CB2]GETCACHED - SP");
            return ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.GameOver);
        }

    }

    /// <summary>
    /// Showing leaves the CBflag key unchanged; in this class that key goes to 0 only in
    /// didFailToLoadInterstitial. Re-caching after the ad is left to the dismiss, close and click
    /// handlers.
    /// </summary>
    public void Show(bool MPversion)
    {
        if (MPversion)
        {
            Debug.Log("[CB2]SHOW - MP");
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.TurnComplete);
        }
        else
        {
            Debug.Log("[CB2]SHOW - SP");
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.GameOver);
        }
    }

    /// <summary>
    /// Only requests a load; the outcome arrives later through didCacheInterstitial or
    /// didFailToLoadInterstitial, which update the matching CBflag key.
    /// </summary>
    public void Cache(bool MPversion)
    {
        if (MPversion)
        {
            Debug.Log("[CB2]CACHE - MP");
            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.TurnComplete);
        }
        else
        {
            Debug.Log("[CB2]CACHE - SP");
            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.GameOver);
        }

    }

    void OnGUI()
    {
        // GUI.enabled is shared immediate-mode GUI state; while an impression is visible it is
        // false, which disables GUI controls drawn while it holds.
        GUI.enabled = !ChartboostSDK.Chartboost.isImpressionVisible();
    }

    /// <summary>
    /// Static, so callers can check for a visible impression without holding a reference to this
    /// component.
    /// </summary>
    public static bool IsInterstitialVisible()
    {
        return ChartboostSDK.Chartboost.isImpressionVisible();
    }

    /// <summary>
    /// Removes exactly the handlers that OnEnable added, so the SDK's static events stop calling
    /// into this object once it is disabled or destroyed.
    /// </summary>
    void OnDisable()
    {
        // Remove event handlers

        ChartboostSDK.Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        ChartboostSDK.Chartboost.didDismissInterstitial -= didDismissInterstitial;
        ChartboostSDK.Chartboost.didCloseInterstitial -= didCloseInterstitial;
        ChartboostSDK.Chartboost.didClickInterstitial -= didClickInterstitial;
        ChartboostSDK.Chartboost.didCacheInterstitial -= didCacheInterstitial;
        ChartboostSDK.Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
        ChartboostSDK.Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        ChartboostSDK.Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
        ChartboostSDK.Chartboost.didDismissMoreApps -= didDismissMoreApps;
        ChartboostSDK.Chartboost.didCloseMoreApps -= didCloseMoreApps;
        ChartboostSDK.Chartboost.didClickMoreApps -= didClickMoreApps;
        ChartboostSDK.Chartboost.didCacheMoreApps -= didCacheMoreApps;
        ChartboostSDK.Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
        ChartboostSDK.Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
        ChartboostSDK.Chartboost.didFailToRecordClick -= didFailToRecordClick;
        ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        ChartboostSDK.Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        ChartboostSDK.Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        ChartboostSDK.Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
        ChartboostSDK.Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        ChartboostSDK.Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
        ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        ChartboostSDK.Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        ChartboostSDK.Chartboost.didCacheInPlay -= didCacheInPlay;
        ChartboostSDK.Chartboost.didFailToLoadInPlay -= didFailToLoadInPlay;
        ChartboostSDK.Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;
        ChartboostSDK.Chartboost.willDisplayVideo -= willDisplayVideo;
    }

    // Fires when an interstitial fails to load
    void didFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
    {
        // Any location other than TurnComplete clears the SP flag, so SP covers GameOver and any
        // other location that reports here. With the flag at 0, AdManager treats Chartboost as not
        // ready and writes a load request.
        if (location == ChartboostSDK.CBLocation.TurnComplete)
        {
            Debug.Log(String.Format("didFailToLoadInterstitial MP: {0} at location {1}", error, location));
            PlayerPrefs.SetInt("CBflag_MP", 0);
        }
        else
        {
            Debug.Log(String.Format("didFailToLoadInterstitial MP: {0} at location {1}", error, location));
            PlayerPrefs.SetInt("CBflag_SP", 0);
        }
    }

    // Fires when an interstitial is closed
    void didDismissInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("didDismissInterstitial: " + location);
        // Queues a new load for the same location, so once didCacheInterstitial fires, the next
        // AdManager call can find Chartboost ready again.
        ChartboostSDK.Chartboost.cacheInterstitial(location);
    }

    // Fires when an interstitial is closed
    void didCloseInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("didCloseInterstitial: " + location);
        // Re-caches the location, the same as on dismiss.
        ChartboostSDK.Chartboost.cacheInterstitial(location);
    }

    // Fires when the player clicks on an interstitial
    void didClickInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("didClickInterstitial: " + location);
        // A click also queues a new load for that location.
        ChartboostSDK.Chartboost.cacheInterstitial(location);
    }

    // Fires when an interstitial is successfully loaded
    void didCacheInterstitial(ChartboostSDK.CBLocation location)
    {
        // Sets the ready flag that AdManager reads: CBflag_MP for TurnComplete, and CBflag_SP for
        // any other location.
        if (location == ChartboostSDK.CBLocation.TurnComplete)
        {
            Debug.Log("[EM:CB2]didCacheInterstitial - MP: " + location);
            PlayerPrefs.SetInt("CBflag_MP", 1);
        }
        else
        {
            Debug.Log("[EM:CB2]didCacheInterstitial - SP: " + location);
            PlayerPrefs.SetInt("CBflag_SP", 1);
        }
    }

    // Return false to disallow showing an interstitial
    bool shouldDisplayInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("shouldDisplayInterstitial: " + location);
        // Returns true every time, so this handler never blocks a Show call.
        return true;
    }

    // Fires when an interstitial succesfully loads
    void didDisplayInterstitial(ChartboostSDK.CBLocation location)
    {
        Debug.Log("didDisplayInterstitial: " + location);
    }

    // Fires when an impression fails to load
    void didFailToLoadMoreApps(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
    {
        // More Apps events are only logged; nothing in this class requests or re-caches More Apps
        // impressions, and no PlayerPrefs key changes.
        Debug.Log(String.Format("didFailToLoadMoreApps: {0} at location: {1}", error, location));
    }

    // Fires when an impression is closed
    void didDismissMoreApps(ChartboostSDK.CBLocation location)
    {
        Debug.Log(String.Format("didDismissMoreApps at location: {0}", location));
    }

    // Fires when an impression is closed
    void didCloseMoreApps(ChartboostSDK.CBLocation location)
    {
        Debug.Log(String.Format("didCloseMoreApps at location: {0}", location));
    }

    // Fires when the player clicks on an impression
    void didClickMoreApps(ChartboostSDK.CBLocation location)
    {
        Debug.Log(String.Format("didClickMoreApps at location: {0}", location));
    }

    // Fires when an impression is successfully loaded
    void didCacheMoreApps(ChartboostSDK.CBLocation location)
    {
        Debug.Log(String.Format("didCacheMoreApps at location: {0}", location));
    }

    // Return false to disallow showing an impression
    bool shouldDisplayMoreApps(ChartboostSDK.CBLocation location)
    {
        Debug.Log(String.Format("shouldDisplayMoreApps at location: {0}", location));
        // Returns true every time, so More Apps impressions are never blocked here.
        return true;
    }

    // Fires when an impression succesfully loads
    void didDisplayMoreApps(ChartboostSDK.CBLocation location)
    {
        Debug.Log("didDisplayMoreApps: " + location);
    }

    void didFailToRecordClick(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
    {
        // Only logged; the failure changes no flag and starts no new load.
        Debug.Log(String.Format("didFailToRecordClick: {0} at location: {1}", error, location));
    }

    void didFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
    {
        // Rewarded video events are logged but change no PlayerPrefs key, and nothing in this
        // class requests a rewarded video.
        Debug.Log(String.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
    }

    // Fires when an RV is closed
    void didDismissRewardedVideo(ChartboostSDK.CBLocation location)
    {
        Debug.Log("didDismissRewardedVideo: " + location);
    }

    // Fires when an RV is closed
    void didCloseRewardedVideo(ChartboostSDK.CBLocation location)
    {
        Debug.Log("didCloseRewardedVideo: " + location);
    }

    // Fires when the player clicks on an RV
    void didClickRewardedVideo(ChartboostSDK.CBLocation location)
    {
        Debug.Log("didClickRewardedVideo: " + location);
    }

    // Fires when an RV is successfully loaded
    void didCacheRewardedVideo(ChartboostSDK.CBLocation location)
    {
        Debug.Log("didCacheRewardedVideo: " + location);
    }

    // Return false to disallow showing an RV
    bool shouldDisplayRewardedVideo(ChartboostSDK.CBLocation location)
    {
        Debug.Log("shouldDisplayRewardedVideo: " + location);
        // Returns true every time, so rewarded video is never blocked here.
        return true;
    }

    // Fires when a rewarded video has been completed, you can process the reward to your user here
    void didCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward)
    {
        // The reward amount is only logged; this class grants nothing.
        Debug.Log(String.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
    }

    // Fires when an RV succesfully loads
    void didDisplayRewardedVideo(ChartboostSDK.CBLocation location)
    {
        Debug.Log("didDisplayRewardedVideo: " + location);
    }

    void didCacheInPlay(ChartboostSDK.CBLocation location)
    {
        // InPlay events are only logged and change no state.
        Debug.Log("didCacheInPlay called: " + location);
    }

    /*
	 * didFailToLoadInPlay
	 *
	 * This will be called when a Chartboost InPlay object fails to load or when there are no
	 * InPlay objects to display.  If possible, you should hide the area where the InPlay would
	 * display when you receive this event.
	 */
    void didFailToLoadInPlay(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
    {
        Debug.Log(String.Format("didFailToLoadInPlay: {0} at location: {1}", error, location));
    }

    void didPauseClickForConfirmation()
    {
        // Only logged; no flag or GUI state changes.
        Debug.Log("didPauseClickForConfirmation called");
    }

    void willDisplayVideo(ChartboostSDK.CBLocation location)
    {
        // Only logged; nothing is changed before the video starts.
        Debug.Log("willDisplayVideo: " + location);
    }
}

// Stand-in for the Chartboost SDK (namespace ChartboostSDK), only the members ChartboostExample.cs uses.
// No ad network: caching an interstitial marks it cached and raises didCacheInterstitial; showing one records it
// in Shown and runs the display sequence (shouldDisplay, didDisplay, then didDismiss as the player closes it).
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation GameOver = new CBLocation("Game Over");
		public static readonly CBLocation TurnComplete = new CBLocation("Turn Complete");

		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public enum CBImpressionError { NoAdFound }

	public static class CBExternal
	{
		public static void init() {}
	}

	public static class Chartboost
	{
		// Interstitials shown, by location, in order.
		public static readonly List<CBLocation> Shown = new List<CBLocation>();
		static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();

		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
		public static event Action<CBLocation> didDismissMoreApps;
		public static event Action<CBLocation> didCloseMoreApps;
		public static event Action<CBLocation> didClickMoreApps;
		public static event Action<CBLocation> didCacheMoreApps;
		public static event Func<CBLocation, bool> shouldDisplayMoreApps;
		public static event Action<CBLocation> didDisplayMoreApps;
		public static event Action<CBLocation, CBImpressionError> didFailToRecordClick;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation> didCacheInPlay;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay;
		public static event Action didPauseClickForConfirmation;
		public static event Action<CBLocation> willDisplayVideo;

		/// <summary>
		/// Caching takes effect at once and didCacheInterstitial is raised inside this call,
		/// whereas the Chartboost SDK loads the ad over the network and raises the event later.
		/// </summary>
		public static void cacheInterstitial(CBLocation location)
		{
			cached.Add(location);
			if (didCacheInterstitial != null) didCacheInterstitial(location);
		}

		public static bool hasInterstitial(CBLocation location) { return cached.Contains(location); }

		public static void showInterstitial(CBLocation location)
		{
			if (!cached.Remove(location))
			{
				if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
				return;
			}
			if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location))
				return;
			Shown.Add(location);
			if (didDisplayInterstitial != null) didDisplayInterstitial(location);
			// didDismissInterstitial follows didDisplayInterstitial within the same call, and
			// didCloseInterstitial is never raised; in the Chartboost SDK both come later, when
			// the player closes the ad.
			if (didDismissInterstitial != null) didDismissInterstitial(location);
		}

		// The stand-in's impressions close at once, so none is ever on screen between frames.
		public static bool isImpressionVisible() { return false; }
	}
}

using UnityEngine;
using System;

[Serializable]
public class ChartboostBridge : MonoBehaviour		 {
	public bool interstitialNeedsShowing = false;	///< Does the interstitial need to be shown
	public bool interstitialIsCached = false;		///< Is the interstitial cached

    /// <summary>
    /// Empty here; virtual so a subclass can supply the behaviour.
    /// </summary>
    public virtual void Main() {
    }
}

// Stand-in for the Unity engine's iPhone API: the network is reachable; the licence (genuine) check is available and
// always answers "not genuine" (a stand-in build is never the genuine App Store binary). Not configurable.
namespace UnityEngine
{
	public enum iPhoneNetworkReachability { None = 0, NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaWiFiNetwork = 2 }

	public static class iPhoneSettings
	{
		public static iPhoneNetworkReachability internetReachability { get { return iPhoneNetworkReachability.ReachableViaWiFiNetwork; } }
	}

	public static class iPhoneUtils
	{
		public static bool isApplicationGenuineAvailable { get { return true; } }
		public static bool isApplicationGenuine { get { return false; } }
	}
}

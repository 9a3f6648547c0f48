/*
 * Exposes a push and local notification API as public static methods, with each int getter
 * returning 0, each string getter returning null and each void method doing nothing, whatever
 * arguments it gets. No state is kept between calls, so call order never matters and a value
 * passed to a setter is not returned by the matching getter.
 */
using UnityEngine;

/// <summary>
/// All members are static, so callers use them through the class without an instance attached to a
/// GameObject.
/// </summary>
public class PNSPlugin : MonoBehaviour
{
	/// <summary>
	/// Returns 0, so a loop from index 0 up to this count never reaches the per-index getters
	/// below.
	/// </summary>
	public static int PN_GetPushNotificationCount()
	{
		return 0;
	}

	public static string PN_GetNotificationAlert( int iNotificationIndex )
	{
		return null;
	}

	public static string PN_GetNotificationBadge( int iNotificationIndex )
	{
		return null;
	}

	public static string PN_GetNotificationSound( int iNotificationIndex )
	{
		return null;
	}

	public static string PN_GetNotificationCustomVal( int iNotificationIndex )
	{
		return null;
	}

	public static string PN_GetNotificationViewText( int iNotificationIndex )
	{
		return null;
	}

	public static int PN_GetNotificationBeenSeen( int iNotificationIndex )
	{
		return 0;
	}

	/// <summary>
	/// Has no effect, so PN_GetNotificationBeenSeen still returns 0 for the same index afterwards.
	/// </summary>
	public static void PN_SetNotificationBeenSeen( int iNotificationIndex, int bBeenSeen )
	{
	}

	// Push Alerts
	public static void PN_ClearNotification( int iNotificationIndex )
	{
	}

	public static int PN_AlertsEnabled()
	{
		return 0;
	}

	// Push Sounds
	public static int PN_SoundsEnabled()
	{
		return 0;
	}

	// Push Badges
	public static int PN_BadgesEnabled()
	{
		return 0;
	}

	/// <summary>
	/// Has no effect, so PN_GetBadgeNumber returns 0 after any call here.
	/// </summary>
	public static void PN_SetBadgeNumber( int iBadgeNumber )
	{
	}

	public static int PN_GetBadgeNumber()
	{
		return 0;
	}

	// Alerts
	public static int PN_AlertOpen()
	{
		return 0;
	}

	public static int PN_GetAlertResult()
	{
		return 0;
	}

	/// <summary>
	/// Has no effect, so PN_GetAlertResult keeps returning 0 after it.
	/// </summary>
	public static void PN_AcknowledgeAlertResult()
	{
	}	

	public static void PN_ShowAlert( int iNotificationIndex )
	{
	}


	// Local notifications

	public static void PN_ScheduleLocalNotificationAtDateTime(
		string	pAlert,
        int	iDay,
        int	iMonth,
        int	iYear,
        int	iHour,
        int	iMinute,
        int	eReschedule,
        int	iBadge,
        string	pSoundName,
        string	pCustomVal,
        string  pActionText,
        int	bShowAction,
        int bShowNow
	)
	{
	}

	// Seconds from now in future
	public static void PN_ScheduleLocalNotificationAtSecondsFromNow(
		string	pAlert,
        int	iSeconds,
        int	eReschedule,
        int	iBadge,
        string	pSoundName,
        string	pCustomVal,
        string  pActionText,
        int	bShowAction,
        int bShowNow
	)
	{
	}

	/// <summary>
	/// Returns 0 even right after either schedule method is called, so code listing scheduled
	/// notifications sees none.
	/// </summary>
	public static int PN_GetLocalNotificationCount()
	{
		return 0;
	}

	public static void PN_CancelLocalNotification( int iIndex )
	{
	}

	public static string PN_GetLocalNotificationAlert( int iIndex )
	{
		return null;
	}

	public static string PN_GetLocalNotificationAlertAction( int iIndex )
	{
		return null;
	}

   	public static int PN_GetLocalNotificationHasAction( int iIndex )
	{
		return 0;
	}

	public static int PN_GetLocalNotificationBadgeNumber( int iIndex )
	{
		return 0;
	}

	public static string PN_GetLocalNotificationCustomVal( int iIndex)
	{
		return null;
	}

    public static int PN_GetLocalNotificationDateDay( int iIndex )
	{
		return 0;
	}

	public static int PN_GetLocalNotificationDateMonth( int iIndex )
	{
		return 0;
	}

    public static int PN_GetLocalNotificationDateYear( int iIndex )
	{
		return 0;
	}

    public static int PN_GetLocalNotificationDateHour( int iIndex )
	{
		return 0;
	}

    public static int PN_GetLocalNotificationDateMinute( int iIndex )
	{
		return 0;
	}

    /// <summary>
    /// Returns 0 for any string, null or empty included.
    /// </summary>
    public static int PN_FindLocalNotificationCustomVal( string pCustomVal )
	{
		return 0;
	}

	/// <summary>
	/// Has an empty body, so it produces no output.
	/// </summary>
	public static void PN_ListLocalNotifications()
	{
	}
   
}

/*
 * Session and event logging stubs: every method body is empty, so no session or event is recorded.
 */
using UnityEngine;

public class MetricsPlugin : MonoBehaviour
{	
    public static void MP_StartSession() { }

    public static void MP_RestartSession() { }

    public static void MP_EndSession() { }

    public static void MP_LogEvent(string sEventName, string sParameters, int bTimed) { }

    public static void MP_EndTimedLogEvent(string sEventName, string sParameters)  { }

    public static void MP_SetEventLogging( int bEnabled) { }
}

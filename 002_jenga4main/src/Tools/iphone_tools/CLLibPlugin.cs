/*
 * Gives fixed answers to mail and contacts queries: both mail-support checks return 1, both result
 * getters return 3, and the contacts value getter returns a fixed string. Init, shutdown,
 * open-contacts and the acknowledge calls do nothing.
 */
using UnityEngine;

//CLLibPlugin is currently only a dummy generic library interface usable on the iPhone

public class CLLibPlugin : MonoBehaviour
{
    public static void CL_Init()
    {
    }

    public static void CL_Shutdown()
    {
    }

    public static int CL_IsComposeMailSupported()
    {
        return 1;
    }

    public static int CL_CanComposeMail()
    {
        return 1;
    }

    public static void CL_TriggerComposeMail(string pszMailToRecip, string pszMailCcRecip, string pszMailBccRecip, string pszMailSubject, string pszMailBody, bool bIsHtml, string pszAttachFilename, string pszAttachMime, string pszAttachTitle)
    {
        // Builds a URL of the form mailto:to?subject=…&body=… from the arguments exactly as passed
        // and hands it to Application.OpenURL. The call returns at once, and the result getter
        // keeps returning 3 whatever happens.
        Application.OpenURL("mailto:" + pszMailToRecip + "?subject=" + pszMailSubject + "&body=" + pszMailBody);
    }

    public static int CL_GetTriggerComposeMailResult()
    {
        return 3;
    }

    public static void CL_AcknowledgeTriggerComposeMailResult()
    {
    }

    public static void CL_TriggerOpenContacts()
    {
    }

    public static int CL_GetTriggerOpenContactsResult()
    {
        return 3;
    }

    public static string CL_GetTriggerOpenContactsValue()
    {
        return "contact@mail.example";
    }

    public static void CL_AcknowledgeTriggerOpenContactsResult()
    {
    }
}

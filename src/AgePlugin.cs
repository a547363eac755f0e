/*
 * Static platform hooks that mostly just report success. Opening an external URL instead records a
 * quit event through G and then closes the application.
 */
using UnityEngine;

// Plugins

public static class AgePlugin
{
    public static bool Application_CanOpenExternalUrl()
    {
        return true;
    }

    public static void Application_OpenExternalUrl()
    {
        G.TrackEvent("AGE", "Menu_Main_Quit", 0.0f);

        Application.Quit();
    }

    public static bool GetSocialPlatform()
    {
        return true;
    }

    public static bool GetGamingPlatform()
    {
        return true;
    }

    public static bool AppleApp_SetStoreUrl(int index, string url)
    {
        return true;
    }

    public static bool Callback(string param1, string param2)
    {
        return true;
    }
}

// Stand-in for the UniAndroidPermission plug-in (device runtime permissions): the device's answers are public static settings.
using System;
using UnityEngine;

public enum AndroidPermission
{
    WRITE_EXTERNAL_STORAGE
}

public static class UniAndroidPermission
{
    // Host settings: whether the permission is held now, what the player answers when asked,
    // and whether a refusal also ticks "never ask again".
    public static bool Permitted = true;
    public static bool AllowOnRequest = true;
    public static bool NeverAskAgainOnDeny = false;

    public static bool IsPermitted(AndroidPermission permission)
    {
        return Permitted;
    }

    public static void RequestPremission(AndroidPermission permission, Action onAllow, Action<bool> onDeny)
    {
        Debug.Log("UniAndroidPermission: request " + permission + " -> " + (AllowOnRequest ? "allowed" : "denied"));
        if (AllowOnRequest)
        {
            Permitted = true;
            if (onAllow != null)
            {
                onAllow();
            }
        }
        else if (onDeny != null)
        {
            onDeny(NeverAskAgainOnDeny);
        }
    }
}

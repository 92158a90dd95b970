// Stand-in for the Android native alert plug-in (device dialog): logs the alert; the device "presses" OK on the following frame, or the host calls PressOk.
using System;
using UnityEngine;

public class AndroidAlertMain
{
    // Host setting: false leaves the alert open until the host calls PressOk.
    public static bool AutoPressOk = true;

    private static AndroidAlertMain _instance;

    public static AndroidAlertMain Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AndroidAlertMain();
            }
            return _instance;
        }
    }

    public event Action OkButtonPressed;

    private bool _showing;
    private bool _waiting;

    public void ShowAlertOk(string title, string text, string ok)
    {
        Debug.Log("AndroidAlert: [" + title + "] " + text + " [" + ok + "]");
        _showing = true;
        if (AutoPressOk && !_waiting)
        {
            _waiting = true;
            Host.Updating += PressOkOnFrame;
        }
    }

    // Host-facing: the player presses OK on the open alert.
    public void PressOk()
    {
        if (!_showing)
        {
            return;
        }
        _showing = false;
        Debug.Log("AndroidAlert: OK");
        if (OkButtonPressed != null)
        {
            OkButtonPressed();
        }
    }

    private void PressOkOnFrame()
    {
        Host.Updating -= PressOkOnFrame;
        _waiting = false;
        PressOk();
    }
}

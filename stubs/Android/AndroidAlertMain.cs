// Stand-in for the Android native alert plug-in (device dialog): logs the alert; the device "presses" OK on the following frame.
using System;
using UnityEngine;

public class AndroidAlertMain
{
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

    private bool _waiting;

    public void ShowAlertOk(string title, string text, string ok)
    {
        Debug.Log("AndroidAlert: [" + title + "] " + text + " [" + ok + "]");
        if (!_waiting)
        {
            _waiting = true;
            Host.Updating += PressOkOnFrame;
        }
    }

    private void PressOkOnFrame()
    {
        Host.Updating -= PressOkOnFrame;
        _waiting = false;
        Debug.Log("AndroidAlert: OK");
        if (OkButtonPressed != null)
        {
            OkButtonPressed();
        }
    }
}

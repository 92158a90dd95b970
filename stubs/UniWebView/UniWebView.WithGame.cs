// Stand-in for the UniWebView plug-in (web view): records and logs the URL it loads; the host delivers page messages through ReceiveMessage, and the back key asks to close.
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public UniWebViewEdgeInsets insets;
    public bool toolBarShow;
    public bool autoShowWhenLoadComplete = true;
    public string url;

    public event Action<UniWebView, UniWebViewMessage> OnReceivedMessage;
    public event Func<UniWebView, bool> OnWebViewShouldClose;

    private bool _shown;

    public void SetShowSpinnerWhenLoading(bool show)
    {
    }

    public void Load(string url)
    {
        this.url = url;
        Debug.Log("UniWebView: load " + url);
        if (autoShowWhenLoadComplete)
        {
            Show(false, UniWebViewTransitionEdge.None, 0f, null);
        }
    }

    public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        _shown = true;
        Debug.Log("UniWebView: show " + url);
        if (finishAction != null)
        {
            finishAction();
        }
    }

    public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        _shown = false;
        Debug.Log("UniWebView: hide " + url);
        if (finishAction != null)
        {
            finishAction();
        }
    }

    // Host-facing: the page sends a message ("uniwebview://path?args" or plain "path").
    public void ReceiveMessage(string rawMessage)
    {
        Debug.Log("UniWebView: message " + rawMessage);
        if (OnReceivedMessage != null)
        {
            OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
        }
    }

    private void Update()
    {
        if (_shown && Input.GetKeyDown(KeyCode.Escape))
        {
            bool close = OnWebViewShouldClose == null || OnWebViewShouldClose(this);
            if (close && _shown)
            {
                Hide(false, UniWebViewTransitionEdge.None, 0f, null);
            }
        }
    }
}

// Stand-in for the UniWebView plug-in (web view): the message a page sends to the game, and the view's edge insets.
using System;
using System.Collections.Generic;

public class UniWebViewMessage
{
    public string rawMessage { get; private set; }
    public string path { get; private set; }
    public Dictionary<string, string> args { get; private set; }

    // "uniwebview://path?key=value&..." or plain "path?key=value&...".
    public UniWebViewMessage(string rawMessage)
    {
        this.rawMessage = rawMessage;
        args = new Dictionary<string, string>();

        string rest = rawMessage ?? "";
        // A message without "://" counts as a bare path here, while UniWebView's own message
        // parser expects a scheme and logs an error for a message without one.
        int scheme = rest.IndexOf("://", StringComparison.Ordinal);
        if (scheme >= 0)
        {
            rest = rest.Substring(scheme + 3);
        }

        int query = rest.IndexOf('?');
        path = Uri.UnescapeDataString(query >= 0 ? rest.Substring(0, query) : rest);
        if (query < 0)
        {
            return;
        }

        foreach (string pair in rest.Substring(query + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
            args[key] = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : "";
        }
    }
}

public struct UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
    {
        this.top = top;
        this.left = left;
        this.bottom = bottom;
        this.right = right;
    }
}

/*
 * Serializable holder for an analytics preload tracking id, which also starts an empty
 * string-to-string dictionary for extra info.
 */
using System.Collections.Generic;

[System.Serializable]
public struct YandexAppMetricaPreloadInfo
{
    public string TrackingId { get; private set; }
    public Dictionary<string, string> AdditionalInfo { get; private set; }

    public YandexAppMetricaPreloadInfo(string trackingId)
    {
        TrackingId = trackingId;
        AdditionalInfo = new Dictionary<string, string>();
    }
}

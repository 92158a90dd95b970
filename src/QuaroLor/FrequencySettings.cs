/*
 * Fetches display-frequency limits from the banner server and hands them to a caller-supplied
 * callback as a FrequencySettings whose values callers can't change. The coroutine waits until the
 * network is reachable, sends one request built by BannerRequestBuilder and, on success, parses
 * the JSON body. On a request error it only logs, and the callback is not called. A static flag
 * stops a second download from starting while one runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace QuaroLor
{
    internal class FrequencySettings
    {
        public bool Enabled { get; private set; }
        public int IntervalBetweenBanners { get; private set; }
        public int MaxBannersPerSession { get; private set; }
        public int IntervalBetweenVideos { get; private set; }
        public int MaxVideosPerSession { get; private set; }
        public int IntervalBetweenExternals { get; private set; }
        public int MaxExternalsPerSession { get; private set; }

        public static IEnumerator DownloadBannerFrequency(Action<FrequencySettings> callback)
        {
            // A call made while another download runs ends at once without invoking its own
            // callback.
            if (_updateInProgress)
            {
                yield break;
            }
            _updateInProgress = true;
            // Reachability is polled every 30 seconds with no time limit, so the coroutine can
            // wait indefinitely while offline.
            while (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("Internet is not reachable");
                yield return new WaitForSeconds(30);
            }
            var siteUrl = BannerRequestBuilder.GetFrequenceUrl();
            Debug.Log("[Banner] Trying to get banner frequency from: " + siteUrl);
            var request = new WWW(siteUrl);
            yield return request;
            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.LogWarning("[Banner] Can't get banner frequency: " + request.error + ". Responce: " + request.text);
            }
            else
            {
                Debug.Log("[Banner] Got responce: " + request.text);
                var parsedSettings = ParseFrequencySettings(request.text);
                // Invoked even when parsing failed, with whatever fields were filled before the
                // failure.
                callback(parsedSettings);
            }
            _updateInProgress = false;
        }

        /// <summary>
        /// Static, so it is shared by all callers, and it is cleared only when a coroutine reaches
        /// its end.
        /// </summary>
        private static bool _updateInProgress = false;

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Status: " + Enabled);
            sb.AppendLine("Interval between banners: " + IntervalBetweenBanners);
            sb.AppendLine("Max banners per session: " + MaxBannersPerSession);
            sb.AppendLine("Interval between videos: " + IntervalBetweenVideos);
            sb.AppendLine("Max videos per session: " + MaxVideosPerSession);
            sb.AppendLine("Interval between external banners: " + IntervalBetweenExternals);
            sb.AppendLine("Max external banners per session: " + MaxExternalsPerSession);
            return sb.ToString();
        }

        private static FrequencySettings ParseFrequencySettings(string json)
        {
            var settings = new FrequencySettings();
            try
            {
                // A missing key throws KeyNotFoundException, which is caught below. Fields
                // assigned before it keep their parsed values and the rest stay false or zero; for
                // example, a body without "frequence_video_time" keeps the banner settings, but
                // the video and external settings are zero.
                var jsonObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                settings.Enabled = Convert.ToBoolean(jsonObj["status"]);
                settings.IntervalBetweenBanners = Convert.ToInt32(jsonObj["frequence_banner_time"]);
                settings.MaxBannersPerSession = Convert.ToInt32(jsonObj["frequence_banner_session"]);
                settings.IntervalBetweenVideos = Convert.ToInt32(jsonObj["frequence_video_time"]);
                settings.MaxVideosPerSession = Convert.ToInt32(jsonObj["frequence_video_session"]);
                settings.IntervalBetweenExternals = Convert.ToInt32(jsonObj["frequence_other_time"]);
                settings.MaxExternalsPerSession = Convert.ToInt32(jsonObj["frequence_other_session"]);
            }
            catch (Exception e)
            {
                Debug.LogError("[Banner] Can't parse frequence request! " + e.Message);
            }
            return settings;
        }
    }
}

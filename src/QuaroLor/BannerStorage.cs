/*
 * Keeps the current banner list, downloads each banner's image and video into PictureCache, and
 * picks the least recently shown banner whose files are on disk. PutBannerMetadata replaces the
 * list, restores show times saved in PlayerPrefs and starts two download coroutines on
 * QuaroLorMain's instance. GetBannerToShow serves image-only entries, and GetVideoToShow serves
 * entries with both a cached video and a cached image. Either call stamps the chosen entry with
 * the current Unix time and saves all show times back, so the entry moves to the back of the
 * rotation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace QuaroLor
{
    internal class BannerStorage
    {
        /// <summary>
        /// PlayerPrefs key for a JSON object that maps banner ids to their last show time in Unix
        /// seconds.
        /// </summary>
        private const string ShowCounterKey = "quarolor.show_counters";
        private List<BannerInfo> _banners = new List<BannerInfo>();

        public void PutBannerMetadata(IEnumerable<BannerInfo> infos)
        {
            _banners = infos.ToList();
            // Saved times must be loaded after the list is replaced, because LoadTimestamps only
            // updates entries present in _banners.
            LoadTimestamps();
            QuaroLorMain.Instance.StartCoroutine(DownloadPictures());
            // Until a file lands in the cache, the Has methods and the Get methods skip its entry.
            QuaroLorMain.Instance.StartCoroutine(DownloadVideo());
        }

        private IEnumerator DownloadVideo()
        {
            foreach (var bannerInfo in _banners)
            {
                if (!string.IsNullOrEmpty(bannerInfo.VideoUrl))
                {
                    // Videos already in the cache are skipped, so each file is fetched only once
                    // while it stays cached.
                    if (!string.IsNullOrEmpty(bannerInfo.VideoUrl) && PictureCache.GetPathByFilename(bannerInfo.VideoFilename) == null)
                    {
                        var srcUrl = BannerRequestBuilder.GetStaticUrl(bannerInfo.VideoUrl);
                        Debug.Log("[Banner] Downloading banner video from: " + srcUrl);
                        var wwwVid = new WWW(srcUrl);
                        yield return wwwVid;

                        if (!string.IsNullOrEmpty(wwwVid.error))
                        {
                            Debug.LogWarning("Can't download video: " + wwwVid.error);
                            // A failed download only skips this entry; nothing retries it within
                            // this pass.
                            continue;
                        }
                        if (wwwVid.bytes == null)
                        {
                            Debug.LogWarning("Video was downloaded but is null");
                            continue;
                        }
                        PictureCache.PutVideoWithFilename(bannerInfo.VideoFilename, wwwVid.bytes);
                        Debug.Log("Video successfully downloaded");
                    }
                }
            }
        }

        private IEnumerator DownloadPictures()
        {
            foreach (var bannerInfo in _banners)
            {
                // Entries with no image URL or an already cached image are skipped without
                // yielding, so the loop pauses only for real downloads.
                if (string.IsNullOrEmpty(bannerInfo.ImageUrl) || PictureCache.GetPathByFilename(bannerInfo.ImageFilename) != null)
                {
                    continue;
                }
                var srcUrl = BannerRequestBuilder.GetStaticUrl(bannerInfo.ImageUrl);
                Debug.Log("[Banner] Downloading banner picture from: " + srcUrl);
                var wwwPic = new WWW(srcUrl);
                yield return wwwPic;

                if (!string.IsNullOrEmpty(wwwPic.error))
                {
                    Debug.LogWarning("[Banner] Can't download picture: " + wwwPic.error);
                    continue;
                }
                var texture = wwwPic.texture;
                if (texture == null)
                {
                    Debug.LogWarning("[Banner] Picture was downloaded but is null");
                    continue;
                }
                Debug.Log("[Banner] Picture successfully downloaded");
                // PictureCache re-encodes the texture as PNG, whatever format the server sent.
                PictureCache.PutTextureWithFilename(bannerInfo.ImageFilename, texture);
            }
        }

        public Banner GetBannerToShow()
        {
            var foundInfo = FindOldestLoadedBanner();
            if (foundInfo == null)
            {
                return null;
            }

            // Stamping before returning puts this entry behind every entry with an older time in
            // the next selection.
            foundInfo.ShowTimestamp = DateTime.Now.ToUnixTimestamp();
            SaveTimestamps();
            return new Banner(foundInfo);
        }

        public Banner GetVideoToShow()
        {
            var foundInfo = FindOldestLoadedVideo();
            if (foundInfo == null)
            {
                return null;
            }

            foundInfo.ShowTimestamp = DateTime.Now.ToUnixTimestamp();
            SaveTimestamps();
            return new Banner(foundInfo);
        }

        public bool HasVideoToShow()
        {
            return FindOldestLoadedVideo() != null;
        }

        public bool HasBannerToShow()
        {
            return FindOldestLoadedBanner() != null;
        }

        /// <summary>
        /// Only entries with both video and image cached qualify. The smallest ShowTimestamp wins,
        /// and ties go to the earlier entry because the comparison is strict; for example, times
        /// 50, 30, 30 select the second entry.
        /// </summary>
        private BannerInfo FindOldestLoadedVideo()
        {
            BannerInfo foundInfo = null;
            foreach (var bannerInfo in _banners)
            {
                if (PictureCache.GetPathByFilename(bannerInfo.VideoFilename) == null)
                    continue;
                if (PictureCache.GetPathByFilename(bannerInfo.ImageFilename) == null)
                    continue;
                if (foundInfo == null || bannerInfo.ShowTimestamp < foundInfo.ShowTimestamp)
                {
                    foundInfo = bannerInfo;
                }
            }
            return foundInfo;
        }

        private BannerInfo FindOldestLoadedBanner()
        {
            BannerInfo foundInfo = null;
            foreach (var bannerInfo in _banners)
            {
                if (PictureCache.GetPathByFilename(bannerInfo.ImageFilename) == null)
                    continue;
                // Entries with a cached video are left to the video path, so the two finders never
                // return the same entry.
                if (PictureCache.GetPathByFilename(bannerInfo.VideoFilename) != null)
                    continue;
                if (foundInfo == null || bannerInfo.ShowTimestamp < foundInfo.ShowTimestamp)
                {
                    foundInfo = bannerInfo;
                }
            }
            return foundInfo;
        }

        private void SaveTimestamps()
        {
            // Written by hand as JSON: JsonConvert.ToString quotes and escapes the ids, and the
            // times are bare numbers, for example {"b1":120,"b2":0}. Ids not in the current list
            // are dropped from the saved object.
            var sb = new StringBuilder("{");
            var i = 0;
            foreach (var bannerInfo in _banners)
            {
                if (i++ > 0)
                    sb.Append(",");
                sb.Append(JsonConvert.ToString(bannerInfo.Id)).Append(":").Append(bannerInfo.ShowTimestamp);
            }
            sb.Append("}");
            PlayerPrefs.SetString(ShowCounterKey, sb.ToString());
            PlayerPrefs.Save();
        }

        private void LoadTimestamps()
        {
            var strData = PlayerPrefs.GetString(ShowCounterKey);
            if (string.IsNullOrEmpty(strData))
                return;
            // Json.NET reads the numeric values into the string dictionary as text, which
            // int.Parse turns back into numbers.
            var jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(strData);
            foreach (var bannerInfo in _banners)
            {
                if (!jsonObject.ContainsKey(bannerInfo.Id))
                    continue;
                try
                {
                    // Values that don't parse are ignored, leaving that entry's time unchanged.
                    bannerInfo.ShowTimestamp = int.Parse(jsonObject[bannerInfo.Id]);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

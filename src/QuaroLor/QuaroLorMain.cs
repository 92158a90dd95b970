/*
 * The banner system: a DontDestroyOnLoad singleton. It fetches the server's frequency settings and the
 * banner list, has the pictures and videos cached, and shows a banner when asked, within the server's
 * interval and per-session maximum, else a video banner full screen, else an ad of the external network,
 * each within its own. A click on a banner passes the parental check before the redirect; view, viewed,
 * click and redirect are logged to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace QuaroLor
{
    public class QuaroLorMain : MonoBehaviour
    {
        private static QuaroLorMain _instance;

        [SerializeField] private UnityUIBannerView _bannerView;

        private readonly BannerStorage _storage = new BannerStorage();
        private readonly BannerTimer _bannerTimer = new BannerTimer();
        private readonly BannerTimer _videoTimer = new BannerTimer();
        private readonly BannerTimer _externalTimer = new BannerTimer();
        private readonly ShowStats _stats = new ShowStats();

        private FrequencySettings _settings;
        private IExternalAdvertisingNetwork _externalNetwork;
        private IParentalControl _parentalControl;
        private IBannerView _shownView;
        private Banner _shownBanner;

        public static QuaroLorMain Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<QuaroLorMain>();
                    if (_instance == null)
                    {
                        _instance = new GameObject("QuaroLorMain").AddComponent<QuaroLorMain>();
                    }
                }
                return _instance;
            }
        }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            PictureCache.Init();

            _externalNetwork = FindObjectsOfType<MonoBehaviour>().OfType<IExternalAdvertisingNetwork>().FirstOrDefault();
            if (_externalNetwork != null)
            {
                _externalNetwork.Init();
            }

            StartCoroutine(FrequencySettings.DownloadBannerFrequency(OnFrequencySettingsLoaded));
            StartCoroutine(DownloadBanners());
        }

        public void ShowBannerIfPossible()
        {
            if (_settings == null || !_settings.Enabled)
            {
                Debug.Log("[Banner] Banners are not enabled");
                return;
            }
            if (_bannerTimer.TimeToShow() && _stats.BannersShown < _settings.MaxBannersPerSession && _storage.HasBannerToShow())
            {
                ShowBanner(_storage.GetBannerToShow());
            }
            else if (_videoTimer.TimeToShow() && _stats.VideosShown < _settings.MaxVideosPerSession && _storage.HasVideoToShow())
            {
                ShowVideo(_storage.GetVideoToShow());
            }
            else if (_externalNetwork != null && _externalTimer.TimeToShow() && _stats.ExternalsShown < _settings.MaxExternalsPerSession && _externalNetwork.TryToShowAd())
            {
                Debug.Log("[Banner] External ad shown");
                _stats.ExternalsShown++;
                _externalTimer.Reset();
            }
            else
            {
                Debug.Log("[Banner] Nothing to show now");
            }
        }

        private void OnFrequencySettingsLoaded(FrequencySettings settings)
        {
            Debug.Log("[Banner] Frequency settings:\n" + settings);
            _settings = settings;
            _bannerTimer.Timeout = TimeSpan.FromSeconds(settings.IntervalBetweenBanners);
            _videoTimer.Timeout = TimeSpan.FromSeconds(settings.IntervalBetweenVideos);
            _externalTimer.Timeout = TimeSpan.FromSeconds(settings.IntervalBetweenExternals);
        }

        private IEnumerator DownloadBanners()
        {
            var siteUrl = BannerRequestBuilder.GetBannersUrl();
            Debug.Log("[Banner] Trying to get banners from: " + siteUrl);
            var request = new WWW(siteUrl);
            yield return request;
            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.LogWarning("[Banner] Can't get banners: " + request.error);
                yield break;
            }
            Debug.Log("[Banner] Got banners: " + request.text);
            _storage.PutBannerMetadata(JsonConvert.DeserializeObject<List<BannerInfo>>(request.text));
        }

        private void ShowBanner(Banner banner)
        {
            Debug.Log("[Banner] Showing banner " + banner.Id);
            var texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(banner.ImagePath));

            var view = Instantiate(_bannerView);
            view.BannerClicked += OnBannerClicked;
            view.CloseClicked += OnCloseClicked;
            view.Show(texture);

            _shownView = view;
            _shownBanner = banner;
            _stats.BannersShown++;
            _bannerTimer.Reset();
            SendLog(BannerRequestBuilder.UserAction.View);
        }

        private void ShowVideo(Banner banner)
        {
            Debug.Log("[Banner] Showing video " + banner.Id);
            Handheld.PlayFullScreenMovie("file://" + banner.VideoPath);
            _stats.VideosShown++;
            _videoTimer.Reset();
            StartCoroutine(SendLogRequest(BannerRequestBuilder.PutLogsUrl(banner.Id, BannerRequestBuilder.UserAction.View)));
        }

        private void OnCloseClicked()
        {
            SendLog(BannerRequestBuilder.UserAction.Viewed);
            _shownView.Hide();
            _shownView = null;
        }

        private void OnBannerClicked()
        {
            SendLog(BannerRequestBuilder.UserAction.Click);
            _parentalControl = FindObjectsOfType<MonoBehaviour>().OfType<IParentalControl>().FirstOrDefault();
            _parentalControl.AgeConfirmed -= OnAgeConfirmed;
            _parentalControl.AgeConfirmed += OnAgeConfirmed;
            _parentalControl.ShowParentalControl();
        }

        private void OnAgeConfirmed()
        {
            _parentalControl.AgeConfirmed -= OnAgeConfirmed;
            SendLog(BannerRequestBuilder.UserAction.Redirect);
        }

        private void SendLog(BannerRequestBuilder.UserAction action)
        {
            StartCoroutine(SendLogRequest(BannerRequestBuilder.PutLogsUrl(_shownBanner.Id, action)));
        }

        private IEnumerator SendLogRequest(string url)
        {
            var request = new WWW(url);
            yield return request;
            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.LogWarning("[Banner] Can't send log " + url + ": " + request.error);
            }
            else
            {
                Debug.Log("[Banner] Log sent: " + url);
            }
        }
    }
}

// Stand-in for the Appodeal ads plug-in: an ad is always loaded and "shows" for a fixed time, then reports shown, finished and closed.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public enum LogLevel
        {
            None,
            Debug
        }

        // How long an ad shows (game seconds).
        private const float AdLength = 3f;

        private static IRewardedVideoAdListener _rewardedListener;
        private static INonSkippableVideoAdListener _nonSkippableListener;
        private static int _initializedTypes;
        private static bool _showing;
        private static bool _shownReported;
        private static float _elapsed;

        public static void setLogLevel(LogLevel level)
        {
            UnityEngine.Debug.Log("Appodeal: log level " + level);
        }

        public static void disableLocationPermissionCheck()
        {
            UnityEngine.Debug.Log("Appodeal: location permission check disabled");
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            _rewardedListener = listener;
        }

        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener)
        {
            _nonSkippableListener = listener;
        }

        public static void initialize(string appKey, int adTypes)
        {
            UnityEngine.Debug.Log("Appodeal: initialize " + appKey + " types " + adTypes);
            _initializedTypes |= adTypes;
            if (_nonSkippableListener != null)
            {
                _nonSkippableListener.onNonSkippableVideoLoaded();
            }
            else if (_rewardedListener != null)
            {
                _rewardedListener.onRewardedVideoLoaded();
            }
        }

        public static bool isLoaded(int adTypes)
        {
            return (_initializedTypes & adTypes) != 0;
        }

        // The ad is reported to the non-skippable listener if one is set, else to the rewarded one.
        public static void show(int adTypes)
        {
            if (!isLoaded(adTypes) || _showing)
            {
                return;
            }
            UnityEngine.Debug.Log("Appodeal: show ad type " + adTypes);
            _showing = true;
            _shownReported = false;
            _elapsed = 0f;
            Host.Updating += Tick;
        }

        private static void Tick()
        {
            if (!_shownReported)
            {
                _shownReported = true;
                if (_nonSkippableListener != null)
                {
                    _nonSkippableListener.onNonSkippableVideoShown();
                }
                else if (_rewardedListener != null)
                {
                    _rewardedListener.onRewardedVideoShown();
                }
                return;
            }

            _elapsed += Time.deltaTime;
            if (_elapsed < AdLength)
            {
                return;
            }

            Host.Updating -= Tick;
            _showing = false;
            UnityEngine.Debug.Log("Appodeal: ad finished");
            if (_nonSkippableListener != null)
            {
                _nonSkippableListener.onNonSkippableVideoFinished();
                _nonSkippableListener.onNonSkippableVideoClosed(true);
            }
            else if (_rewardedListener != null)
            {
                _rewardedListener.onRewardedVideoFinished(1, "reward");
                _rewardedListener.onRewardedVideoClosed(true);
            }
        }
    }
}

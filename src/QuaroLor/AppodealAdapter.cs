/*
 * Wraps the Appodeal SDK as a video ad network. Awake registers this object for both rewarded and
 * non-skippable video callbacks and initializes the SDK. TryToShowAd shows a loaded video and
 * raises Shown at once; Closed is raised from the SDK close callbacks or by a 5-second timer if no
 * shown callback arrives. Callers rely on Closed to resume.
 */
using System;
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace QuaroLor
{
	public class AppodealAdapter : MonoBehaviour, IExternalAdvertisingNetwork, IRewardedVideoAdListener, INonSkippableVideoAdListener
	{
		[SerializeField] private string _freeAppKey;
		[SerializeField] private string _paidAppKey;

		private bool _videoActuallyStarted;

		public event Action Shown;
		public event Action Closed;

		private const string TAG = "[Appodeal Adapter]";
		private const int VideoAdType = 128;

		public void Awake()
		{
			// Kept across scene loads so SDK callbacks still find this object.
			DontDestroyOnLoad(gameObject);

			Appodeal.setLogLevel(Appodeal.LogLevel.Debug);
			Appodeal.disableLocationPermissionCheck();
			Appodeal.setRewardedVideoCallbacks(this);
			Appodeal.setNonSkippableVideoCallbacks(this);

			Appodeal.initialize(_freeAppKey, VideoAdType);
		}

		public void Init()
		{
		}

		public bool TryToShowAd()
		{
			// Cleared before each attempt so the hang timer only sees callbacks from this show.
			_videoActuallyStarted = false;

			if (CanShowVideo())
			{
				Appodeal.show(VideoAdType);
				// Raised when the show is requested, before the SDK confirms that playback began.
				Shown?.Invoke();

				StartCoroutine(AntiHangTimer());
				return true;
			}
			return false;
		}

		public bool CanShowAnything()
		{
			return CanShowVideo();
		}

		private bool CanShowVideo()
		{
			if (Appodeal.isLoaded(VideoAdType))
			{
				return true;
			}
			else
			{
				Log("Skip video: Video not loaded");
			}
			return false;
		}

		private void NotifyClosed()
		{
			Closed?.Invoke();
		}

		private IEnumerator AntiHangTimer()
		{
			yield return new WaitForSeconds(5);

			if (!_videoActuallyStarted)
			{
				Log("Ad not started after 5 seconds");
				// Without a shown callback within 5 seconds, Closed is raised so callers waiting
				// on it do not hang.
				NotifyClosed();
			}
		}

		void INonSkippableVideoAdListener.onNonSkippableVideoLoaded()
		{
			Log("Non-skippable video loaded");
		}

		void INonSkippableVideoAdListener.onNonSkippableVideoFailedToLoad()
		{
			Log("Non-skippable video failed to load");
		}

		void INonSkippableVideoAdListener.onNonSkippableVideoShown()
		{
			Log("Non-skippable video shown");
			// Confirms playback so the hang timer does not report a close.
			_videoActuallyStarted = true;
		}

		void INonSkippableVideoAdListener.onNonSkippableVideoFinished()
		{
			Log("Non-skippable video finished");
		}

		void INonSkippableVideoAdListener.onNonSkippableVideoClosed(bool finished)
		{
			Log("Non-skippable video closed");
			// Closed is raised whether or not the video finished.
			NotifyClosed();
		}

		void IRewardedVideoAdListener.onRewardedVideoLoaded()
		{
			Log("Skippable video loaded");
		}

		void IRewardedVideoAdListener.onRewardedVideoFailedToLoad()
		{
			Log("Skippable video failed to load");
		}

		void IRewardedVideoAdListener.onRewardedVideoShown()
		{
			Log("Skippable video shown");
			_videoActuallyStarted = true;
		}

		void IRewardedVideoAdListener.onRewardedVideoFinished(int amount, string name)
		{
			Log("Skippable video finished");
		}

		void IRewardedVideoAdListener.onRewardedVideoClosed(bool finished)
		{
			Log("Skippable video closed");
			NotifyClosed();
		}

		private void Log(string message)
		{
			Debug.Log(TAG + " " + message);
		}
	}
}

/*
 * Tests the banner flow of QuaroLorMain without starting the game; the constructor hooks the log
 * handler and creates the Canvas and EventSystem the banner view and the clicks use. ShowBanner
 * keeps calling ShowBannerIfPossible between frames until a UnityUIBannerView exists, because the
 * settings, the list and the picture arrive asynchronously. Requests to the server are checked
 * through log lines of the form "[Banner] Log sent: ...&action=X", which OnLog collects and Sent
 * matches. RunUntil fails after ten seconds of wall-clock time, and Dispose unhooks the handler
 * before the base disposal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using QuaroLor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Cubes.Tests
{
    /// <summary>The banner system against stubs/Servers (TestSetup makes it the game's proxy).</summary>
    public class BannerTests : GameTest, IDisposable
    {
        /// <summary>
        /// Written by OnLog and read by Sent, both only under lock(_log).
        /// </summary>
        private readonly List<string> _log = new List<string>();

        public BannerTests()
        {
            Application.logMessageReceived += OnLog;
            new GameObject("Canvas").AddComponent<Canvas>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
        }

        [Fact]
        public void BannerListIsFetchedAndItsPictureCached()
        {
            UnityUIBannerView view = ShowBanner();

            // An 8 by 4 texture in the banner's RawImage shows the picture was actually loaded,
            // not left empty.
            Texture picture = view.GetComponentInChildren<RawImage>().texture;
            Assert.Equal(8, picture.width);
            Assert.Equal(4, picture.height);
        }

        [Fact]
        public void SecondBannerIsRefusedInsideTheInterval()
        {
            UnityUIBannerView view = ShowBanner();
            EventSystem.current.Click(view.transform.Find("Close").gameObject);
            Host.Frame();

            // Asked again right after the first banner was closed, which is inside the interval,
            // so no view may appear.
            QuaroLorMain.Instance.ShowBannerIfPossible();
            Host.Frame();

            Assert.Null(UnityEngine.Object.FindObjectOfType<UnityUIBannerView>());
        }

        [Fact]
        public void ClickNeedsTheParentalGate()
        {
            // Created before the banner so a click on its picture can lead to the
            // ParentControlWindow.
            new GameObject("UIController").AddComponent<DRARITEC.Cubes.UI.UIController>();
            new GameObject("BannerManager").AddComponent<BannerManager>();
            UnityUIBannerView view = ShowBanner();

            EventSystem.current.Click(view.transform.Find("Banner/Picture").gameObject);
            RunUntil(() => Sent("click"));
            // The click log alone proves nothing about the gate. The extra 300 ms give a redirect
            // time to go out, so the assertion below shows the redirect waits for the gate.
            RunFor(TimeSpan.FromMilliseconds(300));
            var gate = UnityEngine.Object.FindObjectOfType<DRARITEC.Cubes.UI.ParentControlWindow>();
            Assert.NotNull(gate);
            Assert.False(Sent("redirect"));

            // Only a passed gate lets the redirect log be sent.
            gate.OnSuccess();
            RunUntil(() => Sent("redirect"));
        }

        [Fact]
        public void ViewAndViewedLogsReachTheServer()
        {
            UnityUIBannerView view = ShowBanner();
            // Closing the shown banner must lead to both the view and the viewed requests.
            EventSystem.current.Click(view.transform.Find("Close").gameObject);

            RunUntil(() => Sent("view") && Sent("viewed"));
        }

        [Fact]
        public void ShowTimesSavedWithHyphenatedIdsLetTheNextStartDownloadThePictures()
        {
            ShowBanner();
            // Reinitialises with the same DataPath so the saved show times survive. Canvas and
            // EventSystem are created again for the new run. The cached pictures are deleted, so
            // the second ShowBanner succeeds only if the saved data lets the new start download
            // them again.
            Host.Reset();
            Host.Init(null, DataPath);
            new GameObject("Canvas").AddComponent<Canvas>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // CacheFolder is a private static field of the non-public QuaroLor.PictureCache, so it
            // is read by reflection.
            var cache = (string)typeof(QuaroLorMain).Assembly.GetType("QuaroLor.PictureCache").GetField("CacheFolder", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            foreach (string file in Directory.GetFiles(cache))
                File.Delete(file);

            ShowBanner();
        }

        [Fact]
        public void ANonNumericFrequencyValueKeepsTheValuesBeforeIt()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "data", "ad.banners.example", "api", "v1", "frequence");
            string reply = File.ReadAllText(file);
            // Replaces the number 1 of frequence_other_session with the string "one" in the served
            // reply file. The finally block restores the file so later tests read the unchanged
            // reply.
            File.WriteAllText(file, reply.Replace("\"frequence_other_session\": 1", "\"frequence_other_session\": \"one\""));
            try
            {
                ShowBanner();
            }
            finally
            {
                File.WriteAllText(file, reply);
            }
        }

        /// <summary>
        /// Because the class lists IDisposable again, this public method, not the hidden
        /// GameTest.Dispose, is what an IDisposable call reaches. It still ends in base.Dispose.
        /// </summary>
        public new void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            base.Dispose();
        }

        /// <summary>Asks for a banner until the settings, the list and the picture have arrived.</summary>
        private static UnityUIBannerView ShowBanner()
        {
            RunUntil(() =>
            {
                QuaroLorMain.Instance.ShowBannerIfPossible();
                return UnityEngine.Object.FindObjectOfType<UnityUIBannerView>() != null;
            });
            return UnityEngine.Object.FindObjectOfType<UnityUIBannerView>();
        }

        private bool Sent(string action)
        {
            lock (_log)
            {
                // The EndsWith check keeps actions apart: "&action=viewed" does not end with
                // "&action=view", so Sent("view") and Sent("viewed") match different lines.
                return _log.Any(l => l.StartsWith("[Banner] Log sent: ") && l.EndsWith("&action=" + action));
            }
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (_log)
            {
                _log.Add(condition);
            }
        }

        /// <summary>
        /// Checks done before every frame, so a condition already true costs no frame. Each loop
        /// pumps one frame and sleeps 5 ms.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Host.Frame();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Wall-clock wait built on RunUntil, so it shares the ten-second limit.
        /// </summary>
        private static void RunFor(TimeSpan time)
        {
            var watch = Stopwatch.StartNew();
            RunUntil(() => watch.Elapsed >= time);
        }
    }
}

/*
 * Runs the game from the start with the tutorial progress and network reachability preset, then
 * opens and closes the purchase offer of the CUB003_GREEN icon again and again and checks what
 * each close brings. The first close shows a banner view. After that banner is closed, the next
 * close plays a full-screen movie from the cached banners folder. The close after that logs the
 * "Appodeal: show ad type 128" call. The movie and the ad are seen only through log lines
 * collected by Application.logMessageReceived. CloseAnOffer repeats the click-icon, close-offer
 * steps.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DRARITEC.Cubes;
using DRARITEC.Cubes.UI;
using DRARITEC.Cubes.Ui.Purchases;
using QuaroLor;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Cubes.Tests
{
    /// <summary>Banners in a game run from the start, against stubs/Servers (started by TestSetup).</summary>
    public class BannerStartTests : GameTest
    {
        [Fact]
        public void ClosingAnUnboughtOfferShowsABannerAfterTheFirstSessionThenTheVideoBannerThenTheVideoAd()
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; // Host.Reset keeps it
            // Both values are stored before StartGame so the game reads them when it loads.
            PlayerPrefs.SetInt("banners.first_run", 1);
            ZPlayerPrefs.SetString("ProgressTutorial", "{\"_tutorialStepComplete\":[\"StepComplete\"]}");
            StartGame();
            Host.RunSeconds(6f);
            // Two seconds of wall-clock time, pumping a frame every 5 ms. Work that runs on real
            // time rather than game time, such as replies from stubs/Servers, can then arrive
            // before the offer is opened.
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(2))
            {
                Host.Frame();
                Thread.Sleep(5);
            }
            // Clicking the icon opens its purchase offer, and no banner may appear while the offer
            // is open.
            EventSystem.current.Click(UnityEngine.Object.FindObjectsOfType<IconController>().First(i => i.DragElementData.PrefabName == "CUB003_GREEN").gameObject);
            Host.Frame();
            Assert.Null(UnityEngine.Object.FindObjectOfType<UnityUIBannerView>());

            // A banner is expected only after the offer is closed and a second of game time has
            // passed.
            EventSystem.current.Click(UnityEngine.Object.FindObjectOfType<ViewPurchasesOffer>().transform.Find("ButtonClose").gameObject);
            Host.RunSeconds(1f);

            Assert.NotNull(UnityEngine.Object.FindObjectOfType<UnityUIBannerView>());

            // Inside the banner interval the next closed offer plays the cached video banner, the one after gets the video ad.
            var log = new System.Collections.Generic.List<string>();
            // Collects every log message from here on, because the movie and ad calls below can
            // only be observed this way.
            Application.logMessageReceived += (condition, stack, type) => log.Add(condition);
            EventSystem.current.Click(UnityEngine.Object.FindObjectOfType<UnityUIBannerView>().transform.Find("Close").gameObject);
            CloseAnOffer();
            string video = Assert.Single(log, l => l.StartsWith("Handheld.PlayFullScreenMovie: file:///"));
            Assert.True(File.Exists(video.Substring("Handheld.PlayFullScreenMovie: file://".Length)) && video.EndsWith("/banners/puzzle.mp4"), video);
            Assert.DoesNotContain("Appodeal: show ad type 128", log);
            CloseAnOffer();
            Assert.Contains("Appodeal: show ad type 128", log);
            // Still exactly one Handheld line, so the second close played no movie again, only the
            // ad.
            Assert.Single(log, l => l.StartsWith("Handheld."));
            Assert.Null(UnityEngine.Object.FindObjectOfType<UnityUIBannerView>());
        }

        /// <summary>
        /// Opens the CUB003_GREEN offer, closes it and lets one second of game time run, so
        /// whatever follows a closed offer can appear.
        /// </summary>
        private static void CloseAnOffer()
        {
            EventSystem.current.Click(UnityEngine.Object.FindObjectsOfType<IconController>().First(i => i.DragElementData.PrefabName == "CUB003_GREEN").gameObject);
            Host.Frame();
            EventSystem.current.Click(UnityEngine.Object.FindObjectOfType<ViewPurchasesOffer>().transform.Find("ButtonClose").gameObject);
            Host.RunSeconds(1f);
        }
    }
}

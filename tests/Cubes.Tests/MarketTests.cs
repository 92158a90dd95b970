using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using Xunit;

namespace Cubes.Tests
{
    /// <summary>The market against stubs/Servers (HTTP_PROXY points cdn.bookstudio.example at it; data has English only).</summary>
    public class MarketTests : GameTest, IDisposable
    {
        private readonly List<string> _log = new List<string>();

        private string Cache => Path.Combine(DataPath, "MarketV3", "English");

        public MarketTests()
        {
            Application.logMessageReceived += OnLog;
        }

        [Fact]
        public void FilesAreCachedAndTheButtonTurnsGreenAndTheWebViewShowsTheCachedIndex()
        {
            ButtonTestMarket button = StartMarket();

            Assert.Equal(Color.green, button.Button.color);
            Assert.True(File.Exists(Path.Combine(Cache, "index.html")));
            Assert.True(File.Exists(Path.Combine(Cache, "android_files.json")));
            Assert.Empty(Directory.GetFiles(Cache, "*.downloading"));

            Assert.True(EventSystem.current.Click(button.gameObject));
            var view = GameObject.Find("WebView").GetComponent<UniWebView>();
            Assert.Equal(new Uri(Path.Combine(Cache, "index.html")).AbsoluteUri, view.url);
        }

        [Fact]
        public void MissingLanguageFallsBackToEnglish()
        {
            Application.systemLanguage = SystemLanguage.German;

            StartMarket();

            Assert.True(File.Exists(Path.Combine(Cache, "index.html")));
            Assert.Contains(_log, l => l.Contains("/MarketV3/German/android_files.json not found"));
        }

        [Fact]
        public void UnlistedCachedFilesAreDeleted()
        {
            Directory.CreateDirectory(Cache);
            File.WriteAllText(Path.Combine(Cache, "old.png"), "x");

            StartMarket();

            Assert.False(File.Exists(Path.Combine(Cache, "old.png")));
        }

        [Fact]
        public void CloseMessageClosesTheViewAndOtherMessagesOpenTheStore()
        {
            ButtonTestMarket button = StartMarket();

            button.Click();
            GameObject.Find("WebView").GetComponent<UniWebView>().ReceiveMessage("uniwebview://close");
            Host.Frame();
            Assert.Null(GameObject.Find("WebView"));
            Assert.DoesNotContain(_log, l => l.StartsWith("Application.OpenURL"));

            button.Click();
            GameObject.Find("WebView").GetComponent<UniWebView>().ReceiveMessage("uniwebview://com.example.book");
            Host.Frame();
            Assert.Null(GameObject.Find("WebView"));
            Assert.Contains("Application.OpenURL: market://details?id=com.example.book", _log);
        }

        [Fact]
        public void ALinkOpensTheStoreOnlyOnceTheParentalControlIsPassed()
        {
            ButtonTestMarket button = StartMarket();
            var market = Object.FindObjectOfType<DRARITEC.Market.MarketController>();
            Set(market, "NeedParentalControl", null); // without the test button's pass-through
            bool asked = false;
            market.NeedParentalControl += () => asked = true;

            button.Click();
            GameObject.Find("WebView").GetComponent<UniWebView>().ReceiveMessage("uniwebview://com.example.book");
            Host.Frame();
            Assert.True(asked);
            Assert.DoesNotContain(_log, l => l.StartsWith("Application.OpenURL"));

            market.OnParentalControlPassed();
            Assert.Contains("Application.OpenURL: market://details?id=com.example.book", _log);
        }

        public new void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Application.systemLanguage = SystemLanguage.English;
            base.Dispose();
        }

        /// <summary>The game from the start, run until the market's test button is green.</summary>
        private static ButtonTestMarket StartMarket()
        {
            StartGame();
            Host.RunSeconds(6f);
            var button = Object.FindObjectOfType<ButtonTestMarket>();

            var watch = Stopwatch.StartNew();
            while (button.Button.color != Color.green)
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Host.Frame();
                Thread.Sleep(5);
            }
            return button;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (_log)
            {
                _log.Add(condition);
            }
        }
    }
}

/*
 * Checks the AppMetrica events the game writes to the log. Restart quits and resets the host,
 * re-initialises it on the same DataPath so saved progress carries over, clears _log, subscribes
 * again, starts the game and waits six seconds. The pack event is then read from the log of that
 * new start.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.DebugConsole;
using DRARITEC.Save;
using Statistics;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Cubes.Tests
{
    public class StatisticsTests : GameTest
    {
        private readonly List<string> _log = new List<string>();

        [Fact]
        public void AFreePackOwnedWholeIsReportedAtTheNextStartOnce()
        {
            // _log is only filled from the first Restart on, so events from this first start don't
            // count.
            StartGame();
            Host.RunSeconds(6f);
            Object.FindObjectOfType<DebugPanel>().ShowPanel();
            foreach (var button in new[] { "DebugPanel/Panel/ButtonCompleteTutorial", "DebugPanel/Panel/ButtonUnlockAll" })
                Assert.True(EventSystem.current.Click(GameObject.Find(button)));

            Restart();
            // Assert.Single with the exact text: the "first" pack is reported exactly once on the
            // start after it was owned, and not again on the start after that.
            Assert.Single(_log, "AppMetrica: event Combination {\"All\": \"first\"}");
            Restart();
            Assert.DoesNotContain("AppMetrica: event Combination {\"All\": \"first\"}", _log);
        }

        [Fact]
        public void AFreshStartReportsNoPackAndTheSandPackOwnedIsReportedAsSand()
        {
            Restart();
            Assert.DoesNotContain(_log, l => l.StartsWith("AppMetrica: event Combination {\"All\""));

            var progress = Object.FindObjectOfType<PlayerProgress>();
            // Finishing the tutorial and owning every object of the Sand pack, then saving, makes
            // the next start report "sand" and not "ice".
            progress.CompleteTutorialStep("StepComplete");
            foreach (var id in Resources.Load<ConfigProductObjectsPack>("Config/Products/PackSand").ObjectIds)
                progress.AddNewAvalibleElement(id);
            progress.Save();
            Restart();

            Assert.Contains("AppMetrica: event Combination {\"All\": \"sand\"}", _log);
            Assert.DoesNotContain("AppMetrica: event Combination {\"All\": \"ice\"}", _log);
        }

        [Fact]
        public void ThreeEventValuesAreNestedEachInTheOneBefore()
        {
            Application.logMessageReceived += (condition, stack, type) => _log.Add(condition);

            // Three data values nest left to right: the last becomes the innermost string value,
            // so menu → subscribe → "sand" under Buy.
            StatisticsSender.SendEvent(StatisticsEventType.Offer, StatisticsEventkey.Buy, StatisticsEventData.menu, StatisticsEventData.subscribe, StatisticsEventData.sand);

            Assert.Contains("AppMetrica: event Offer {\"Buy\": {\"menu\": {\"subscribe\": \"sand\"}}}", _log);
        }

        private void Restart()
        {
            Host.Quit();
            Host.Reset();
            Host.Init(null, DataPath);
            _log.Clear();
            Application.logMessageReceived += (condition, stack, type) => _log.Add(condition);
            StartGame();
            Host.RunSeconds(6f);
        }
    }
}

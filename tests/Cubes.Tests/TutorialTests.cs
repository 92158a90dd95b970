using System.Collections.Generic;
using DRARITEC.Cubes;
using DRARITEC.Cubes.UI;
using DRARITEC.Save;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    public class TutorialTests : GameTest
    {
        private readonly List<string> _log = new List<string>();

        public TutorialTests()
        {
            Application.logMessageReceived += (condition, stack, type) => _log.Add(type + " " + condition);
        }

        [Fact]
        public void CompletingTheTutorialSavesItUnlocksThePanelsAndIsNotStartedAgain()
        {
            StartGame();
            Host.RunSeconds(6f);
            Assert.Contains("Log \t Start step 3:Pull", _log);
            Assert.True(Object.FindObjectOfType<CategoryScrollControll>().IsLock);

            Object.FindObjectOfType<TutorialController>().CompleteTutorial();

            Assert.False(Object.FindObjectOfType<CategoryScrollControll>().IsLock);
            Assert.Contains("Log AppMetrica: event Tutorial {\"complete\": 1}", _log);
            var saved = new ProgressTutorial();
            saved.Load();
            Assert.True(saved.IsStepComplete(TutorialConsts.StepComplete));

            Host.Reset();
            Host.Init(null, DataPath);
            _log.Clear();
            StartGame();
            Host.RunSeconds(6f);

            Assert.True(Object.FindObjectOfType<TutorialController>().IsTutorialComplete);
            Assert.DoesNotContain("Log \t Tutorial Start", _log);
            Assert.False(Object.FindObjectOfType<CategoryScrollControll>().IsLock);
        }
    }
}

using DRARITEC.Save;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    public class SaveTests : GameTest
    {
        [Fact]
        public void ProgressPartSurvivesAReload()
        {
            new ProgressTutorial().AddCompletedStep("StepComplete");

            Host.Init(null, DataPath);
            var loaded = new ProgressTutorial();
            loaded.Load();

            Assert.True(loaded.IsStepComplete("StepComplete"));
            Assert.False(loaded.IsStepComplete("Other"));
        }
    }
}

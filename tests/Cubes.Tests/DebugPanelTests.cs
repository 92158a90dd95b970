/*
 * Tests the debug panel of a game run from the start. The constructor opens the panel with
 * ShowPanel and lets a frame pass. Click presses a child of DebugPanel/Panel by its path and fails
 * the test if EventSystem.Click returns false.
 */
using System.Linq;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.DebugConsole;
using DRARITEC.Cubes.Game;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Cubes.Tests
{
    /// <summary>The debug panel in the HUD of a game run from the start: its buttons and the presets panel in it.</summary>
    public class DebugPanelTests : GameTest
    {
        public DebugPanelTests()
        {
            StartGame();
            Host.RunSeconds(6f);
            Object.FindObjectOfType<DebugPanel>().ShowPanel(); // no control of the shipped HUD opens it
            Host.Frame();
        }

        private static void Click(string button) => Assert.True(EventSystem.current.Click(GameObject.Find("DebugPanel/Panel/" + button)));

        [Fact]
        public void UnlockAllBorderLevelsAndTheFpsLabel()
        {
            var progress = Object.FindObjectOfType<PlayerProgress>();
            var border = Object.FindObjectOfType<GroundBorderManager>();
            int level = progress.BorderLevel;

            Click("ButtonUnlockAll");
            Click("ButtonUnloclNextBorderLevel");
            Host.RunSeconds(1f);

            // Every type from GetAllTypes must be available after unlocking all. The next-border
            // button must raise BorderLevel by exactly one, and the FPS label must end in "fps)".
            Assert.All(Object.FindObjectOfType<GlobalConfig>().GetAllTypes, type => Assert.True(progress.IsCategoryAvailable(type)));
            Assert.Equal(level + 1, progress.BorderLevel);
            Assert.EndsWith("fps)", GameObject.Find("DebugPanel/Panel/FpsText").GetComponent<Text>().text);
            // Unlocking every border level must bring the ground border's current expanse up to
            // its maximum.
            Click("ButtonUnloclAllBorderLevel");
            Host.RunSeconds(1f);
            Assert.Equal(border.MaxExpanseValue, border.CurrentExpanseValue);
        }

        [Fact]
        public void ACategoryButtonUnlocksItsCategory()
        {
            var progress = Object.FindObjectOfType<PlayerProgress>();
            // Effects is locked at the start, so the assertion below shows ButtonCategory10
            // unlocked it.
            Assert.False(progress.IsCategoryAvailable(ElementTypes.Effects));

            Click("OpenCategoryPanel/ButtonCategory10");

            Assert.True(progress.IsCategoryAvailable(ElementTypes.Effects));
        }
    }
}

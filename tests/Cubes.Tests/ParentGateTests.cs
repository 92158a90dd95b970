/*
 * Tests the parental gate that the side menu's settings button opens. Holding the asked shape for
 * two seconds opens the settings, where the HUD can be mirrored, while pressing another shape or
 * letting go early closes the gate. A third test slides the side menu in and out and checks that
 * its screenshot and photo buttons write image files under the data folder. OpenGateFromMenu reads
 * the gate's private question by reflection, so the tests know which shape to press.
 */
using System.IO;
using System.Reflection;
using DRARITEC.Cubes.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Cubes.Tests
{
    public class ParentGateTests : GameTest
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts the game and lets it run
        /// six seconds before it touches the menu.
        /// </summary>
        public ParentGateTests()
        {
            StartGame();
            Host.RunSeconds(6f);
        }

        // The settings button of the side menu opens the gate; returns the gate's shape buttons, the asked one first.
        private static (GameObject right, GameObject wrong) OpenGateFromMenu()
        {
            EventSystem.current.Click(GameObject.Find("MenuPanel/RightEdge/Root/ButtonSettings"));
            var gate = Object.FindObjectOfType<ParentControlWindow>();
            // The private _question field holds the asked shape as a digit string, which is joined
            // to "Shape" to find the button.
            var question = (string)typeof(ParentControlWindow).GetField("_question", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gate);
            // Picks a different shape by stepping one on, modulo 3: a question of "2" gives (2 +
            // 1) % 3 = 0, so "Shape0". For the values 0 to 2 the result never equals the question.
            var other = ((int.Parse(question) + 1) % 3).ToString();
            Host.Frame();
            return (gate.transform.Find("Shape" + question).gameObject, gate.transform.Find("Shape" + other).gameObject);
        }

        [Fact]
        public void HoldingTheAskedShapeForTwoSecondsOpensTheSettingsWhereTheHudCanBeMirrored()
        {
            var shapes = OpenGateFromMenu();

            // The pointer stays down and is never released, so this is a hold rather than a click.
            EventSystem.current.PointerDown(shapes.right);
            // After 1.5 seconds the hold is still too short and no settings window exists yet; one
            // more second brings the total to 2.5, past the two seconds needed.
            Host.RunSeconds(1.5f);
            Assert.Null(Object.FindObjectOfType<SettingsWindow>());
            Host.RunSeconds(1f);

            Assert.NotNull(Object.FindObjectOfType<SettingsWindow>());
            Assert.Null(Object.FindObjectOfType<ParentControlWindow>());

            EventSystem.current.Click(GameObject.Find("SettingsWindow/ButtonMirror"));
            // Mirroring is seen as a negative x scale on the HUD and as 1 stored under the
            // "IsGameHudReverted" preference.
            Assert.True(GameObject.Find("GameHud").transform.localScale.x < 0f);
            Assert.Equal(1, PlayerPrefs.GetInt("IsGameHudReverted"));
        }

        [Fact]
        public void PressingAnotherShapeOrLettingGoEarlyClosesTheGate()
        {
            var shapes = OpenGateFromMenu();
            EventSystem.current.PointerDown(shapes.wrong);
            // Two frames are enough for the wrong shape to close the gate.
            Host.RunFrames(2);
            Assert.Null(Object.FindObjectOfType<ParentControlWindow>());

            // The first finger is lifted before the gate is opened again, so the next press starts
            // with the pointer up.
            EventSystem.current.PointerUp();
            shapes = OpenGateFromMenu();
            EventSystem.current.PointerDown(shapes.right);
            // The finger is held for one second, half the needed time, and then lifted.
            Host.RunSeconds(1f);
            EventSystem.current.PointerUp();
            Host.RunFrames(2);

            Assert.Null(Object.FindObjectOfType<ParentControlWindow>());
            Assert.Null(Object.FindObjectOfType<SettingsWindow>());
        }

        [Fact]
        public void SideMenuSlidesOutAndItsScreenshotAndPhotoButtonsSaveTheScreen()
        {
            var settings = GameObject.Find("MenuPanel/RightEdge/Root/ButtonSettings");
            Assert.True(EventSystem.ScreenPointOf(settings).x > Screen.width); // hidden off the screen
            Assert.False(GameObject.Find("MenuPanel/RightEdge/Root/ButtonMissions")); // before the tutorial's end
            Assert.False(GameObject.Find("MenuPanel/RightEdge/Root/ButtonAr")); // ARHelper: no AR

            EventSystem.current.Click(GameObject.Find("MenuPanel/ButtonMenu"));
            // Half a second lets the slide finish before the button's screen position is checked.
            Host.RunSeconds(0.5f);
            Assert.True(EventSystem.ScreenPointOf(settings).x < Screen.width);
            EventSystem.current.Click(GameObject.Find("MenuPanel/RightEdge/Root/ButtonScreenshot"));
            EventSystem.current.Click(GameObject.Find("MenuPanel/RightEdge/Root/ButtonPhoto"));
            // Three frames pass so that both captures can be written to disk before the files are
            // counted.
            Host.RunFrames(3);

            // The screenshot lands in the data folder's root, while the photo lands anywhere under
            // Gallery, searched recursively. Each search must find exactly one file.
            Assert.Single(Directory.GetFiles(DataPath, "ScreenShot *.png"));
            Assert.Single(Directory.GetFiles(Path.Combine(DataPath, "Gallery"), "*.png", SearchOption.AllDirectories));
            EventSystem.current.Click(GameObject.Find("MenuPanel/ButtonMenu"));
            Host.RunSeconds(0.5f);
            // A second press on the menu button slides the panel back off the screen.
            Assert.True(EventSystem.ScreenPointOf(settings).x > Screen.width);
        }
    }
}

using System.Reflection;
using DRARITEC.Cubes.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Cubes.Tests
{
    public class ParentGateTests : GameTest
    {
        public ParentGateTests()
        {
            StartGame();
            Host.RunSeconds(6f);
        }

        // The settings button of the side menu opens the gate; returns the gate's shape buttons, the asked one first.
        private static (GameObject right, GameObject wrong) OpenGateFromMenu()
        {
            var menu = Object.FindObjectOfType<MenuPanel>();
            var settings = (Button)typeof(MenuPanel).GetField("_settingsButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
            EventSystem.current.Click(settings.gameObject);
            var gate = Object.FindObjectOfType<ParentControlWindow>();
            var question = (string)typeof(ParentControlWindow).GetField("_question", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gate);
            var other = ((int.Parse(question) + 1) % 3).ToString();
            Host.Frame();
            return (gate.transform.Find("Shape" + question).gameObject, gate.transform.Find("Shape" + other).gameObject);
        }

        [Fact]
        public void HoldingTheAskedShapeForTwoSecondsOpensTheSettings()
        {
            var shapes = OpenGateFromMenu();

            EventSystem.current.PointerDown(shapes.right);
            Host.RunSeconds(1.5f);
            Assert.Null(Object.FindObjectOfType<SettingsWindow>());
            Host.RunSeconds(1f);

            Assert.NotNull(Object.FindObjectOfType<SettingsWindow>());
            Assert.Null(Object.FindObjectOfType<ParentControlWindow>());
        }

        [Fact]
        public void PressingAnotherShapeOrLettingGoEarlyClosesTheGate()
        {
            var shapes = OpenGateFromMenu();
            EventSystem.current.PointerDown(shapes.wrong);
            Host.RunFrames(2);
            Assert.Null(Object.FindObjectOfType<ParentControlWindow>());

            EventSystem.current.PointerUp();
            shapes = OpenGateFromMenu();
            EventSystem.current.PointerDown(shapes.right);
            Host.RunSeconds(1f);
            EventSystem.current.PointerUp();
            Host.RunFrames(2);

            Assert.Null(Object.FindObjectOfType<ParentControlWindow>());
            Assert.Null(Object.FindObjectOfType<SettingsWindow>());
        }
    }
}

using System.Collections.Generic;
using DRARITEC.Cubes.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Cubes.Tests
{
    public class WindowTests : GameTest
    {
        [Fact]
        public void EachOpenMakesANewWindowAndTheCloseButtonClosesIt()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var ui = new GameObject("UIController").AddComponent<UIController>();
            var first = ui.OpenWindow("AllObjectsPopUp");
            var second = ui.OpenWindow("AllObjectsPopUp");
            var events = new List<string>();
            first.Closing += () => events.Add("Closing");
            first.Closed += window => events.Add(window == first ? "Closed" : "Closed other");
            Host.Frame();

            EventSystem.current.Click(first.transform.Find("ButtonClose").gameObject);
            Host.Frame();

            Assert.Equal(new[] { "Closing", "Closed" }, events);
            Assert.True(first == null);
            Assert.Same(second, ui.GetWindow(typeof(Window)));
        }
    }
}

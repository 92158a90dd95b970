using Assets.Scripts;
using DRARITEC;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Marker;
using DRARITEC.Cubes.Purchases;
using DRARITEC.Cubes.UI;
using DRARITEC.Save;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    public class GroundBorderTests : GameTest
    {
        [Fact]
        public void ExtentionMarkerTapReachesTheGroundHandlerOnlyWhileEnabled()
        {
            Container.RegisterInstance(ScriptableObject.CreateInstance<Settings>());
            Container.RegisterInstance(ScriptableObject.CreateInstance<ConfigProducts>());
            new GameObject("SceneController").AddComponent<SceneController>();
            new GameObject("PlayerProgress").AddComponent<PlayerProgress>().Init();
            var ui = new GameObject("UIController").AddComponent<UIController>();
            new GameObject("Tutorial").AddComponent<TutorialController>().IsTutorialExtentionStep = true;
            var border = Object.Instantiate(Resources.Load<GroundBorderManager>("Prefabs/GroundBorderManager"));
            var marker = border.transform.Find("ExtentionMarker").GetComponent<ExtentionMarkerController>();
            var tapped = marker.GetComponent<IClickHandler>(); // what InputController finds on the tapped collider

            marker.Enabled = false;
            tapped.Click();
            Assert.Null(ui.GetWindow(typeof(MessageBox)));

            marker.Enabled = true;
            tapped.Click();
            Assert.NotNull(ui.GetWindow(typeof(MessageBox)));
        }
    }
}

using Assets.Scripts.Ar;
using UnityEngine.EventSystems;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    /// <summary>AR from a game run from the start, on the device path: IosPlaneManager with the ARKit stand-in (a plane at y = 0).</summary>
    public class ArTests : GameTest
    {
        [Fact]
        public void FromTheGameTheArSceneFocusesOnThePlaneStartsTheBoardThereAndReturnGoesBack()
        {
            ZPlayerPrefs.SetString("ProgressTutorial", "{\"_tutorialStepComplete\":[\"StepComplete\"]}");
            StartGame();
            Host.RunSeconds(6f);

            new DRARITEC.Cubes.DebugConsole.SceneLoader("GameAr", false, null); // as the side menu's AR button does
            Host.RunSeconds(3f);
            Assert.Equal("GameAr", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(EventSystem.current.Click(GameObject.Find("ArWindow/ButtonStart"))); // shown once the focus square is on a plane
            Host.RunSeconds(2f);

            Assert.NotNull(Object.FindObjectOfType<MainGroup>().transform.parent.GetComponent<ARPlane>());
            Assert.NotEmpty(Object.FindObjectOfType<DRARITEC.Cubes.Game.GameController>().DragObjects);
            Assert.True(EventSystem.current.Click(GameObject.Find("ArWindow/ButtonReturn")));
            Host.RunSeconds(2f);
            Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
    }
}

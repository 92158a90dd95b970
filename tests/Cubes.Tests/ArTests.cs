using Assets.Scripts.Ar;
using DRARITEC;
using DRARITEC.Cubes.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    /// <summary>AR placement on the device path: IosPlaneManager with the ARKit stand-in (a plane at y = 0).</summary>
    public class ArTests : GameTest
    {
        [Fact]
        public void FocusSquareSettlesOnTheDetectedPlaneAndShowsTheStartButton()
        {
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(1f, 2f, -1f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            Container.RegisterInstance<IPlaneManager>(new GameObject("PlaneManager").AddComponent<IosPlaneManager>());
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("UIController").AddComponent<UIController>();
            new GameObject("CameraGroup").AddComponent<CameraGroup>();
            new GameObject("MainGroup").AddComponent<MainGroup>();
            var square = new GameObject("FocusSquare").AddComponent<ARFocusSquare>();
            new GameObject("ArSceneManager").AddComponent<ArSceneManager>();

            Host.Frame();
            GameObject start = GameObject.Find("UIController/Canvas/Windows/ArWindow/ButtonStart");
            Assert.Null(start);
            Host.RunSeconds(3f);

            Assert.True((square.transform.position - new Vector3(1f, 0f, -1f)).sqrMagnitude < 0.01f);
            Assert.NotNull(GameObject.Find("UIController/Canvas/Windows/ArWindow/ButtonStart"));
        }
    }
}

using DRARITEC.Cubes.Environment;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    public class EnvironmentTests : GameTest
    {
        [Fact]
        public void FaceCameraTurnsRegisteredObjectsAndDropsDestroyedOnes()
        {
            var camera = new GameObject("Camera").AddComponent<Camera>();
            camera.transform.rotation = Quaternion.Euler(30f, 45f, 0f);
            var controller = new GameObject("FaceCamera").AddComponent<FaceCameraController>();
            var bubble = new GameObject("Bubble").transform;
            var destroyed = new GameObject("Destroyed").transform;
            controller.AddObject(bubble);
            controller.AddObject(destroyed);
            Object.DestroyImmediate(destroyed.gameObject);

            Host.Frame();

            Assert.Equal(camera.transform.rotation, bubble.rotation);
            Assert.Equal(Quaternion.identity, destroyed.rotation);
        }
    }
}

using DRARITEC.Cubes.UI;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    public class CameraTests : GameTest
    {
        public CameraTests()
        {
            StartGame();
            Host.RunSeconds(6f);
            Object.FindObjectOfType<TutorialController>().CompleteTutorial();
            Host.RunFrames(2);
        }

        private static void Finger(Vector2 from, Vector2 to)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
            Host.Frame();
            for (var i = 1; i <= 15; i++)
            {
                Input.SetTouches(new Touch { fingerId = 0, position = Vector2.Lerp(from, to, i / 15f), phase = TouchPhase.Moved });
                Host.Frame();
            }
            Input.SetTouches(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended });
            Host.RunFrames(10);
        }

        [Fact]
        public void OneFingerPansTheCamera()
        {
            var group = Object.FindObjectOfType<CameraGroup>().transform;
            var before = group.position;

            Finger(new Vector2(300, 620), new Vector2(500, 620));

            Assert.NotEqual(before, group.position);
        }
    }
}

/*
 * Camera input tests on a game run from the start. The constructor completes the tutorial and lets
 * two frames pass before any test input. The tests cover a one-finger pan through
 * Play.Program.Finger, and a drag on GameHud/Joystick that turns the Rotating child, which a tap
 * on the joystick turns back. A two-finger gesture, built from touches set frame by frame, must
 * both change Rotating's height and turn it.
 */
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

        [Fact]
        public void OneFingerPansTheCamera()
        {
            var group = Object.FindObjectOfType<CameraGroup>().transform;
            var before = group.position;

            Play.Program.Finger(new Vector2(300, 620), new Vector2(500, 620), 0.5f);
            Host.RunFrames(10);

            Assert.NotEqual(before, group.position);
        }

        [Fact]
        public void JoystickDragTurnsTheCameraAndATapOnItTurnsItBack()
        {
            var rotating = Object.FindObjectOfType<CameraGroup>().transform.Find("Rotating");
            var joystick = GameObject.Find("GameHud/Joystick");
            float start = rotating.eulerAngles.y;
            // Screen point of the joystick. The drag moves 5 px right per frame up to 50 px, and
            // ends there.
            Vector2 centre = UnityEngine.EventSystems.EventSystem.ScreenPointOf(joystick);

            UnityEngine.EventSystems.EventSystem.current.BeginDrag(joystick);
            for (var i = 1; i <= 10; i++)
            {
                UnityEngine.EventSystems.EventSystem.current.Drag(centre + new Vector2(5f * i, 0f));
                Host.Frame();
            }
            UnityEngine.EventSystems.EventSystem.current.EndDrag(centre + new Vector2(50f, 0f));
            Host.RunSeconds(1f);
            // The precision argument compares the y angles to one decimal place.
            Assert.NotEqual(start, rotating.eulerAngles.y, 1);

            UnityEngine.EventSystems.EventSystem.current.Click(joystick);
            Host.RunSeconds(2f);
            Assert.Equal(start, rotating.eulerAngles.y, 1);
        }

        [Fact]
        public void TwoFingersMovingApartZoomAndTurningRotate()
        {
            var rotating = Object.FindObjectOfType<CameraGroup>().transform.Find("Rotating");
            var before = (rotating.localPosition.y, rotating.eulerAngles.y);

            var centre = new Vector2(640, 360);
            // The two fingers mirror each other about the centre. Each frame adds 2° and 5 px of
            // radius, so by frame 15 they are 2 × 175 = 350 px apart instead of 200, and their
            // line has turned 30°. This gives both a zoom and a rotation. Frame 0 uses Began and
            // all later frames use Moved.
            for (var i = 0; i <= 15; i++)
            {
                var phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
                float angle = i * 2f * Mathf.Deg2Rad, r = 100f + 5f * i;
                var offset = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * r;
                Input.SetTouches(new Touch { fingerId = 0, position = centre + offset, phase = phase }, new Touch { fingerId = 1, position = centre - offset, phase = phase });
                Host.Frame();
            }
            // An empty call leaves no touches, so the gesture ends before the ten settling frames.
            Input.SetTouches();
            Host.RunFrames(10);

            Assert.NotEqual(before.Item1, rotating.localPosition.y, 2);
            Assert.NotEqual(before.Item2, rotating.eulerAngles.y, 1);
        }
    }
}

/*
 * Plays the tutorial through simulated touches, icon drags and clicks, reading the current step
 * from the controller's private _currentStep. PlayUntil clears any extra windows, then drives each
 * step kind with the input its hint asks for and waits 4 s; it stops at completion, at a named
 * step, or when a step stops changing. Other tests check that completion is saved and not started
 * again, and that steps ended by CompleteTutorial ignore later input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.UI;
using DRARITEC.Save;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Cubes.Tests
{
    public class TutorialTests : GameTest
    {
        private readonly List<string> _log = new List<string>();

        public TutorialTests()
        {
            // Each line is stored as its LogType and text, so assertions match strings such as
            // "Log \t Start step 3:Pull".
            Application.logMessageReceived += (condition, stack, type) => _log.Add(type + " " + condition);
        }

        [Fact]
        public void CompletingTheTutorialSavesItUnlocksThePanelsAndIsNotStartedAgain()
        {
            StartGame();
            Host.RunSeconds(6f);
            // Six seconds after start the tutorial is on step 3, and the category scroll stays
            // locked until completion.
            Assert.Contains("Log \t Start step 3:Pull", _log);
            Assert.True(Object.FindObjectOfType<CategoryScrollControll>().IsLock);

            Object.FindObjectOfType<TutorialController>().CompleteTutorial();

            Assert.False(Object.FindObjectOfType<CategoryScrollControll>().IsLock);
            Assert.Contains("Log AppMetrica: event Tutorial {\"complete\": 1}", _log);
            var saved = new ProgressTutorial();
            saved.Load();
            Assert.True(saved.IsStepComplete(TutorialConsts.StepComplete));

            // Host.Reset and Init on the same DataPath start again from the saved progress, so the
            // tutorial must read as complete and not log its start.
            Host.Reset();
            Host.Init(null, DataPath);
            _log.Clear();
            StartGame();
            Host.RunSeconds(6f);

            Assert.True(Object.FindObjectOfType<TutorialController>().IsTutorialComplete);
            Assert.DoesNotContain("Log \t Tutorial Start", _log);
            Assert.False(Object.FindObjectOfType<CategoryScrollControll>().IsLock);
        }

        /// <summary>
        /// The whole shipped script played as a player follows its hints: each step kind gets the touch, drag or click
        /// that its hint asks for, at the target the step chose.
        /// </summary>
        [Fact]
        public void PlayingEveryStepAsItsHintAsksCompletesTheTutorial()
        {
            // A null stepId never matches a step, so play goes on to the end.
            var tutorial = PlayUntil(null);

            // On failure the message shows the last six step, error or exception lines.
            Assert.True(tutorial.IsTutorialComplete, string.Join("\n", _log.Where(l => l.Contains("step") || l.StartsWith("Error") || l.StartsWith("Exc")).TakeLast(6)));
            Assert.Contains("Log \t Complete step 29:WaitForDrag", _log);
            Assert.DoesNotContain(_log, line => line.StartsWith("Exception") || line.Contains("Tutorial error"));
            Assert.True(Object.FindObjectOfType<PlayerProgress>().IsTutorialComplete());
            Assert.Null(Field<object>(tutorial, "_currentStep")); // no finished step left for Update to drive
        }

        [Fact]
        public void ADeleteStepEndedDuringItsDragIsNotCompletedByALaterDeletion()
        {
            // Play stops as step 17 starts. A finger drag on its piece begins the delete,
            // CompleteTutorial ends the tutorial mid-drag, and a later drop on the recycle bin
            // must not complete step 17. The complete event must be logged only once.
            var tutorial = PlayUntil("17:DeleteObject");
            var piece = Field<Component>(Field<object>(tutorial, "_currentStep"), "_deleteObject");
            Vector2 at = Camera.main.WorldToScreenPoint(piece.transform.position);
            Play.Program.Finger(at, at + new Vector2(60f, 0f), 0.5f, 1f);
            Host.RunSeconds(1f);

            tutorial.CompleteTutorial();
            Play.Program.IconDrag(Icon("CUB001_RED").gameObject, EventSystem.ScreenPointOf(GameObject.Find("GameHud/RecycleBin")));
            Host.RunSeconds(2f);

            Assert.DoesNotContain("Log \t Complete step 17:DeleteObject", _log);
            Assert.Single(_log, "Log AppMetrica: event Tutorial {\"complete\": 1}");
        }

        [Fact]
        public void ATerrainStepEndedBeforeItsDragIgnoresLaterDrags()
        {
            var tutorial = PlayUntil("21:SetTerrain");
            // The step object is kept before completion, because the controller's _currentStep
            // changes afterwards.
            var step = Field<object>(tutorial, "_currentStep");

            tutorial.CompleteTutorial();
            Play.Program.IconDrag(Icon("TER001_GRASS").gameObject, Camera.main.WorldToScreenPoint(Object.FindObjectOfType<CellsContainer>().GetCellPosition(Field<IntVector3>(step, "_targetIndex"))));
            Host.RunSeconds(1f);

            // The grass dragged onto the step's target after completion leaves the step's _marker
            // unset.
            Assert.Null(Field<Object>(step, "_marker"));
        }

        /// <summary>Plays the shipped script as in the test above until the step stepId starts (null: to the end).</summary>
        private TutorialController PlayUntil(string stepId)
        {
            StartGame();
            Host.RunSeconds(6f);
            var tutorial = Object.FindObjectOfType<TutorialController>();
            var cells = Object.FindObjectOfType<CellsContainer>();
            Vector2 CellPoint(object step) => Camera.main.WorldToScreenPoint(cells.GetCellPosition(Field<IntVector3>(step, "_targetIndex")));

            // The loop ends when a round leaves the step unchanged, when the tutorial completes,
            // or when the named step starts. last starts null, so the first round always runs.
            for (object step = Field<object>(tutorial, "_currentStep"), last = null; step != last && !tutorial.IsTutorialComplete && ((TutorialStepBase)step).StepId != stepId; last = step, step = Field<object>(tutorial, "_currentStep"))
            {
                // Any window other than the HUD and the tutorial window is closed through
                // ButtonClose, or ButtonOk when there is none, with 1 s after each.
                foreach (var window in Object.FindObjectsOfType<Window>().Where(w => w.name != "GameHud" && w.name != "TutorialWindow"))
                {
                    EventSystem.current.Click((window.transform.Find("ButtonClose") ?? window.transform.Find("ButtonOk")).gameObject);
                    Host.RunSeconds(1f);
                }
                switch (step)
                {
                    case PullStep _:
                        Play.Program.IconDrag(Field<Component>(step, "_icon").gameObject, CellPoint(step));
                        break;
                    case WaitForClickStep _:
                        Tap(Camera.main.WorldToScreenPoint(Field<TutorialLocatorBase>(step, "_locator").LocationTransform.position));
                        break;
                    case MarkerSwipeStep _:
                        Play.Program.Finger(Camera.main.WorldToScreenPoint(Field<Component>(step, "_marker").transform.position), CellPoint(step), 0.5f);
                        break;
                    case WaitForCellsFilledStep _:
                        // Index i maps to ground cell (i / 3, 0, i % 3); for example i 4 gives (1,
                        // 0, 1). The first free cell above terrain among the nine gets a red cube.
                        var free = Enumerable.Range(0, 9).Select(i => cells.GetNotTerrainCellAbove(cells[new IntVector3(i / 3, 0, i % 3)])).First(c => c.IsFree);
                        Play.Program.IconDrag(Icon("CUB001_RED").gameObject, Camera.main.WorldToScreenPoint(cells.GetCellPosition(free.Index)));
                        break;
                    case DeleteObjectTutorialStep _:
                        Vector2 piece = Camera.main.WorldToScreenPoint(Field<Component>(step, "_deleteObject").transform.position);
                        Play.Program.Finger(piece, EventSystem.ScreenPointOf(GameObject.Find("GameHud/RecycleBin")), 0.5f, 1f);
                        break;
                    case SetTerrainStep _:
                        Play.Program.IconDrag(Icon("TER001_GRASS").gameObject, CellPoint(step));
                        Host.RunSeconds(1f);
                        // After the grass drag come three taps on the target cell, then a tap on
                        // the marker's "Ufo" child.
                        for (int i = 0; i < 3; i++)
                            Tap(CellPoint(step));
                        Tap(Camera.main.WorldToScreenPoint(Field<Component>(step, "_marker").transform.Find("Ufo").position));
                        break;
                    case StepTutorialCameraScale _:
                        // A two-finger pinch over 16 frames: the fingers start 100 px either side
                        // of (640, 360) and move out 15 px per frame to 325 px at i 15, with Began
                        // on the first frame and Ended on the last.
                        for (var i = 0; i <= 15; i++)
                        {
                            var phase = i == 0 ? TouchPhase.Began : i == 15 ? TouchPhase.Ended : TouchPhase.Moved;
                            var offset = new Vector2(100f + 15f * i, 0f);
                            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(640, 360) + offset, phase = phase }, new Touch { fingerId = 1, position = new Vector2(640, 360) - offset, phase = phase });
                            Host.Frame();
                        }
                        // Setting no touches clears the fingers so later frames see no input.
                        Input.SetTouches();
                        break;
                    case StepTutorialCameraRotate _:
                        var joystick = GameObject.Find("GameHud/Joystick");
                        Vector2 centre = EventSystem.ScreenPointOf(joystick);
                        EventSystem.current.BeginDrag(joystick);
                        // The joystick is dragged right 5 px per frame for ten frames, ending 50
                        // px from its centre.
                        for (var i = 1; i <= 10; i++)
                        {
                            EventSystem.current.Drag(centre + new Vector2(5f * i, 0f));
                            Host.Frame();
                        }
                        EventSystem.current.EndDrag(centre + new Vector2(50f, 0f));
                        break;
                    case StepTutorialClickJoystick _:
                        EventSystem.current.Click(GameObject.Find("GameHud/Joystick"));
                        break;
                    case WaitForDragStep _:
                        // The step is driven by a 60 px finger drag on the blue cube.
                        Vector2 blue = Camera.main.WorldToScreenPoint(Object.FindObjectOfType<GameController>().DragObjects.First(d => d.Id == "CUB002_BLUE").transform.position);
                        Play.Program.Finger(blue, blue + new Vector2(60f, 0f), 0.5f, 1f);
                        break;
                }
                // Each step gets 4 s before the next is read.
                Host.RunSeconds(4f);
            }
            return tutorial;
        }

        private static IconController Icon(string id)
        {
            var config = Object.FindObjectOfType<GlobalConfig>();
            // The element's config is found by prefab name, then the panel returns the icon shown
            // for that element.
            return Object.FindObjectOfType<PanelsController>().GetIconControllerByPanelElement(config.GetDragElementDataByPrefabName(id));
        }

        /// <summary>
        /// A tap is a Began frame, then an Ended frame at the same point, then cleared touches and
        /// 1 s to settle.
        /// </summary>
        private static void Tap(Vector2 point)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = point, phase = TouchPhase.Began });
            Host.Frame();
            Input.SetTouches(new Touch { fingerId = 0, position = point, phase = TouchPhase.Ended });
            Host.Frame();
            Input.SetTouches();
            Host.RunSeconds(1f);
        }
    }
}

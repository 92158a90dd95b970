/*
 * Cube behaviour in a game run from the start, with cubes created through
 * GameController.CreateDragObject. Dropping the EFF002_NIGHT and EFF003_DAY effects toggles
 * IsSleeping. A click switches Graph/MouthSmile to MouthOpen, and the smile returns within a
 * second. A cube placed on the first non-terrain cell above (0,0,0) and registered with
 * OnCreateDragObject turns Sad between 110 and 125 idle seconds, and Happy after a touch.
 */
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Game;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    public class CreatureTests : GameTest
    {
        public CreatureTests()
        {
            StartGame();
            Host.RunSeconds(6f);
        }

        [Fact]
        public void CubesSleepAtNightAndWakeAtDay()
        {
            var game = Object.FindObjectOfType<GameController>();
            var cube = game.CreateDragObject("CUB001_RED");
            Host.RunFrames(2);
            Assert.False(cube.IsSleeping);

            game.CreateDragObject("EFF002_NIGHT").OnDropObject();
            Host.RunFrames(2);
            Assert.True(cube.IsSleeping);

            game.CreateDragObject("EFF003_DAY").OnDropObject();
            Host.RunFrames(2);
            Assert.False(cube.IsSleeping);
        }

        [Fact]
        public void ACubeSmilesAtRestAndOpensItsMouthWhileATapPlays()
        {
            var cube = Object.FindObjectOfType<GameController>().CreateDragObject("CUB001_RED");
            var smile = cube.transform.Find("Graph/MouthSmile").gameObject;
            var open = cube.transform.Find("Graph/MouthOpen").gameObject;
            Host.RunFrames(3);
            Assert.True(smile.activeSelf && !open.activeSelf);

            cube.Click();
            Host.RunFrames(3);
            Assert.True(open.activeSelf && !smile.activeSelf);

            Host.RunSeconds(1f);
            Assert.True(smile.activeSelf && !open.activeSelf);
        }

        [Fact]
        public void CubesOnTheGroundTurnSadAfterTwoIdleMinutesAndHappyOnActivity()
        {
            var game = Object.FindObjectOfType<GameController>();
            var cells = Object.FindObjectOfType<CellsContainer>();
            var cube = game.CreateDragObject("CUB001_RED");
            // Placing it above the terrain column and registering it makes it a cube on the
            // ground, the only kind this test expects to turn sad.
            cube.SetCells(cells[cells.GetNotTerrainCellIndexAbove(new IntVector3(0, 0, 0))]);
            game.OnCreateDragObject(cube);

            var animator = cube.GetComponentInChildren<Animator>();

            // 110 seconds is not yet sad, and 125 seconds is, which brackets the two-minute idle
            // limit.
            Host.RunSeconds(110f);
            Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Sad"));
            Host.RunSeconds(15f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Sad"));

            // A touch that begins and is cleared the next frame is enough activity.
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(300, 620), phase = TouchPhase.Began }); // any activity
            Host.Frame();
            Input.SetTouches();
            Host.Frame();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Happy"));
        }
    }
}

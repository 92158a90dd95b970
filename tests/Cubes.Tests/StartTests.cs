/*
 * Checks that a start with no saved data lands in the Game scene with a generated ground of 18
 * grass pieces covering a 3 × 2 × 3 block of cells, granite cell grids present, and the tutorial's
 * step 0 started.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cubes.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartOnEmptyDataGeneratesTheLevelAndStartsTheTutorial()
        {
            var log = new List<string>();
            // The LogType prefix makes "Log \t Start step 0:" match only Log-type messages whose
            // text begins with a tab.
            LogCallback onLog = (condition, stack, type) => log.Add(type + " " + condition);
            Application.logMessageReceived += onLog;
            StartGame();
            Host.RunSeconds(6f);
            Application.logMessageReceived -= onLog;

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            var ground = Object.FindObjectOfType<GameController>().DragObjects;
            Assert.Equal(18, ground.Count);
            Assert.All(ground, piece => Assert.Equal("TER001_GRASS", piece.Id));
            // 3 × 2 × 3 = 18 cells, so 18 distinct indices inside that block mean every cell of it
            // is covered.
            Assert.Equal(18, ground.SelectMany(piece => piece.Cells).Select(c => c.Index).Where(i => i.X < 3 && i.Y < 2 && i.Z < 3).Distinct().Count());
            Assert.NotEmpty(Object.FindObjectsOfType<CellGridGranit>());
            Assert.Contains(log, line => line.StartsWith("Log \t Start step 0:"));
        }
    }
}
